// Stand-in for SimpleJSON (the JSON parser): JSON.Parse hands the text to System.Text.Json; a
// node reads a member by name, as a string (Value) or as an int (AsInt).
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Throws JsonException on text that is not JSON.
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        // Undefined (default) for a member that is missing, as SimpleJSON's lazy node.
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        // A missing member gives an empty node whose Value is "" and AsInt 0.
        public virtual JSONNode this[string aKey]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        public virtual string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    default:
                        return "";
                }
            }
        }

        // Numbers and numeric strings; anything else is 0.
        public virtual int AsInt
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    return (int)v;
                }
                return 0;
            }
        }
    }
}
