// Replacement for SimpleJSON, the JSON reader the scripts were written against: JSON.Parse and JSONNode,
// with the parsing handed to System.Text.Json. As in SimpleJSON, a missing key or index gives a node
// whose string is null, so chains of indexers never throw.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonNode.Parse(aJSON));
        }
    }

    public class JSONNode
    {
        private readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(node is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode value) ? value : null); }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(node is JsonArray array && aIndex >= 0 && aIndex < array.Count ? array[aIndex] : null); }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.ToString();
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
