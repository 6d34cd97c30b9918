// Stand-in for the SimpleJSON parser, handing on to System.Text.Json: a parsed node is read by key
// or index; a key or index that is not there reads as null, and a value reads as its string (or
// as an int or bool).
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONNode.Wrap(JsonNode.Parse(text)); }
    }

    public class JSONNode
    {
        readonly JsonNode node;

        JSONNode(JsonNode node) { this.node = node; }

        internal static JSONNode Wrap(JsonNode node) { return node == null ? null : new JSONNode(node); }

        public JSONNode this[string key] { get { return node is JsonObject o && o.TryGetPropertyValue(key, out var v) ? Wrap(v) : null; } }

        public JSONNode this[int index] { get { return node is JsonArray a && index >= 0 && index < a.Count ? Wrap(a[index]) : null; } }

        public int Count { get { return node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0; } }

        public int AsInt { get { return int.TryParse(this, out var i) ? i : 0; } }

        public bool AsBool { get { return bool.TryParse(this, out var b) && b; } }

        public static implicit operator string(JSONNode n)
        {
            if (n == null) return null;
            return n.node is JsonValue v && v.TryGetValue<string>(out var s) ? s : n.node.ToJsonString();
        }

        public override string ToString() { return node.ToJsonString(); }
    }
}
