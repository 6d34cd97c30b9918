// Stand-in for the TouchConsole command system: objects register their [CommandHandler] methods;
// a typed line (the host's `console <line>`) runs the named command, its arguments converted to
// the parameter types; an unknown command or a bad argument is answered with a message.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class AutocompleteAttribute : Attribute
    {
        public Type Type { get; private set; }
        public string MethodName { get; private set; }
        public AutocompleteAttribute(Type type, string methodName) { Type = type; MethodName = methodName; }
    }

    public static class CommandHandlers
    {
        class Handler { public object target; public MethodInfo method; }
        static readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

        static CommandHandlers() { Engine.Resetting += handlers.Clear; }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static void RegisterCommandHandlers(object target)
        {
            foreach (var m in target.GetType().GetMethods(Members))
            {
                var a = m.GetCustomAttribute<CommandHandlerAttribute>();
                if (a != null) handlers[a.Name ?? m.Name] = new Handler { target = m.IsStatic ? null : target, method = m };
            }
        }

        public static void UnregisterCommandHandlers(object target)
        {
            foreach (var k in handlers.Where(h => ReferenceEquals(h.Value.target, target)).Select(h => h.Key).ToArray()) handlers.Remove(k);
        }

        /// <summary>Runs a typed console line; returns what the console answers.</summary>
        public static string Run(string line)
        {
            var words = (line ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            if (!handlers.TryGetValue(words[0], out var h)) return "Unknown command: " + words[0];
            var ps = h.method.GetParameters();
            if (words.Length - 1 != ps.Length)
                return "Usage: " + words[0] + " " + string.Join(" ", ps.Select(p => "<" + p.Name + ":" + p.ParameterType.Name + ">"));
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                try { args[i] = TypeDescriptor.GetConverter(ps[i].ParameterType).ConvertFromString(null, CultureInfo.InvariantCulture, words[i + 1]); }
                catch (Exception) { return "Invalid value for " + ps[i].Name + ": " + words[i + 1] + " (expected " + ps[i].ParameterType.Name + ")"; }
            }
            try { h.method.Invoke(h.target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return "";
        }
    }
}
