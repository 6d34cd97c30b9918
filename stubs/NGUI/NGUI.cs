// Stand-in for the NGUI user-interface library: widgets keep their values (text, sprite, alpha,
// slider value) for the host's `show`; the host's `click` runs a UIButton's onClick delegates and
// sends the OnClick message, as NGUI's camera does; tweens play over unscaled time (as NGUI's do) and call their
// onFinished delegates; a grid keeps its children; centring on a child tells its listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(Callback call) { callback = call; }
    /// <summary>A call's argument, one per parameter of the named method.</summary>
    public class Parameter { public object value; }
    public Parameter[] parameters = new Parameter[0];

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
        var m = Engine.FindMethod(target.GetType(), methodName);
        // At most one Parameter is created, and Execute passes only the first one's value, whereas
        // NGUI builds one parameter per parameter of the method.
        if (m != null && m.GetParameters().Length > 0) parameters = new[] { new Parameter() };
    }

    public void Execute()
    {
        if (callback != null) callback();
        else if (target != null) Engine.Call(target, methodName, parameters.Length > 0 ? parameters[0].value : null);
    }

    /// <summary>Replaces the list's delegates with this one.</summary>
    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) if (d != null) d.Execute();
    }
}

public class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public override float alpha { get { return color.a; } set { color = new Color(color.r, color.g, color.b, value); } }
    public int depth;
    public override string HostState() { return Camera.Join(base.HostState(), color.a != 1f ? "alpha " + Vector2.F(color.a) : ""); }
}

public class UILabel : UIWidget
{
    public string text = "";
    public override string HostState() { return Camera.Join(base.HostState(), "text \"" + text + "\""); }
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public override string HostState() { return Camera.Join(base.HostState(), "sprite " + spriteName); }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public override string HostState() { return Camera.Join(base.HostState(), "texture " + (mainTexture == null ? "none" : mainTexture.name)); }
}

public class UIButton : MonoBehaviour, IHostClickable
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite = "";
    public bool isEnabled = true;
    /// <summary>
    /// The colours and normalSprite are stored but never applied. NGUI's button tints and swaps
    /// sprites on hover and press.
    /// </summary>
    public Color defaultColor = Color.white, pressed = Color.white;

    /// <summary>A press reaches the button through its collider: a disabled one takes none.</summary>
    public void HostClick()
    {
        var hit = GetComponent<Collider>();
        if (!isEnabled || (hit != null && !hit.enabled)) return;
        EventDelegate.Execute(onClick);
    }

    public override string HostState() { return Camera.Join(base.HostState(), isEnabled ? "" : "not enabled"); }
}

public class UISlider : UIWidget
{
    float v;
    public float value { get { return v; } set { v = Mathf.Clamp01(value); } }
    public override string HostState() { return Camera.Join(base.HostState(), "value " + Vector2.F(v)); }
}

public class UIScrollView : MonoBehaviour { }

/// <summary>A text input: what is typed goes to its label; a disabled collider takes no typing.</summary>
public class UIInput : MonoBehaviour, IHostTypable
{
    public UILabel label;
    public string value { get { return label == null ? "" : label.text; } set { if (label != null) label.text = value; } }
    public void HostType(string text)
    {
        var collider = GetComponent<Collider>();
        if (collider != null && !collider.enabled) return;
        value = text;
    }
}

public class UIGrid : MonoBehaviour
{
    public Transform GetChild(int index) { return transform.GetChild(index); }
    public void AddChild(Transform child) { child.SetParent(transform, false); }
    /// <summary>Lays the children out in a column, one cell apart.</summary>
    public void Reposition()
    {
        // This lays children out only in a single column by cellHeight. NGUI's grid also uses its
        // arrangement, cellWidth and sorting options.
        int i = 0;
        foreach (Transform child in transform) child.localPosition = new Vector3(0, -cellHeight * i++, 0);
    }
    public float cellHeight = 1f;
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public delegate void OnFinished();
    public OnCenterCallback onCenter;
    public OnFinished onFinished;
    public GameObject centeredObject { get; private set; }

    /// <summary>Centres on a child: tells onCenter now and onFinished when the spring settles (next frame).</summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
        var frame = Time.frameCount;
        Engine.Poll(() =>
        {
            if (Time.frameCount <= frame) return false;
            if (onFinished != null && this != null) onFinished();
            return true;
        });
    }

    public override string HostState() { return Camera.Join(base.HostState(), "centered " + (centeredObject == null ? "none" : centeredObject.name)); }
}

/// <summary>A click centres its scroll view's grid on this child.</summary>
public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        var center = GetComponentInParent<UICenterOnChild>();
        if (center != null) center.CenterOn(transform);
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float duration = 1f;
    public float delay;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public float tweenFactor { get; private set; }
    float elapsed;
    int direction = 1;

    public void PlayForward() { direction = 1; enabled = true; }
    public void ResetToBeginning() { elapsed = 0; tweenFactor = direction > 0 ? 0 : 1; Sample(tweenFactor); }

    protected abstract void OnUpdate(float factor);

    void Sample(float factor) { OnUpdate(animationCurve.Evaluate(factor)); }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay) return;
        var t = duration <= 0 ? 1f : (elapsed - delay) / duration;
        if (style == Style.Once)
        {
            var done = t >= 1f;
            t = Mathf.Clamp01(t);
            tweenFactor = direction > 0 ? t : 1 - t;
            Sample(tweenFactor);
            if (done)
            {
                enabled = false;
                EventDelegate.Execute(onFinished);
            }
            return;
        }
        t = style == Style.Loop ? t - Mathf.Floor(t) : Mathf.PingPong(t, 1f);
        tweenFactor = t;
        Sample(t);
    }

    public override string HostState() { return Camera.Join(base.HostState(), "factor " + Vector2.F(tweenFactor)); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;
    protected override void OnUpdate(float factor)
    {
        var p = from + (to - from) * factor;
        if (worldSpace) transform.position = p; else transform.localPosition = p;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float factor)
    {
        var a = from + (to - from) * factor;
        var rect = GetComponent<UIRect>();
        if (rect != null) { rect.alpha = a; return; }
        var sprite = GetComponent<SpriteRenderer>();
        if (sprite != null) sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
    }
}

public static class NGUITools
{
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // Instantiating under the parent keeps the prefab's local position, rotation and scale,
        // whereas NGUI's AddChild resets them to zero, identity and one.
        var go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.layer = parent.layer;
        return go;
    }
}
