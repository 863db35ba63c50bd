// Stand-in for the JsonFx.Json 1.x library (not served by NuGet), written over Newtonsoft.Json.
// It has only the members the game calls: JsonIgnoreAttribute, JsonWriter + JsonWriterSettings,
// JsonReader + JsonReaderSettings. Newtonsoft only parses and emits the JSON text; the mapping
// between JSON and .NET objects (which members, defaults, type hints) is the reflection code below.

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json {
    /// <summary>The field or property is neither written nor read.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class JsonIgnoreAttribute : Attribute { }

    public class JsonWriterSettings {
        /// <summary>Indented output.</summary>
        public bool PrettyPrint { get; set; }

        /// <summary>Name of the property that carries the type hint; null writes no hints.</summary>
        public string TypeHintName { get; set; }

        /// <summary>Assembly named in hints; null names the type's own assembly.</summary>
        public string TypeHintAssembly { get; set; }

        /// <summary>Objects whose runtime type passes get a hint; null hints nothing.</summary>
        public Func<Type, bool> TypeHintPredicate { get; set; }
    }

    public class JsonReaderSettings {
        /// <summary>Name of the property that carries the type hint; null ignores hints.</summary>
        public string TypeHintName { get; set; }

        /// <summary>When set, replaces the assembly named in a hint.</summary>
        public string TypeHintAssembly { get; set; }
    }

    /// <summary>One serializable field or property of a type.</summary>
    internal sealed class JsonMember {
        public string Name;
        public Type Type;
        public bool Writable;   // has a public getter, so the writer emits it
        public DefaultValueAttribute Default;
        public Func<object, object> Get;
        public Action<object, object> Set;
    }

    internal static class Reflect {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly ConcurrentDictionary<Type, List<JsonMember>> members = new ConcurrentDictionary<Type, List<JsonMember>>();

        /// <summary>
        /// Public instance properties with a public setter and no index parameters, then public
        /// instance fields; [JsonIgnore] members are left out. A name hidden with 'new' keeps the
        /// most derived member.
        /// </summary>
        public static List<JsonMember> Members(Type type) {
            return members.GetOrAdd(type, t => {
                var list = new List<JsonMember>();
                var seen = new HashSet<string>();
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                    if (p.GetSetMethod() == null || p.GetIndexParameters().Length != 0 || !seen.Add(p.Name) || Attribute.IsDefined(p, typeof(JsonIgnoreAttribute))) {
                        continue;
                    }
                    list.Add(new JsonMember {
                        Name = p.Name, Type = p.PropertyType, Writable = p.GetGetMethod() != null,
                        Default = (DefaultValueAttribute) Attribute.GetCustomAttribute(p, typeof(DefaultValueAttribute)),
                        Get = p.GetValue, Set = p.SetValue
                    });
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    if (!seen.Add(f.Name) || Attribute.IsDefined(f, typeof(JsonIgnoreAttribute))) {
                        continue;
                    }
                    list.Add(new JsonMember {
                        Name = f.Name, Type = f.FieldType, Writable = true,
                        Default = (DefaultValueAttribute) Attribute.GetCustomAttribute(f, typeof(DefaultValueAttribute)),
                        Get = f.GetValue, Set = f.SetValue
                    });
                }
                return list;
            });
        }

        /// <summary>Exact name first, then case-insensitive.</summary>
        public static JsonMember Find(Type type, string name) {
            List<JsonMember> all = Members(type);
            return all.Find(m => m.Name == name)
                ?? all.Find(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Type arguments of the generic interface 'open' when t is or implements it, else null.</summary>
        public static Type[] GenericArgs(Type t, Type open) {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == open) {
                return t.GetGenericArguments();
            }
            foreach (Type i in t.GetInterfaces()) {
                if (i.IsGenericType && i.GetGenericTypeDefinition() == open) {
                    return i.GetGenericArguments();
                }
            }
            return null;
        }

        public static bool IsDictionary(Type t) {
            return typeof(IDictionary).IsAssignableFrom(t) || GenericArgs(t, typeof(IDictionary<,>)) != null
                || GenericArgs(t, typeof(IReadOnlyDictionary<,>)) != null;
        }
    }

    public class JsonWriter {
        /// <summary>
        /// The depth limit is fixed at 100 in this stub, and going past it throws
        /// InvalidOperationException. In JsonFx 1.x the limit is the MaxDepth setting of
        /// JsonWriterSettings, and exceeding it throws JsonFx's JsonSerializationException.
        /// </summary>
        private const int MaxDepth = 100;
        private readonly JsonTextWriter writer;
        private readonly JsonWriterSettings settings;

        private JsonWriter(JsonTextWriter writer, JsonWriterSettings settings) {
            this.writer = writer;
            this.settings = settings;
        }

        public static string Serialize(object value) => Serialize(value, null);

        public static string Serialize(object value, JsonWriterSettings settings) {
            settings = settings ?? new JsonWriterSettings();
            var text = new StringWriter(Reflect.Inv);
            var json = new JsonTextWriter(text) { Formatting = settings.PrettyPrint ? Formatting.Indented : Formatting.None };
            new JsonWriter(json, settings).Write(value, 0);
            json.Flush();
            return text.ToString();
        }

        private void Write(object value, int depth) {
            if (depth > MaxDepth) {
                throw new InvalidOperationException("JsonWriter: nesting deeper than " + MaxDepth + ", the object graph probably has a cycle");
            }
            if (value == null) {
                writer.WriteNull();
                return;
            }
            Type type = value.GetType();
            if (value is string || value is char) {
                writer.WriteValue(value.ToString());
            } else if (value is bool b) {
                writer.WriteValue(b);
            } else if (type.IsEnum) {
                writer.WriteValue(value.ToString());
            } else if (value is float || value is double) {
                // "R" round-trips; NaN and the infinities have no JSON number and are written as null.
                bool finite = value is float f ? float.IsFinite(f) : double.IsFinite((double) value);
                writer.WriteRawValue(finite ? ((IFormattable) value).ToString("R", Reflect.Inv) : "null");
            } else if (Type.GetTypeCode(type) >= TypeCode.SByte && Type.GetTypeCode(type) <= TypeCode.Decimal) {
                writer.WriteRawValue(((IFormattable) value).ToString(null, Reflect.Inv));
            } else if (value is DateTime || value is DateTimeOffset) {
                writer.WriteValue(((IFormattable) value).ToString("o", Reflect.Inv));
            } else if (value is Guid || value is TimeSpan) {
                writer.WriteValue(value.ToString());
            } else if (Reflect.IsDictionary(type)) {
                WriteDictionary(value, depth);
            } else if (value is IEnumerable items) {
                writer.WriteStartArray();
                foreach (object item in items) {
                    Write(item, depth + 1);
                }
                writer.WriteEndArray();
            } else {
                WriteObject(value, type, depth);
            }
        }

        private void WriteDictionary(object value, int depth) {
            writer.WriteStartObject();
            if (value is IDictionary dict) {
                foreach (DictionaryEntry e in dict) {
                    writer.WritePropertyName(Convert.ToString(e.Key, Reflect.Inv));
                    Write(e.Value, depth + 1);
                }
            } else {
                // Generic dictionary without the non-generic interface: items are KeyValuePair<K,V>.
                foreach (object pair in (IEnumerable) value) {
                    Type pairType = pair.GetType();
                    writer.WritePropertyName(Convert.ToString(pairType.GetProperty("Key").GetValue(pair), Reflect.Inv));
                    Write(pairType.GetProperty("Value").GetValue(pair), depth + 1);
                }
            }
            writer.WriteEndObject();
        }

        private void WriteObject(object value, Type type, int depth) {
            writer.WriteStartObject();
            if (!string.IsNullOrEmpty(settings.TypeHintName) && settings.TypeHintPredicate != null && settings.TypeHintPredicate(type)) {
                string assembly = string.IsNullOrEmpty(settings.TypeHintAssembly) ? type.Assembly.GetName().Name : settings.TypeHintAssembly;
                writer.WritePropertyName(settings.TypeHintName);
                writer.WriteValue(type.FullName + ", " + assembly);
            }
            foreach (JsonMember m in Reflect.Members(type)) {
                if (!m.Writable) {
                    continue;
                }
                object v = m.Get(value);
                if (m.Default != null && IsDefault(v, m.Default.Value)) {
                    continue;
                }
                writer.WritePropertyName(m.Name);
                Write(v, depth + 1);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Whether a member's value equals its [DefaultValue]. A null string counts as equal to a
        /// default of "", and a default of another primitive type (e.g. 0 on a float) is converted first.
        /// </summary>
        private static bool IsDefault(object value, object def) {
            if (Equals(value, def)) {
                return true;
            }
            if ("".Equals(def)) {
                return value == null;
            }
            if (value == null || def == null || !(def is IConvertible)) {
                return false;
            }
            try {
                Type t = value.GetType();
                return Equals(value, t.IsEnum ? Enum.ToObject(t, def) : Convert.ChangeType(def, t, Reflect.Inv));
            } catch (SystemException) {
                return false;
            }
        }
    }

    public class JsonReader {
        private static readonly ConcurrentDictionary<string, Type> hintTypes = new ConcurrentDictionary<string, Type>();
        private readonly string input;
        private readonly JsonReaderSettings settings;

        public JsonReader(string input) : this(input, null) { }

        public JsonReader(string input, JsonReaderSettings settings) {
            this.input = input;
            this.settings = settings ?? new JsonReaderSettings();
        }

        public static T Deserialize<T>(string json) => new JsonReader(json).Deserialize<T>();

        public T Deserialize<T>() {
            object value = Deserialize(typeof(T));
            return value == null ? default(T) : (T) value;
        }

        /// <summary>
        /// The natural graph: Dictionary&lt;string,object&gt;, object[], string, bool, null, int, long
        /// or double; objects with a resolvable type hint become instances of the hinted type.
        /// </summary>
        public object Deserialize() => Deserialize(null);

        /// <summary>Reads into type; a null type is the same as Deserialize().</summary>
        public object Deserialize(Type type) {
            JToken token = null;
            if (!string.IsNullOrWhiteSpace(input)) {
                var reader = new JsonTextReader(new StringReader(input)) {
                    DateParseHandling = DateParseHandling.None,
                    FloatParseHandling = FloatParseHandling.Double,
                    MaxDepth = null
                };
                // Malformed input fails here with Newtonsoft's JsonReaderException, unlike JsonFx
                // 1.x, which reports a parse error as its own JsonDeserializationException.
                token = JToken.ReadFrom(reader, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            }
            return Read(token ?? JValue.CreateNull(), type);
        }

        private object Read(JToken token, Type type) {
            if (type == typeof(object)) {
                type = null;
            }
            switch (token.Type) {
            case JTokenType.Object:
                return ReadObject((JObject) token, type == null ? null : Nullable.GetUnderlyingType(type) ?? type);
            case JTokenType.Array:
                return ReadArray((JArray) token, type);
            default:
                return ConvertValue(Natural(((JValue) token).Value), type);
            }
        }

        private static object Natural(object value) {
            if (value is long l) {
                return l >= int.MinValue && l <= int.MaxValue ? (object) (int) l : l;
            }
            if (value is BigInteger big) {
                return (double) big;
            }
            return value;   // string, bool, double or null
        }

        private static object ConvertValue(object value, Type type) {
            if (type == null || type.IsInstanceOfType(value)) {
                return value;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (value == null) {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }
            type = underlying ?? type;
            if (type.IsInstanceOfType(value)) {
                return value;
            }
            if (type.IsEnum) {
                return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
            }
            string text = Convert.ToString(value, Reflect.Inv);
            if (type == typeof(DateTime)) {
                return DateTime.Parse(text, Reflect.Inv, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(DateTimeOffset)) {
                return DateTimeOffset.Parse(text, Reflect.Inv);
            }
            if (type == typeof(Guid)) {
                return Guid.Parse(text);
            }
            if (type == typeof(TimeSpan)) {
                return TimeSpan.Parse(text, Reflect.Inv);
            }
            return Convert.ChangeType(value, type, Reflect.Inv);
        }

        private object ReadArray(JArray array, Type type) {
            if (type == null) {
                var items = new object[array.Count];
                for (int i = 0; i < items.Length; i++) {
                    items[i] = Read(array[i], null);
                }
                return items;
            }
            if (type.IsArray) {
                Type itemType = type.GetElementType();
                Array items = Array.CreateInstance(itemType, array.Count);
                for (int i = 0; i < array.Count; i++) {
                    items.SetValue(Read(array[i], itemType), i);
                }
                return items;
            }
            // Any other collection: interfaces become List<T>, concrete types need an Add(T).
            Type elem = Reflect.GenericArgs(type, typeof(IEnumerable<>))?[0] ?? typeof(object);
            Type concrete = type.IsInterface || type.IsAbstract ? typeof(List<>).MakeGenericType(elem) : type;
            Type collection = typeof(ICollection<>).MakeGenericType(elem);
            MethodInfo add = concrete.GetMethod("Add", new[] { elem })
                ?? (collection.IsAssignableFrom(concrete) ? collection.GetMethod("Add") : null);
            if (add == null) {
                throw new InvalidOperationException("JsonReader: cannot read a JSON array into " + type);
            }
            object result = Activator.CreateInstance(concrete, true);
            foreach (JToken item in array) {
                add.Invoke(result, new[] { Read(item, elem) });
            }
            return result;
        }

        private object ReadObject(JObject obj, Type type) {
            Type hinted = HintedType(obj);
            if (hinted != null && (type == null || type.IsAssignableFrom(hinted))) {
                type = hinted;
            }
            if (type == null) {
                var natural = new Dictionary<string, object>();
                foreach (JProperty p in obj.Properties()) {
                    natural[p.Name] = Read(p.Value, null);
                }
                return natural;
            }
            if (Reflect.IsDictionary(type)) {
                return ReadDictionary(obj, type);
            }
            object result = Activator.CreateInstance(type, true);
            foreach (JProperty p in obj.Properties()) {
                if (p.Name == settings.TypeHintName) {
                    continue;
                }
                JsonMember m = Reflect.Find(type, p.Name);
                if (m != null) {
                    m.Set(result, Read(p.Value, m.Type));
                }
            }
            return result;
        }

        private object ReadDictionary(JObject obj, Type type) {
            Type[] kv = Reflect.GenericArgs(type, typeof(IDictionary<,>))
                ?? Reflect.GenericArgs(type, typeof(IReadOnlyDictionary<,>))
                ?? new[] { typeof(string), typeof(object) };
            Type concrete = type.IsInterface || type.IsAbstract ? typeof(Dictionary<,>).MakeGenericType(kv) : type;
            object result = Activator.CreateInstance(concrete, true);
            MethodInfo add = result is IDictionary ? null : typeof(IDictionary<,>).MakeGenericType(kv).GetMethod("Add");
            foreach (JProperty p in obj.Properties()) {
                object key = ConvertValue(p.Name, kv[0]);
                object value = Read(p.Value, kv[1]);
                if (result is IDictionary dict) {
                    dict[key] = value;
                } else {
                    add.Invoke(result, new[] { key, value });
                }
            }
            return result;
        }

        /// <summary>
        /// The type named by the object's hint property, or null. settings.TypeHintAssembly, when
        /// set, replaces the hint's assembly; failing that, loaded assemblies are searched by full name.
        /// </summary>
        private Type HintedType(JObject obj) {
            if (string.IsNullOrEmpty(settings.TypeHintName)
                || !((obj[settings.TypeHintName] as JValue)?.Value is string hint) || hint.Length == 0) {
                return null;
            }
            // The assembly part starts at the first comma outside generic-argument brackets.
            int comma = -1, brackets = 0;
            for (int i = 0; i < hint.Length && comma < 0; i++) {
                if (hint[i] == '[') {
                    brackets++;
                } else if (hint[i] == ']') {
                    brackets--;
                } else if (hint[i] == ',' && brackets == 0) {
                    comma = i;
                }
            }
            string name = (comma < 0 ? hint : hint.Substring(0, comma)).Trim();
            string assembly = !string.IsNullOrEmpty(settings.TypeHintAssembly) ? settings.TypeHintAssembly
                : comma < 0 ? null : hint.Substring(comma + 1).Trim();
            string key = assembly == null ? name : name + ", " + assembly;
            if (hintTypes.TryGetValue(key, out Type type)) {
                return type;
            }
            type = FindType(key) ?? FindType(name);
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; type == null && i < loaded.Length; i++) {
                type = loaded[i].GetType(name, false);
            }
            // Misses are not cached: the assembly may load later.
            return type == null ? null : hintTypes.GetOrAdd(key, type);
        }

        private static Type FindType(string name) {
            try {
                return Type.GetType(name, false);
            } catch (SystemException) {   // unloadable or malformed assembly name
                return null;
            }
        }
    }
}
