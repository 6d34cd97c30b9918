// Stand-in for the engine's plain components: Camera, renderers and sprites, Animator, audio.
// Nothing is drawn or heard: each keeps its values so that the host's `show` can print them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float depth;

        public static Camera main
        {
            get
            {
                return Engine.LiveObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// The orthographic mapping is always used and rotation is ignored, so a perspective camera
        /// gives other points than in Unity; with orthographicSize 5 and height 1280, one pixel is
        /// 10 / 1280 = 0.0078125 units.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        public override string HostState() { return Join(base.HostState(), orthographic ? "orthographicSize " + Vector2.F(orthographicSize) : "fieldOfView " + Vector2.F(fieldOfView), "screen " + Screen.orientation); }
        internal static string Join(params string[] parts) { return string.Join(", ", parts.Where(p => !string.IsNullOrEmpty(p))); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
        /// <summary>
        /// Returns the same object as material, unlike Unity, where reading material makes a copy
        /// of the shared material for this renderer.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public override string HostState() { return enabled ? "" : "disabled"; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// The bytes are kept undecoded and width and height stay unchanged; any non-empty array
        /// counts as success, unlike Unity, which decodes PNG or JPG data and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return bytes != null && bytes.Length > 0; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override string HostState()
        {
            return Camera.Join(base.HostState(), "sprite " + (sprite == null ? "none" : sprite.name), color != Color.white ? "color " + color : "",
                flipX ? "flipX" : "", flipY ? "flipY" : "");
        }
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public string playing = "";

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetTrigger(string name) { parameters[name] = "trigger"; }
        public void Play(string stateName) { playing = stateName; }
        public void Play(string stateName, int layer) { playing = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { playing = stateName; }
        public override string HostState()
        {
            return Camera.Join(base.HostState(), playing != "" ? "playing " + playing : "",
                string.Join(", ", parameters.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value.ToString().ToLowerInvariant())));
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name) { return new AudioClip { name = name }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>The clips played with PlayOneShot, in order.</summary>
        public readonly List<string> oneShots = new List<string>();
        public void Play() { isPlaying = true; plays++; }
        public int plays;
        /// <summary>
        /// The delay is ignored and playback starts at once.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip == null ? "none" : clip.name); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
        public override string HostState()
        {
            return Camera.Join(base.HostState(), isPlaying ? "playing " + (clip == null ? "none" : clip.name) : "", mute ? "mute" : "",
                oneShots.Count > 0 ? "one shots " + string.Join(" ", oneShots) : "");
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public override string HostState() { return Camera.Join(base.HostState(), "volume " + Vector2.F(volume)); }
    }
}
