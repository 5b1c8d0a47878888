// Stand-in for the MiniJSON plug-in (namespace MiniJSON): Json.Deserialize/Serialize handed to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects come back as Dictionary<string, object>, arrays as List<object>, whole numbers as long,
        // other numbers as double; text that is not JSON gives null, as MiniJSON does.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dict[property.Name] = ToObject(property.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    // Here a whole number too large for a long, or one written with an exponent
                    // such as 1e3, comes back as a double (1e3 gives 1000.0). MiniJSON decides by
                    // the decimal point alone, so it gives those as a long of 0.
                    if (element.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        // Dictionaries, lists, strings, bools and numbers are written as JSON; any other value as the string of its ToString().
        public static string Serialize(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
                writer.WriteNullValue();
            else if (value is string || value is char)
                writer.WriteStringValue(value.ToString());
            else if (value is bool)
                writer.WriteBooleanValue((bool)value);
            else if (value is float)
                writer.WriteNumberValue((float)value);
            else if (value is double || value is decimal)
                writer.WriteNumberValue(System.Convert.ToDouble(value));
            else if (value is int || value is long || value is short || value is sbyte || value is byte || value is uint || value is ushort)
                writer.WriteNumberValue(System.Convert.ToInt64(value));
            else if (value is ulong)
                writer.WriteNumberValue((ulong)value);
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                    Write(writer, item);
                writer.WriteEndArray();
            }
            else
                writer.WriteStringValue(value.ToString());
        }
    }
}
