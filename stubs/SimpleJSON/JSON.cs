// Replacement for SimpleJSON, the JSON reader the scripts were written against: JSON.Parse and JSONNode,
// with the parsing handed to System.Text.Json. As in SimpleJSON, a missing key or index gives a node
// whose string is null, so chains of indexers never throw.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return new JSONNode(JsonNode.Parse(json));
        }
    }

    public class JSONNode
    {
        private readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// Read only here; SimpleJSON's indexers also set values.
        /// </summary>
        public JSONNode this[string key]
        {
            get { return new JSONNode(node is JsonObject obj && obj.TryGetPropertyValue(key, out JsonNode value) ? value : null); }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(node is JsonArray array && index >= 0 && index < array.Count ? array[index] : null); }
        }

        public static implicit operator string(JSONNode jsonNode)
        {
            return jsonNode == null ? null : jsonNode.ToString();
        }

        public override string ToString()
        {
            if (node is JsonValue value && value.TryGetValue(out string text))
            {
                return text;
            }
            return node == null ? null : node.ToJsonString();
        }
    }
}
