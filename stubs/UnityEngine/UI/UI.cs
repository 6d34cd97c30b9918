// Stand-in for the engine's UI widgets: they keep their values (text, fill, sprite, interactable)
// for the host's `show`; a Button answers the host's `click`, an InputField the host's `type`, and
// a Slider and a ScrollRect the host's `drag` (a drag across the whole screen spans the range).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public override string HostState() { return Camera.Join(base.HostState(), "alpha " + Vector2.F(alpha), interactable ? "" : "not interactable", blocksRaycasts ? "" : "no raycasts"); }
    }

    public class RectTransform : Transform { }

    public class Canvas : Behaviour { public int sortingOrder; }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; set; } = "";
        /// <summary>
        /// Gives the UTF-8 encoding of text here; Unity gives the asset's raw bytes, which can be
        /// binary.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public override string HostState() { return Camera.Join(base.HostState(), "text \"" + text + "\""); }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        /// <summary>
        /// A plain field here, so values outside 0 to 1 are kept as they are; Unity's fillAmount
        /// clamps to that range.
        /// </summary>
        public float fillAmount = 1f;
        public override string HostState()
        {
            return Camera.Join(base.HostState(), "sprite " + (sprite == null ? "none" : sprite.name), type == Type.Filled || fillAmount != 1f ? "fill " + Vector2.F(fillAmount) : "",
                color != Color.white ? "color " + color : "");
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>Interactable, enabled, and no CanvasGroup above it turns interaction off.</summary>
        public bool IsInteractable()
        {
            if (!interactable || !enabled) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
            }
            return true;
        }
        public override string HostState() { return Camera.Join(base.HostState(), interactable ? "" : "not interactable"); }
    }

    public class Button : Selectable, IHostClickable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>A press reaches the button through its graphic: a hidden one takes none.</summary>
        public void HostClick()
        {
            var graphic = GetComponent<Graphic>();
            if (IsInteractable() && (graphic == null || graphic.enabled)) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IHostClickable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(on); } }
        public void HostClick() { if (IsInteractable()) isOn = !isOn; }
        public override string HostState() { return Camera.Join(base.HostState(), on ? "on" : "off"); }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float v;
        /// <summary>
        /// Invokes onValueChanged on every set, even when the clamped value has not changed;
        /// Unity's Slider returns early in that case.
        /// </summary>
        public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); onValueChanged.Invoke(v); } }
        /// <summary>
        /// Moves the value by the pointer's x delta as a share of screen width; Unity sets the
        /// value from where the pointer is over the slider's rect.
        /// </summary>
        public void OnDrag(PointerEventData eventData) { if (IsInteractable()) value += eventData.delta.x / Screen.width * (maxValue - minValue); }
        public override string HostState() { return Camera.Join(base.HostState(), "value " + Vector2.F(v)); }
    }

    public class InputField : Selectable, IHostTypable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string value = "";
        public string text { get { return value; } set { if (this.value == (value ?? "")) return; this.value = value ?? ""; onValueChanged.Invoke(this.value); } }

        /// <summary>The host's `type`: the player types the text and ends the edit.</summary>
        public void HostType(string typed)
        {
            if (!IsInteractable() || !gameObject.activeInHierarchy) return;
            text = typed;
            onEndEdit.Invoke(text);
        }

        public override string HostState() { return Camera.Join(base.HostState(), "text \"" + value + "\""); }
    }

    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public float verticalNormalizedPosition = 1f;
        /// <summary>Dragging the content up moves the view down its length.</summary>
        public void OnDrag(PointerEventData eventData) { verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition - eventData.delta.y / Screen.height); }
        public RectTransform content;
        public override string HostState() { return Camera.Join(base.HostState(), "vertical " + Vector2.F(verticalNormalizedPosition)); }
    }
}
