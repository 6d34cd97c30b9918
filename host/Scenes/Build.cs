// Helpers for the scene builders: objects, prefabs, the camera, blank placeholder art.
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Creates the pieces the scene builders assemble: named objects placed by local position,
    /// engine prefabs, an orthographic main camera, blank sprites and audio clips, 2D physics
    /// bodies, tagged objects and UI components. Every UI helper goes through Ui, which makes one
    /// new child object under the given parent and adds the wanted component to it, so Label, Input
    /// and Panel each add one object, and Button adds a second for its Text only when given a
    /// label.
    /// </summary>
    public static class Build
    {
        public static GameObject Object(string name, float x = 0, float y = 0, Transform parent = null)
        {
            var g = new GameObject(name);
            // SetParent with worldPositionStays false keeps the local transform, and localPosition
            // is set afterwards, so x and y are relative to the parent and z is always 0.
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = new Vector3(x, y, 0);
            return g;
        }

        public static GameObject Prefab(string name) { return Engine.Prefab(name); }

        public static Camera MainCamera(float orthographicSize = 5f)
        {
            var g = Object("Main Camera");
            g.tag = "MainCamera";
            // At z -10 the camera stands in front of everything Object places at z 0.
            g.transform.position = new Vector3(0, 0, -10);
            var camera = g.AddComponent<Camera>();
            camera.orthographicSize = orthographicSize;
            return camera;
        }

        /// <summary>Blank placeholder art: a sprite with a name and nothing drawn.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name }; }

        public static SpriteRenderer Sprite(GameObject g, string spriteName)
        {
            var r = g.AddComponent<SpriteRenderer>();
            r.sprite = Blank(spriteName);
            return r;
        }

        public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

        public static T Body<T>(GameObject g, RigidbodyType2D type, float gravityScale = 1f) where T : Collider2D
        {
            var body = g.AddComponent<Rigidbody2D>();
            body.bodyType = type;
            body.gravityScale = gravityScale;
            // The body goes on before the collider, and only the collider is returned; reach the
            // body through g.
            return g.AddComponent<T>();
        }

        public static GameObject Tagged(GameObject g, params string[] tags)
        {
            foreach (var t in tags) g.AddTag(t);
            return g;
        }
    
        // ---------------------------------------------------------------- UI

        public static T Ui<T>(string name, Transform parent) where T : Component
        {
            return Object(name, 0, 0, parent).AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            var t = Ui<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, string label)
        {
            var b = Ui<Button>(name, parent);
            b.gameObject.AddComponent<Image>().sprite = Blank(name);
            // A null label leaves the button without a Text child, while an empty string still
            // makes one.
            if (label != null) Label("Text", b.transform, label);
            return b;
        }

        public static InputField Input(string name, Transform parent, bool interactable = true)
        {
            var f = Ui<InputField>(name, parent);
            f.interactable = interactable;
            return f;
        }

        /// <summary>A panel that its CanvasGroup shows or hides (alpha, interaction).</summary>
        public static T Panel<T>(string name, Transform parent, bool shown) where T : _Common.CanvasGroupControl
        {
            var p = Ui<T>(name, parent);
            // The panel's first shown or hidden state is applied as soon as it is built.
            if (shown) p.Show(); else p.Hide();
            return p;
        }
    }
}
