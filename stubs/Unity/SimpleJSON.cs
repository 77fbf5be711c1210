/*
 * Stand-in for the SimpleJSON library (not its code): the members the SDK calls, with parsing and
 * writing handed to System.Text.Json. A missing key or index gives a node whose Value is "".
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected JsonNode node;

        protected JSONNode(JsonNode node)
        {
            this.node = node;
        }

        public static JSONNode Parse(string text)
        {
            return new JSONNode(JsonNode.Parse(text));
        }

        /// <summary>
        /// Read only here; SimpleJSON's indexer can also set a value.
        /// </summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                return new JSONNode(obj != null && obj.ContainsKey(key) ? obj[key] : null);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                JsonArray array = node as JsonArray;
                return new JSONNode(array != null && index >= 0 && index < array.Count ? array[index] : null);
            }
        }

        /// <summary>
        /// Object and array nodes give their JSON text here; SimpleJSON gives "" for them.
        /// </summary>
        public string Value
        {
            get
            {
                if (node == null) return "";
                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            }
        }

        public int Count
        {
            get
            {
                if (node is JsonArray) return ((JsonArray)node).Count;
                if (node is JsonObject) return ((JsonObject)node).Count;
                return 0;
            }
        }

        public override string ToString()
        {
            return node == null ? "" : node.ToJsonString();
        }
    }

    public class JSONClass : JSONNode
    {
        public JSONClass() : base(new JsonObject())
        {
        }

        public void Add(string key, string value)
        {
            ((JsonObject)node)[key] = value;
        }
    }
}
