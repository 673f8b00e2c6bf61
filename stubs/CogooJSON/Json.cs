// Stand-in for the CogooJSON library (not available here): Json.Deserialize<T> through System.Text.Json, read the
// way Unity's JsonUtility reads: public fields, case-sensitive names, unknown names ignored, enums as numbers.
using System.Text.Json;

namespace CogooJSON
{
    public static class Json
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json.TrimStart('\uFEFF'), options);
        }
    }
}
