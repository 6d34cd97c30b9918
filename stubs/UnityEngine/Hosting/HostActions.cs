// Stand-in for the engine's pointer handling of a click: the host's `click` presses and releases
// on an object, and whichever handler it has answers.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Hosting
{
    /// <summary>A stand-in component that answers a click itself (a UI or NGUI button).</summary>
    public interface IHostClickable
    {
        void HostClick();
    }

    /// <summary>A stand-in component that takes typed text itself (an input field).</summary>
    public interface IHostTypable
    {
        void HostType(string text);
    }

    public static class HostActions
    {
        public static void Click(GameObject g)
        {
            if (g == null || !g.activeInHierarchy) return;
            foreach (var c in g.GetComponents<Component>().ToArray())
            {
                if (c is IHostClickable clickable && (!(c is Behaviour b) || b.enabled)) clickable.HostClick();
            }
            var pointer = new PointerEventData(null) { pointerPress = g, clickCount = 1 };
            foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(pointer);
            foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(pointer);
            foreach (var h in g.GetComponents<IPointerClickHandler>()) h.OnPointerClick(pointer);
            foreach (var b in g.GetComponents<MonoBehaviour>().ToArray())
            {
                Engine.Call(b, "OnMouseDown");
                Engine.Call(b, "OnMouseUp");
                Engine.Call(b, "OnMouseUpAsButton");
                Engine.Call(b, "OnClick");
            }
        }
    }
}
