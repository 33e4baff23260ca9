// Stand-in for the SimpleJSON library, not SimpleJSON: parsing is handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement m_element;

        JSONNode(JsonElement element) { m_element = element; }

        public static JSONNode Parse(string text) { return new JSONNode(JsonDocument.Parse(text).RootElement.Clone()); }

        /// <summary>The member of that name, or null.</summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonElement value;
                return m_element.ValueKind == JsonValueKind.Object && m_element.TryGetProperty(key, out value) ? new JSONNode(value) : null;
            }
        }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.ToString(); }

        public override string ToString()
        {
            return m_element.ValueKind == JsonValueKind.String ? m_element.GetString() : m_element.GetRawText();
        }
    }
}
