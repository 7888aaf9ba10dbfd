// Small working replacements for the JSONObject library and Facebook's MiniJSON, on System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

// A read-only JSON value. Malformed text makes the constructor throw (callers fall back on their own data).
public class JSONObject
{
    readonly JsonElement value; // default (Undefined) for an empty JSONObject

    public JSONObject() { }

    public JSONObject(string json)
    {
        using (var doc = JsonDocument.Parse(json))
            value = doc.RootElement.Clone();
    }

    JSONObject(JsonElement value) { this.value = value; }

    // Array length or object field count; 0 for anything else.
    public int Count
    {
        get
        {
            if (value.ValueKind == JsonValueKind.Array) return value.GetArrayLength();
            if (value.ValueKind == JsonValueKind.Object) return value.EnumerateObject().Count();
            return 0;
        }
    }

    // The i-th element of an array, or the i-th field value of an object.
    public JSONObject this[int index]
    {
        get
        {
            if (value.ValueKind == JsonValueKind.Object) return new JSONObject(value.EnumerateObject().ElementAt(index).Value);
            return new JSONObject(value[index]);
        }
    }

    public JSONObject GetField(string name)
    {
        if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty(name, out JsonElement field))
            return new JSONObject(field);
        return null;
    }

    public bool HasField(string name)
    {
        return value.ValueKind == JsonValueKind.Object && value.TryGetProperty(name, out _);
    }

    public float f { get { return value.ValueKind == JsonValueKind.Number ? value.GetSingle() : 0f; } }

    public string str { get { return value.ValueKind == JsonValueKind.String ? value.GetString() : null; } }

    // Compact JSON text; numbers as they were written (100 stays "100").
    public override string ToString()
    {
        if (value.ValueKind == JsonValueKind.Undefined) return "null";
        return JsonSerializer.Serialize(value, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double;
        // malformed text gives null.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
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

namespace Facebook.Unity
{
    // The code only imports this namespace.
    public static class FB { }
}
