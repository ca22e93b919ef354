// Stand-in for UnityEngine.JsonUtility (engine not rebuilt): JSON of an object's serialized fields, by the engine's rules:
// public and [SerializeField] instance fields (not static, readonly or [NonSerialized]; base class fields first), of
// primitive, string, enum (as its number), [Serializable] class/struct, engine struct (Vector2, Color…: all their fields),
// array or List<T> types; properties, dictionaries, delegates and UnityEngine.Object references are left out.
// A null class field is written as a new instance, a null string as "", a null array or list as []; nesting stops at
// depth 10. FromJsonOverwrite sets only the fields present in the JSON and keeps the others.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's JsonUtility also offers FromJson&lt;T&gt;, FromJson(string, Type) and ToJson(object,
    /// bool prettyPrint); this stub has only ToJson(object) and FromJsonOverwrite, so its output is
    /// always compact.
    /// </summary>
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldsByType = new ConcurrentDictionary<Type, FieldInfo[]>();

        private static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            var type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || ElementType(type) != null)
            {
                // Only an object has fields to write.
                return "{}";
            }
            using (var stream = new MemoryStream())
            {
                var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj, type, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json, readOptions);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (document)
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                ReadObject(document.RootElement, objectToOverwrite, 0);
            }
        }

        // Writing.

        private static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
        {
            writer.WriteStartObject();
            foreach (var field in SerializedFields(type))
            {
                if (depth >= MaxDepth && IsComposite(ElementType(field.FieldType) ?? field.FieldType))
                {
                    continue;
                }
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                WriteReal(writer, (float)value, (float)value);
            }
            else if (type == typeof(double))
            {
                WriteReal(writer, (double)value, (double)value);
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type == typeof(char))
            {
                writer.WriteNumberValue((int)(char)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (ElementType(type) != null)
            {
                var elementType = ElementType(type);
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (var item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, elementType, depth);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                WriteObject(writer, value ?? NewInstance(type), type, depth + 1);
            }
        }

        private static void WriteReal(Utf8JsonWriter writer, double value, object boxed)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                // JSON has no number for these; they are written as text and read back from it.
                writer.WriteStringValue(Convert.ToString(boxed, CultureInfo.InvariantCulture));
            }
            else if (boxed is float)
            {
                writer.WriteNumberValue((float)boxed);
            }
            else
            {
                writer.WriteNumberValue(value);
            }
        }

        // Reading.

        private static void ReadObject(JsonElement element, object target, int depth)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (!element.TryGetProperty(field.Name, out value))
                {
                    continue;
                }
                if (depth >= MaxDepth && IsComposite(ElementType(field.FieldType) ?? field.FieldType))
                {
                    continue;
                }
                object result;
                if (ReadValue(value, field.FieldType, field.GetValue(target), depth, out result))
                {
                    field.SetValue(target, result);
                }
            }
        }

        private static bool ReadValue(JsonElement element, Type type, object existing, int depth, out object result)
        {
            result = null;
            if (type == typeof(string))
            {
                if (element.ValueKind != JsonValueKind.String)
                {
                    return false;
                }
                result = element.GetString();
                return true;
            }
            if (type == typeof(bool))
            {
                if (element.ValueKind != JsonValueKind.True && element.ValueKind != JsonValueKind.False)
                {
                    return false;
                }
                result = element.GetBoolean();
                return true;
            }
            if (type == typeof(float) || type == typeof(double))
            {
                double real;
                if (element.ValueKind == JsonValueKind.Number)
                {
                    real = element.GetDouble();
                }
                else if (element.ValueKind != JsonValueKind.String
                         || !double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                {
                    return false;
                }
                result = type == typeof(float) ? (object)(float)real : real;
                return true;
            }
            if (type == typeof(char))
            {
                if (element.ValueKind == JsonValueKind.String && element.GetString().Length == 1)
                {
                    result = element.GetString()[0];
                    return true;
                }
                long code;
                if (!ReadInteger(element, out code) || code < char.MinValue || code > char.MaxValue)
                {
                    return false;
                }
                result = (char)code;
                return true;
            }
            if (type == typeof(ulong))
            {
                ulong big;
                if (element.ValueKind != JsonValueKind.Number || !element.TryGetUInt64(out big))
                {
                    return false;
                }
                result = big;
                return true;
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                long number;
                if (!ReadInteger(element, out number))
                {
                    return false;
                }
                try
                {
                    result = type.IsEnum
                        ? Enum.ToObject(type, number)
                        : Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    return false;
                }
                return true;
            }
            var elementType = ElementType(type);
            if (elementType != null)
            {
                if (element.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                var items = new List<object>();
                foreach (var item in element.EnumerateArray())
                {
                    object read;
                    items.Add(ReadValue(item, elementType, null, depth, out read) ? read : DefaultOf(elementType));
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    result = array;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items)
                    {
                        list.Add(item);
                    }
                    result = list;
                }
                return true;
            }
            if (element.ValueKind != JsonValueKind.Object)
            {
                return false;
            }
            var target = existing ?? NewInstance(type);
            ReadObject(element, target, depth + 1);
            result = target;
            return true;
        }

        private static bool ReadInteger(JsonElement element, out long value)
        {
            value = 0;
            if (element.ValueKind != JsonValueKind.Number)
            {
                return false;
            }
            if (element.TryGetInt64(out value))
            {
                return true;
            }
            var real = element.GetDouble();
            if (real < long.MinValue || real > long.MaxValue)
            {
                return false;
            }
            value = (long)real;
            return true;
        }

        private static object DefaultOf(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsValueType || IsComposite(type))
            {
                return NewInstance(type);
            }
            return null;
        }

        // Which fields and types are serialized.

        private static FieldInfo[] SerializedFields(Type type)
        {
            return fieldsByType.GetOrAdd(type, FindSerializedFields);
        }

        private static FieldInfo[] FindSerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var current = type; current != null && current.Assembly != typeof(object).Assembly; current = current.BaseType)
            {
                if (IsEngineObject(current) && current.Assembly == typeof(Object).Assembly)
                {
                    break;
                }
                chain.Add(current);
            }
            chain.Reverse();
            var result = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var declaring in chain)
            {
                bool engineStruct = IsEngineStruct(declaring);
                foreach (var field in declaring.GetFields(flags))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!field.IsPublic && !engineStruct && !field.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (IsSerializableType(field.FieldType))
                    {
                        result.Add(field);
                    }
                }
            }
            return result.ToArray();
        }

        private static bool IsSerializableType(Type type)
        {
            var elementType = ElementType(type);
            if (elementType != null)
            {
                return ElementType(elementType) == null && IsSerializableType(elementType);
            }
            return type == typeof(string) || type.IsEnum || type.IsPrimitive || IsComposite(type);
        }

        /// <summary>A [Serializable] class or struct of the game, or an engine struct, written as a nested JSON object.</summary>
        private static bool IsComposite(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || type.IsInterface
                || type.IsAbstract || type.IsPointer || typeof(Delegate).IsAssignableFrom(type) || IsEngineObject(type))
            {
                return false;
            }
            if (type.Assembly == typeof(object).Assembly || (type.Namespace != null && type.Namespace.StartsWith("System")))
            {
                return false;
            }
            return IsEngineStruct(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsEngineStruct(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly == typeof(JsonUtility).Assembly
                   && type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
        }

        private static bool IsEngineObject(Type type)
        {
            return typeof(Object).IsAssignableFrom(type);
        }

        /// <summary>The element type of T[] or List&lt;T&gt;, else null.</summary>
        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
