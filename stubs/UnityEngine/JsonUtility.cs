// Stand-in for UnityEngine.JsonUtility: hands on to Newtonsoft.Json with Unity's field rules (public or
// [SerializeField] fields of serializable types; no properties, no dictionaries). An Object reference is
// written as {"instanceID":n}; on reading, a string is taken as a Resources path to load, and an object naming its
// script class (m_Script) as an asset written in place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj.GetType().IsPrimitive || obj is string) throw new ArgumentException("JsonUtility.ToJson does not support engine types or primitives.");
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            if (typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            static readonly ObjectRefConverter s_Ref = new ObjectRefConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Cloner.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                var t = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = s_Ref;
                if (t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    p.ValueProvider = new EmptyForNull(p.ValueProvider, t);
                var element = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
                if (element != null && typeof(Object).IsAssignableFrom(element)) p.ItemConverter = s_Ref;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => Cloner.CreateInstance(objectType);
                return c;
            }
        }

        // Unity writes a null string as "" and a null array or list as [].
        sealed class EmptyForNull : IValueProvider
        {
            readonly IValueProvider m_Inner;
            readonly Type m_Type;

            public EmptyForNull(IValueProvider inner, Type type) { m_Inner = inner; m_Type = type; }

            public object GetValue(object target)
            {
                var value = m_Inner.GetValue(target);
                if (value != null) return value;
                if (m_Type == typeof(string)) return "";
                return m_Type.IsArray ? Array.CreateInstance(m_Type.GetElementType(), 0) : Activator.CreateInstance(m_Type);
            }

            public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }
        }

        sealed class ObjectRefConverter : JsonConverter
        {
            // The first loaded class of that name that the field can hold, found once for each name and field type.
            static readonly Dictionary<(string, Type), Type> s_Scripts = new Dictionary<(string, Type), Type>();

            static Type ScriptClass(string name, Type objectType)
            {
                if (s_Scripts.TryGetValue((name, objectType), out var script)) return script;
                script = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && objectType.IsAssignableFrom(t));
                return s_Scripts[(name, objectType)] = script;
            }

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                // Unity's JsonUtility does neither of the following: loading a string as a
                // Resources path, or building an asset written in place. An asset whose m_Script
                // names no loaded class of the field's type makes ScriptClass throw from First.
                if (token.Type == JTokenType.String) return Resources.Load((string)token, objectType);
                // an asset written in place names its script class, as a Unity asset file does (m_Script)
                if (token is JObject asset && asset["m_Script"] != null)
                {
                    var script = ScriptClass((string)asset["m_Script"], objectType);
                    return Resources.CreateAsset(script, asset.ToString(), (string)asset["m_Name"] ?? script.Name);
                }
                if (token is JObject jo && jo["instanceID"] != null)
                {
                    int id = (int)jo["instanceID"];
                    return id == 0 ? null : Lifecycle.AllObjects().FirstOrDefault(o => o.GetInstanceID() == id && objectType.IsInstanceOfType(o));
                }
                return null;
            }
        }
    }
}
