using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the ScrollRect's vertical position on the next Update after a reset is requested. A value
/// of 1 means the top.
/// </summary>
public class ScrollAreaStartPosition : MonoBehaviour
{
    public bool resetScroll = false;
    public float resetScrollPos = 1.0f;

    ScrollRect _myScrollRect;
    private ScrollRect myScrollRect
    {
        get
        {
            if (_myScrollRect == null)
            {
                _myScrollRect = base.gameObject.GetComponent<ScrollRect>();
            }
            return _myScrollRect;
        }
    }

    public void TriggerScrollReset() 
    {
        resetScroll = true;
    }

    public void Update()
    {
        if (resetScroll)
        {
            // NOTE: this happens before the scroll rect gets added UI components, 
            // so while it avoids throwing an exception, 
            // it doesn't result in the graphic UIs actually updating after instantiate.
            myScrollRect.verticalNormalizedPosition = resetScrollPos;
            // Cleared so the position is applied only once per request.
            resetScroll = false;
        }
    }
}
