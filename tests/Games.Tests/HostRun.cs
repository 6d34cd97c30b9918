using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    /// <summary>A host session on a fresh data folder, driven with the host's own commands.</summary>
    public class HostRun
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly Session Session;

        public readonly string DataFolder;

        /// <summary>A session on a fresh data folder, or on the data folder of an earlier session.</summary>
        public HostRun(string scene, Action<string> beforeStart = null, string dataFolder = null)
        {
            var data = DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "games-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("GAMES_DATA_DIR", data);
            foreach (var setting in new[] { "PLAYFAB_CONTENT_URL", "SCORE_SERVER_LATEST_VERSION", "SCORE_SERVER_AD_IMAGE", "SCORE_SERVER_AD_LINK" })
                Environment.SetEnvironmentVariable(setting, null);
            Environment.SetEnvironmentVariable("GAMES_SCORE_SERVER", ScoreServer.ScoreServerStandIn.Start());
            ScoreServer.ScoreServerStandIn.Clear();
            beforeStart?.Invoke(data);
            ReloadScripts();
            Session = new Session(Output);
            Assert.True(Session.Start(scene));
        }

        /// <summary>The project's static fields as the program starts with them.</summary>
        static readonly Dictionary<FieldInfo, object> initialStatics = typeof(Constant).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));

        /// <summary>Gives the project's scripts fresh static fields, as a new start of the program does.</summary>
        static void ReloadScripts()
        {
            foreach (var kv in initialStatics) kv.Key.SetValue(null, kv.Value);
        }

        public HostRun Do(params string[] lines)
        {
            foreach (var line in lines) Session.Run(line);
            return this;
        }

        public GameObject Find(string spec) { return Session.Resolve(spec, true); }

        public T Find<T>(string spec) { return Find(spec).GetComponent<T>(); }

        /// <summary>Writes saved PlayerPrefs for a session that has not started yet.</summary>
        public static Action<string> Prefs(string json)
        {
            return data => File.WriteAllText(Path.Combine(data, "playerprefs.json"), json);
        }

        /// <summary>A service of the app's project-wide container.</summary>
        public static T App<T>() { return Zenject.ProjectContext.Instance.Container.Resolve<T>(); }

        /// <summary>Whether a panel is in view (its CanvasGroup shown).</summary>
        public bool Shown(string spec) { return Find<CanvasGroup>(spec).alpha == 1f; }

        /// <summary>Taps an object where the main camera shows it.</summary>
        public HostRun TapOn(string spec)
        {
            var p = Camera.main.WorldToScreenPoint(Find(spec).transform.position);
            return Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
        }
    }
}
