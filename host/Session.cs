// The host's input commands (see README): each runs frames of the engine stand-in with the input
// that a player gives, or prints what the scene shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Beyond the writer and the Quit flag it keeps no state of its own; each command acts on the
    /// engine's current scene, and most end by stepping frames.
    /// </summary>
    public class Session
    {
        readonly TextWriter output;
        /// <summary>
        /// Only the quit command sets this, after PlayerPrefs are saved.
        /// </summary>
        public bool Quit { get; private set; }

        public Session(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>Resets the engine, registers the scene builders and loads the first scene.</summary>
        public bool Start(string scene)
        {
            // Output is pointed at the session's writer before the reset, and the scenes are
            // registered after it; an unknown scene name returns false with nothing loaded.
            Engine.Out = output;
            Engine.Reset();
            Scenes.SceneList.RegisterAll();
            if (!Engine.HasScene(scene)) return false;
            SceneManager.LoadScene(scene);
            // Two frames run after the load, as the scene command also does, before any input
            // arrives.
            Engine.Step();
            Engine.Step();
            return true;
        }

        public void Run(string line)
        {
            // Anything after a '#' is dropped and the rest is split on spaces and tabs, so a blank
            // or comment-only line does nothing.
            var hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            try
            {
                // The trimmed line is passed along too, because type and console take their text
                // from it with its spacing kept.
                Execute(parts[0], parts.Skip(1).ToArray(), line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Only a bad number (FormatException from F) or too few arguments
                // (IndexOutOfRangeException) becomes a usage error; any other exception passes on
                // to the caller.
                output.WriteLine("usage error: " + line.Trim());
            }
        }

        /// <summary>
        /// Parsed with the invariant culture, so 0.5 always means a half whatever the machine's
        /// locale.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        void Execute(string command, string[] a, string line)
        {
            switch (command)
            {
                case "wait": Engine.Wait(F(a[0])); break;
                // An object spec may contain spaces, so all the arguments are joined back
                // together.
                case "click": Click(string.Join(" ", a)); break;
                case "key": HostInput.PressKey(a[0]); Engine.Step(); break;
                case "tap": Tap(new Vector2(F(a[0]), F(a[1]))); break;
                case "swipe": Swipe(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), F(a[4])); break;
                case "touch2": TwoFingers(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), new Vector2(F(a[4]), F(a[5])), F(a[6])); break;
                case "pinch": Pinch(new Vector2(F(a[0]), F(a[1])), F(a[2]), F(a[3]), F(a[4])); break;
                case "scroll": HostInput.SetAxis("Mouse ScrollWheel", F(a[0])); Engine.Step(); break;
                // The text is whatever follows the first argument after the word type, so 'type
                // Input hello  world' gives the spec Input and the text 'hello  world' with its
                // inner spaces kept.
                case "type": Type(a[0], line.Substring(line.IndexOf(a[0], line.IndexOf("type", StringComparison.Ordinal) + 4, StringComparison.Ordinal) + a[0].Length).Trim()); break;
                case "console":
                    // Everything after the word console goes to the command handlers; an empty
                    // answer prints nothing, and a frame runs either way.
                    var answer = Opencoding.CommandHandlerSystem.CommandHandlers.Run(line.Substring(line.IndexOf("console", StringComparison.Ordinal) + 7).Trim());
                    if (answer != "") output.WriteLine(answer);
                    Engine.Step();
                    break;
                // The last three arguments are dx, dy and seconds, and everything before them
                // forms the spec, so 'drag Panel A 0 50 0.5' drags 'Panel A' by (0,50).
                case "drag": Drag(string.Join(" ", a.Take(a.Length - 3)), new Vector2(F(a[a.Length - 3]), F(a[a.Length - 2])), F(a[a.Length - 1])); break;
                case "net": HostInput.SetOnline(a[0] == "online"); Engine.Step(); break;
                // Loading a scene runs two frames, as Start does.
                case "scene": SceneManager.LoadScene(a[0]); Engine.Step(); Engine.Step(); break;
                case "show": Show(string.Join(" ", a)); break;
                case "tree": foreach (var root in Engine.AllRoots()) Tree(root, 0); break;
                // Lists every stored key, with float values written in the invariant culture.
                case "prefs": foreach (var kv in PlayerPrefs.All) output.WriteLine(kv.Key + " = " + Format(kv.Value)); break;
                case "quit": PlayerPrefs.Save(); Quit = true; break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }

        static string Format(object v) { return v is float f ? f.ToString(CultureInfo.InvariantCulture) : v.ToString(); }

        /// <summary>An object by its path from a scene root, or by its name.</summary>
        public static GameObject Resolve(string spec, bool includeInactive)
        {
            // "<obj>[<n>]": the object's child at that index.
            var bracket = spec.LastIndexOf('[');
            // A spec such as Menu[2] resolves Menu first and then takes its third child; because
            // bracket must be above 0, a spec starting with '[' is treated as a name, and an index
            // past the last child gives null.
            if (bracket > 0 && spec.EndsWith("]") && int.TryParse(spec.Substring(bracket + 1, spec.Length - bracket - 2), out var index))
            {
                var parent = Resolve(spec.Substring(0, bracket), includeInactive);
                var child = parent == null || index >= parent.transform.childCount ? null : parent.transform.GetChild(index).gameObject;
                // The child must be active unless inactive objects are allowed.
                return child != null && (includeInactive || child.activeInHierarchy) ? child : null;
            }
            // A leading slash is ignored, so /Menu/Sound and Menu/Sound are the same spec.
            var path = spec.TrimStart('/');
            var slash = path.IndexOf('/');
            var roots = Engine.AllRoots();
            // This covers every object under every root, inactive ones included; activity is
            // checked on the result instead.
            var all = roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);
            if (slash > 0)
            {
                // From a scene root, or else from an object of that name.
                var first = path.Substring(0, slash);
                // Roots whose name matches the first segment are tried before other objects with
                // that name, and the first whose Find of the rest succeeds wins;
                // Menu/SettingMenu/Sound looks for SettingMenu/Sound under the Menu root.
                foreach (var r in roots.Where(r => r.name == first).Concat(all.Where(g => g.name == first)))
                {
                    var t = r.transform.Find(path.Substring(slash + 1));
                    if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
                }
                return null;
            }
            // A plain name prefers an active object; an inactive match comes back only when
            // includeInactive is set, and otherwise the result is null.
            all = all.Where(g => g.name == path);
            return all.FirstOrDefault(g => g.activeInHierarchy) ?? (includeInactive ? all.FirstOrDefault() : null);
        }

        static string PathOf(GameObject g)
        {
            // Builds the path from the root down, so the menu's sound button gives
            // Menu/SettingMenu/Sound.
            var p = g.name;
            for (var t = g.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        void Click(string spec)
        {
            // Only active objects can be clicked, and a frame runs even when nothing matches.
            var g = Resolve(spec, false);
            if (g != null) HostActions.Click(g);
            Engine.Step();
        }

        void Type(string spec, string text)
        {
            var g = Resolve(spec, false);
            // The text goes to the object's IHostTypable component; without one, only a frame
            // runs.
            var field = g == null ? null : g.GetComponent<IHostTypable>();
            if (field != null) field.HostType(text);
            Engine.Step();
        }

        /// <summary>A pointer drag on an object: begin, move by delta over the time, end.</summary>
        void Drag(string spec, Vector2 delta, float seconds)
        {
            var g = Resolve(spec, false);
            if (g == null) { Engine.Step(); return; }
            // The begin event carries a zero delta, each of the n move frames carries a delta/n
            // share, and the end event reuses the last move's pointer, so delta (0,60) over 3
            // frames sends three moves of (0,20).
            var n = Frames(seconds);
            var pointer = new UnityEngine.EventSystems.PointerEventData(null) { delta = Vector2.zero };
            // The handlers are called directly on the object's components, and one frame runs
            // after each event.
            foreach (var h in g.GetComponents<UnityEngine.EventSystems.IBeginDragHandler>()) h.OnBeginDrag(pointer);
            Engine.Step();
            for (int k = 0; k < n; k++)
            {
                pointer = new UnityEngine.EventSystems.PointerEventData(null) { delta = delta / n };
                foreach (var h in g.GetComponents<UnityEngine.EventSystems.IDragHandler>()) h.OnDrag(pointer);
                Engine.Step();
            }
            foreach (var h in g.GetComponents<UnityEngine.EventSystems.IEndDragHandler>()) h.OnEndDrag(pointer);
            Engine.Step();
        }

        void Tap(Vector2 p)
        {
            // Touch and mouse are both set so either kind of handler sees the tap: a Began frame
            // and then an Ended frame at the same point.
            HostInput.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
            HostInput.MouseDown(p);
            Engine.Step();
            HostInput.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended, tapCount = 1 });
            HostInput.MouseUp(p);
            Engine.Step();
        }

        /// <summary>
        /// Seconds become a rounded whole number of frames, at least one; with a frame time of
        /// 0.02, 0.5 s gives 25 frames and 0 s gives 1.
        /// </summary>
        static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime)); }

        void Swipe(Vector2 from, Vector2 to, float seconds)
        {
            // After the Began frame at from, n frames move along the line and the last one is
            // Ended at to; n = 2 from (0,0) to (100,0) gives Began at 0, Moved at 50 and Ended at
            // 100, each with delta 50.
            var n = Frames(seconds);
            var prev = from;
            HostInput.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
            HostInput.MouseDown(from);
            Engine.Step();
            for (int k = 1; k <= n; k++)
            {
                var p = Vector2.Lerp(from, to, (float)k / n);
                HostInput.SetTouches(new Touch { fingerId = 0, position = p, deltaPosition = p - prev, phase = k == n ? TouchPhase.Ended : TouchPhase.Moved });
                if (k == n) HostInput.MouseUp(p); else HostInput.SetMouse(p);
                prev = p;
                Engine.Step();
            }
        }

        /// <summary>Two fingers moving together by delta, starting slow and speeding up as a flick
        /// does: the speed grows from 1 to 21 times its start over the move, so a move of under
        /// about ten frames doubles its speed between its first frames and a slower one never does.</summary>
        void TwoFingers(Vector2 first, Vector2 second, Vector2 delta, float seconds)
        {
            const float growth = 20f;
            var n = Frames(seconds);
            // along maps 0 to 0 and 1 to 1 with slope (1 + 20u)/11; with n = 4 the steps come to
            // about 8%, 19%, 31% and 42% of delta.
            Func<float, float> along = u => (u + growth * u * u / 2) / (1 + growth / 2);
            HostInput.SetTouches(new Touch { fingerId = 0, position = first, phase = TouchPhase.Began }, new Touch { fingerId = 1, position = second, phase = TouchPhase.Began });
            Engine.Step();
            for (int k = 1; k <= n; k++)
            {
                var step = delta * (along((float)k / n) - along((float)(k - 1) / n));
                // Each position comes from the total moved so far rather than from adding up
                // steps, so both fingers reach their start plus delta exactly.
                var moved = delta * along((float)k / n);
                HostInput.SetTouches(
                    new Touch { fingerId = 0, position = first + moved, deltaPosition = step, phase = TouchPhase.Moved },
                    new Touch { fingerId = 1, position = second + moved, deltaPosition = step, phase = TouchPhase.Moved });
                Engine.Step();
            }
            HostInput.SetTouches(new Touch { fingerId = 0, position = first + delta, phase = TouchPhase.Ended }, new Touch { fingerId = 1, position = second + delta, phase = TouchPhase.Ended });
            Engine.Step();
        }

        /// <summary>Two fingers about a centre, their distance going from one value to another.</summary>
        void Pinch(Vector2 centre, float from, float to, float seconds)
        {
            var n = Frames(seconds);
            // half(d) is half a distance along x, so the two fingers sit level on either side of
            // the centre.
            Func<float, Vector2> half = d => new Vector2(d / 2, 0);
            HostInput.SetTouches(new Touch { fingerId = 0, position = centre - half(from), phase = TouchPhase.Began }, new Touch { fingerId = 1, position = centre + half(from), phase = TouchPhase.Began });
            Engine.Step();
            for (int k = 1; k <= n; k++)
            {
                // Distance and per-frame change are linear: from 100 to 200 over 4 frames gives
                // 125, 150, 175 and 200, with each finger moving 12.5 outward per frame.
                float d = from + (to - from) * k / n, step = (to - from) / n;
                HostInput.SetTouches(
                    new Touch { fingerId = 0, position = centre - half(d), deltaPosition = -half(step), phase = TouchPhase.Moved },
                    new Touch { fingerId = 1, position = centre + half(d), deltaPosition = half(step), phase = TouchPhase.Moved });
                Engine.Step();
            }
            HostInput.SetTouches(new Touch { fingerId = 0, position = centre - half(to), phase = TouchPhase.Ended }, new Touch { fingerId = 1, position = centre + half(to), phase = TouchPhase.Ended });
            Engine.Step();
        }

        void Show(string spec)
        {
            // Show also finds inactive objects, and it prints each component with its HostState
            // text after a colon when that text is not empty.
            var g = Resolve(spec, true);
            if (g == null) { output.WriteLine("show: no object " + spec); return; }
            output.WriteLine(PathOf(g) + (g.activeInHierarchy ? " active" : " inactive"));
            foreach (var c in g.GetComponents<Component>())
            {
                var state = c.HostState();
                output.WriteLine("  " + c.GetType().Name + (state == "" ? "" : ": " + state));
            }
        }

        void Tree(GameObject g, int depth)
        {
            // An inactive object is skipped along with its whole subtree, so tree lists only what
            // is active, indented two spaces per level.
            if (!g.activeInHierarchy) return;
            output.WriteLine(new string(' ', depth * 2) + g.name);
            foreach (Transform c in g.transform) Tree(c.gameObject, depth + 1);
        }
    }
}
