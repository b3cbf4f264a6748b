// Stand-in for UnityEngine.JsonUtility (engine stand-in): JSON with Unity's field rules, handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Writes and reads what Unity serializes: public fields and [SerializeField] non-public
    /// fields (not static, readonly or [NonSerialized]) whose type is a primitive, enum (as int),
    /// string, [Serializable] class or struct, or an array or List of those. Properties are never
    /// written. A null string, array, List or [Serializable] class is written as "", [] or a
    /// default object, as Unity does. FromJson builds T with its parameterless constructor and
    /// overwrites only the fields present in the JSON.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { ApplyUnityRules } },
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        private static void ApplyUnityRules(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var field = info.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || !IsSerialized(field))
                {
                    info.Properties.RemoveAt(i);
                }
            }
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(SerializeField), false) && IsSerialized(field))
                    {
                        FieldInfo f = field;
                        JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        property.Get = o => f.GetValue(o);
                        property.Set = (o, v) => f.SetValue(o, v);
                        info.Properties.Add(property);
                    }
                }
            }
            foreach (JsonPropertyInfo property in info.Properties)
            {
                Func<object, object> get = property.Get;
                Type type = property.PropertyType;
                property.Get = o => get(o) ?? EmptyValue(type);
            }
            if (info.CreateObject == null && !info.Type.IsValueType && !info.Type.IsAbstract)
            {
                ConstructorInfo ctor = info.Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null)
                {
                    info.CreateObject = () => ctor.Invoke(null);
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && !type.IsAbstract;
        }

        /// <summary>What Unity writes in place of null: "", an empty array or List, or a default object.</summary>
        private static object EmptyValue(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor == null ? null : ctor.Invoke(null);
        }
    }
}
