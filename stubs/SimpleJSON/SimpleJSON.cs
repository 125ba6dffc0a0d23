// Stand-in for the SimpleJSON library. Not SimpleJSON: JSON.Parse and the JSONNode members the game
// calls, handing on to System.Text.Json. A missing key reads as an empty node ("" and 0) that
// compares equal to null, as in SimpleJSON.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var doc = JsonDocument.Parse(aJSON))
                return JSONNode.From(doc.RootElement.Clone());
        }
    }

    public class JSONNode : IEnumerable
    {
        internal JsonElement? element;

        internal static JSONNode From(JsonElement? e)
        {
            if (e.HasValue && e.Value.ValueKind == JsonValueKind.Array) return new JSONArray { element = e };
            return new JSONNode { element = e };
        }
        private bool Missing { get { return !element.HasValue || element.Value.ValueKind == JsonValueKind.Null; } }

        public JSONNode this[string key]
        {
            get { return From(!Missing && element.Value.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out var v) ? v : (JsonElement?)null); }
        }
        public JSONNode this[int index]
        {
            get { return From(!Missing && element.Value.ValueKind == JsonValueKind.Array && index >= 0 && index < Count ? element.Value[index] : (JsonElement?)null); }
        }
        public int Count
        {
            get
            {
                if (Missing) return 0;
                if (element.Value.ValueKind == JsonValueKind.Array) return element.Value.GetArrayLength();
                return element.Value.ValueKind == JsonValueKind.Object ? element.Value.EnumerateObject().Count() : 0;
            }
        }
        public string Value
        {
            get
            {
                if (Missing) return "";
                var e = element.Value;
                // A number comes back as its source text, so 2.50 gives "2.50" here, while
                // SimpleJSON keeps a double and gives "2.5".
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array ? "" : e.GetRawText();
            }
        }
        public int AsInt
        {
            get
            {
                if (!Missing && element.Value.ValueKind == JsonValueKind.Number) return (int)element.Value.GetDouble();
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;
            }
        }
        /// <summary>
        /// A node that is not an array gives a new empty JSONArray here, while SimpleJSON's AsArray
        /// gives null for it.
        /// </summary>
        public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }
        public IEnumerable<JSONNode> Children
        {
            get
            {
                if (Missing) yield break;
                if (element.Value.ValueKind == JsonValueKind.Array) foreach (var e in element.Value.EnumerateArray()) yield return From(e);
                else if (element.Value.ValueKind == JsonValueKind.Object) foreach (var p in element.Value.EnumerateObject()) yield return From(p.Value);
            }
        }
        public IEnumerator GetEnumerator() { return Children.GetEnumerator(); }
        public override string ToString() { return Missing ? "" : element.Value.GetRawText(); }

        public static explicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && (ReferenceEquals(a, null) || a.Missing)) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode { }
}
