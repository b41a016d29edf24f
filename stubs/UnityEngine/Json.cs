// Stand-in for UnityEngine.JsonUtility, on the serializer's rules: public or [SerializeField] fields,
// lists and arrays, [Serializable] classes and structs, enums as numbers; no properties, no Dictionary.
using System;
using System.Collections;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            var obj = Serialization.Create(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        /// <summary>Sets the fields the JSON names; the others keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            using var doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            ReadObject(doc.RootElement, objectToOverwrite, 0);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Serialization.Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); }
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (Serialization.ElementType(t) is Type e)
            {
                w.WriteStartArray();
                if (v is IList list) foreach (var item in list) WriteValue(w, item, e, depth + 1);
                w.WriteEndArray();
            }
            else if (depth > MaxDepth) { w.WriteStartObject(); w.WriteEndObject(); }
            else WriteObject(w, v ?? Serialization.Create(t), depth);
        }

        static void ReadObject(JsonElement el, object target, int depth)
        {
            foreach (var f in Serialization.Fields(target.GetType()))
                if (el.TryGetProperty(f.Name, out var v))
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target), depth + 1));
        }

        static object ReadValue(JsonElement el, Type t, object existing, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t) || el.ValueKind == JsonValueKind.Null) return existing;
            if (t == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(bool)) return el.ValueKind == JsonValueKind.True || (el.ValueKind == JsonValueKind.Number && el.GetDouble() != 0);
            if (t.IsEnum)
                return el.ValueKind == JsonValueKind.String ? Enum.Parse(t, el.GetString(), true) : Enum.ToObject(t, el.GetInt64());
            if (t.IsPrimitive)
            {
                if (el.ValueKind == JsonValueKind.String) return Convert.ChangeType(el.GetString(), t, System.Globalization.CultureInfo.InvariantCulture);
                if (t == typeof(float)) return el.GetSingle();
                if (t == typeof(double)) return el.GetDouble();
                return el.TryGetInt64(out var l) ? Convert.ChangeType(l, t) : Convert.ChangeType(Math.Round(el.GetDouble()), t);
            }
            if (Serialization.ElementType(t) is Type e)
            {
                if (el.ValueKind != JsonValueKind.Array) return existing;
                var items = new ArrayList();
                foreach (var item in el.EnumerateArray()) items.Add(ReadValue(item, e, null, depth + 1));
                if (t.IsArray) { var arr = Array.CreateInstance(e, items.Count); items.CopyTo(arr); return arr; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (el.ValueKind != JsonValueKind.Object || depth > MaxDepth) return existing;
            var obj = existing ?? Serialization.Create(t);
            ReadObject(el, obj, depth);
            return obj;
        }
    }
}
