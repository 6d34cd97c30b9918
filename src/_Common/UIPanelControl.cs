using UnityEngine;

namespace _Common
{
    /// <summary>
    /// A panel brought in and out of view through its CanvasGroup. The panel's object stays active, so
    /// its scripts keep listening while it is out of view.
    /// </summary>
    public class UIPanelControl : CanvasGroupControl
    {
        public void TransitionIn()
        {
            Show();
        }

        public void TransitionOut()
        {
            Hide();
        }
    }
}
