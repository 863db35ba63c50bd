/*
 * Wraps JsonFx serialization so that types assignable to DerivedRakshaType carry a "_type" hint,
 * and defines the exception thrown when a database lookup fails. Writer and reader settings are
 * built lazily on first use and then shared by every call.
 */
using System;
using System.Reflection;
using JsonFx.Json;

namespace raksha
{
public
class NoTableException : Exception
{
    public NoTableException(string str)
        : base(str)
    {
    }
}
} //namespace raksha

namespace raksha
{
public static
class RakshaJson
{
    public static readonly Type DerivedRakshaType = typeof(DerivedRakshaItem);
    public const string TypeHintName = "_type";
    private static JsonWriterSettings _defaultWriterSettings;
    private static JsonReaderSettings _defaultReaderSettings;

    public static string TypeHintAssembly {
        get {
            return "Assembly-CSharp";
        }
    }

    /// <summary>
    /// Decides which types get the type hint when written.
    /// </summary>
    public static bool TypeHintPredicate(Type t)
    {
        return DerivedRakshaType.IsAssignableFrom(t);
    }

    public static string Serialize(object obj, JsonWriterSettings settings = null)
    {
        if (settings == null) {
            settings = DefaultWriterSettings;
        }
        else {
            // Settings supplied by the caller are changed in place to the hint configuration, so
            // they stay changed after the call.
            settings.TypeHintName = TypeHintName;
            settings.TypeHintAssembly = TypeHintAssembly;
            settings.TypeHintPredicate = TypeHintPredicate;
        }

        return JsonWriter.Serialize(obj, settings);
    }

    public static T Deserialize<T>(string str, bool resolveOneOfs = true)
    {
        var settings = DefaultReaderSettings;
        // Overwrites the assembly on the shared reader settings on every call, so the type of the
        // latest call decides it.
        settings.TypeHintAssembly = typeof(T).Assembly.GetName().Name;

        // For hinted types the reader gets no target type, so the "_type" hint in the JSON chooses
        // the concrete class; the result is then cast to T.
        if (resolveOneOfs && TypeHintPredicate(typeof(T))) {
            //deserialize() will set the _type property of json if providing param t, which we don't want
            return (T) new JsonReader(str, settings).Deserialize();
        }

        //deserialize() will set the _type property of json if providing T, which we don't want
        return new JsonReader(str, settings).Deserialize<T>();
    }

    /// <summary>
    /// Same rule as the generic overload: passing null instead of t lets the hint pick the class
    /// when t is hinted and resolveOneOfs is set.
    /// </summary>
    public static object Deserialize(string str, Type t, bool resolveOneOfs = true)
    {
        var settings = DefaultReaderSettings;
        settings.TypeHintAssembly = t.Assembly.GetName().Name;

        //deserialize() will set the _type property of json if providing t, which we don't want
        return new JsonReader(str, settings).Deserialize(resolveOneOfs && TypeHintPredicate(t) ? null : t);
    }

    /// <summary>
    /// Deep copy through a JSON string, read back as the object's runtime type.
    /// </summary>
    public static object Copy(object obj)
    {
        var str = Serialize(obj);
        return Deserialize(str, obj.GetType());
    }

    private static JsonWriterSettings DefaultWriterSettings {
        get {
            if (_defaultWriterSettings == null) {
                _defaultWriterSettings = new JsonWriterSettings() {
                    TypeHintName = TypeHintName,
                    TypeHintPredicate = TypeHintPredicate,
                    TypeHintAssembly = TypeHintAssembly
                };
            }
            return _defaultWriterSettings;
        }
    }

    private static JsonReaderSettings DefaultReaderSettings {
        get {
            if (_defaultReaderSettings == null) {
                _defaultReaderSettings = new JsonReaderSettings() {
                    TypeHintName = TypeHintName,
                    TypeHintAssembly = TypeHintAssembly
                };
            }
            return _defaultReaderSettings;
        }
    }
}
} //namespace raksha
