// Stand-in for UnityEngine.JsonUtility, through Newtonsoft.Json with Unity's serialization rules: the fields
// that Unity serializes (public or [SerializeField], not static, readonly or [NonSerialized]) of the types it
// serializes (primitives, enums, strings, Unity's structs, [Serializable] classes, arrays and lists of these);
// no properties, dictionaries or references to Unity objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Parses the text into a JObject, turning a parse failure or a root that is not an object into
    /// an ArgumentException, then populates the target through a serializer whose resolver keeps
    /// only fields that Instancing.IsSerialized accepts and whose type passes Serializable, each
    /// made readable and writable; FromJson first builds the instance, allowing a non-public
    /// constructor.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object result = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, result);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JObject root;
            try { root = string.IsNullOrWhiteSpace(json) ? null : JToken.Parse(json) as JObject; }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (root == null) throw new ArgumentException("JSON parse error: The document root must be an object.");
            JsonSerializer.Create(settings).Populate(root.CreateReader(), objectToOverwrite);
        }

        internal sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                foreach (FieldInfo f in Instancing.Fields(objectType, typeof(Object)))
                    if (Instancing.IsSerialized(f) && Serializable(f.FieldType)) fields.Add(f);
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            static bool Serializable(Type t)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type item = t.GetGenericArguments()[0];
                    return !item.IsArray && !(item.IsGenericType && item.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(item);
                }
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
                if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
                return t.IsDefined(typeof(SerializableAttribute), false);
            }
        }
    }
}
