// Stand-in for the JSONObject parser, handing on to System.Text.Json: fields by name or index,
// the count of an array or object, and ToString() as JSON text (a string keeps its quotes).
using System.Text.Json.Nodes;

public class JSONObject
{
    readonly JsonNode node;

    public JSONObject(string text) : this(JsonNode.Parse(text)) { }

    public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict) : this(text) { }

    JSONObject(JsonNode node) { this.node = node; }

    public bool HasField(string name) { return node is JsonObject o && o.ContainsKey(name); }

    public JSONObject this[string name] { get { return HasField(name) ? new JSONObject(node[name]) : null; } }

    public JSONObject this[int index] { get { return new JSONObject(node[index]); } }

    public int Count { get { return node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0; } }

    public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
}
