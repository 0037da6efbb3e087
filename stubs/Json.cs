// Stands in for the MiniJSON and SimpleJSON helper scripts bundled with the game; both hand their work to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try { using var d = JsonDocument.Parse(json); return Conv(d.RootElement); }
            catch { return null; }
        }

        static object Conv(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Conv(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Conv).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? (object)l : e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        };
    }
}

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement e;

        public static JSONNode Parse(string json) => new JSONNode { e = JsonDocument.Parse(json).RootElement.Clone() };

        public JSONNode this[string key] =>
            new JSONNode { e = e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) ? v : default };

        /// <summary>
        /// A node that is not an array still gives a JSONArray here, whose Childs is empty;
        /// SimpleJSON's AsArray gives null for it.
        /// </summary>
        public JSONArray AsArray => new JSONArray { e = e };

        public string Value => e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => e.GetRawText(),
            _ => "",
        };

        public int AsInt => int.TryParse(Value, out int i) ? i : 0;

        public bool AsBool => bool.TryParse(Value, out bool b) && b;
    }

    public class JSONArray : JSONNode
    {
        public IEnumerable<JSONNode> Childs =>
            e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(c => new JSONNode { e = c }) : Enumerable.Empty<JSONNode>();
    }
}
