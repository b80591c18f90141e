// Stand-in for Unity's JsonUtility (UnityEngine), following Unity's serializer rules: public and [SerializeField]
// instance fields (not readonly) of [Serializable] types; arrays and List<T>; enums as numbers; UnityEngine.Object
// fields and properties skipped; never writes null (strings "", collections [], objects with defaults);
// FromJson runs a parameterless constructor where one exists, else builds the object uninitialised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    WriteObject(w, obj, obj.GetType(), 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new ArgumentException("JSON must represent an object type.");
                    }
                    // Unity's FromJson rejects a type derived from MonoBehaviour or
                    // ScriptableObject with an ArgumentException. This stub creates such a type
                    // with Create and fills its serialized fields instead.
                    return (T)ReadObject(doc.RootElement, typeof(T), 0);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Serialized fields of a type, base classes first, in declaration order.
        private static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(JsonUtility).Assembly)
                {
                    break;
                }
                chain.Insert(0, t);
            }
            var list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && IsSerializable(f.FieldType, true))
                    .OrderBy(f => f.MetadataToken));
            }
            FieldInfo[] result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return allowCollection && IsSerializable(element, false);
            }
            // Own [Serializable] classes and structs; not .NET's own types (Dictionary etc.), as in Unity.
            return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        // A parameterless constructor (public or not) runs where one exists; otherwise no constructor runs.
        private static object Create(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                w.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                w.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                w.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                w.WriteNumberValue((double)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (ElementType(type) != null)
            {
                Type element = ElementType(type);
                w.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(w, item, element, depth);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, value ?? Create(type), type, depth);
            }
        }

        private static object ReadObject(JsonElement json, Type type, int depth)
        {
            object obj = Create(type);
            if (depth > MaxDepth)
            {
                return obj;
            }
            foreach (FieldInfo f in Fields(type))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value)
                    && TryRead(value, f.FieldType, depth + 1, out object result))
                {
                    f.SetValue(obj, result);
                }
            }
            return obj;
        }

        // Reads a JSON value as the field type; a value of the wrong kind leaves the field as it was.
        private static bool TryRead(JsonElement json, Type type, int depth, out object result)
        {
            result = null;
            JsonValueKind kind = json.ValueKind;
            if (type == typeof(string))
            {
                result = kind == JsonValueKind.String ? json.GetString() : kind == JsonValueKind.Null ? "" : null;
            }
            else if (type == typeof(bool))
            {
                if (kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    result = json.GetBoolean();
                }
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                if (kind == JsonValueKind.Number)
                {
                    if (type == typeof(float) || type == typeof(double))
                    {
                        result = Convert.ChangeType(json.GetDouble(), type);
                    }
                    else
                    {
                        long n = json.TryGetInt64(out long l) ? l : (long)json.GetDouble();
                        result = type.IsEnum ? Enum.ToObject(type, n) : Convert.ChangeType(n, type);
                    }
                }
            }
            else if (ElementType(type) != null)
            {
                Type element = ElementType(type);
                var items = new List<object>();
                if (kind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        items.Add(TryRead(item, element, depth, out object v) ? v : Default(element));
                    }
                }
                else if (kind != JsonValueKind.Null)
                {
                    return false;
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    result = array;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items)
                    {
                        list.Add(item);
                    }
                    result = list;
                }
            }
            else if (kind == JsonValueKind.Object)
            {
                result = ReadObject(json, type, depth);
            }
            else if (kind == JsonValueKind.Null)
            {
                result = Create(type);
            }
            return result != null;
        }

        private static object Default(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return ElementType(type) != null ? null : Create(type);
        }
    }
}
