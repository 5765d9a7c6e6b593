// Stand-in for UnityEngine.JsonUtility: hands on to System.Text.Json, with public fields (not properties) as Unity serializes them.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity, private [SerializeField] fields are skipped, and top-level arrays are
        /// accepted.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        for (int i = info.Properties.Count - 1; i >= 0; i--)
                            if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
                    }
                }
            }
        };

        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}
