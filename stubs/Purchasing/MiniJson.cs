// Stand-in for Unity IAP's MiniJson (the billing library is not available here): JSON text to
// Dictionary<string, object> / List<object> / string / long / double / bool / null, through System.Text.Json.
// The namespace holds a class of the same name, so `using UnityEngine.Purchasing.MiniJson;` and
// `MiniJson.JsonDecode(...)` both bind as IAPHelper.cs writes them.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing.MiniJson
{
    public static class MiniJson
    {
        /// <summary>Null for null or malformed text.</summary>
        public static object JsonDecode(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
                        return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
