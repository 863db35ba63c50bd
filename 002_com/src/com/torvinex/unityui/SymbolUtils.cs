/*
 * Reflection helpers that decide whether a component takes part in symbol spawning. A component
 * qualifies if it implements SymbolPrePostSpawnable, or has a field, or a readable and writable
 * property, marked with SymbolVariable or a subclass, public or not.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace com.torvinex.unityui
{
    public static class SymbolUtils
    {
        public static readonly Type SymbolVariableType = typeof (SymbolVariable);
        /// <summary>
        /// Instance members only, both public and non-public; static members are ignored.
        /// </summary>
        public static readonly BindingFlags VariableBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static bool HasSymbolFeatures(Component c)
        {
            return c && (c is SymbolPrePostSpawnable || HasSymbolVariableAttributes (c));
        }

        public static bool HasSymbolVariableAttributes(Component c)
        {
            if (!c)
            {
                return false;
            }
            Type objType = c.GetType ();
            // With these flags, GetFields and GetProperties do not return private members declared
            // on base classes, so marked private fields in a parent type are not found.
            return Array.Exists (objType.GetFields (VariableBindingFlags), IsSymbolVariable)
                || Array.Exists (objType.GetProperties (VariableBindingFlags), IsSymbolVariable);
        }

        public static bool IsSymbolVariable(FieldInfo field)
        {
            // inherit is true, and attributes derived from SymbolVariable, such as UISymbolField,
            // also count.
            return field != null && field.GetCustomAttributes (SymbolVariableType, true).Length > 0;
        }

        public static bool IsSymbolVariable(PropertyInfo property)
        {
            // Read-only or write-only properties are rejected even when marked.
            return property != null && property.CanRead && property.CanWrite && property.GetCustomAttributes (SymbolVariableType, true).Length > 0;
        }

        public static bool IsCoreSymbolComponent(Component obj)
        {
            return obj is Transform || obj is SymbolReference || obj is SymbolDefinition;
        }
    }

    [System.AttributeUsage (System.AttributeTargets.Property |
    System.AttributeTargets.Field)]
    public class SymbolVariable : System.Attribute
    {
        public string SerializedPath;
    }
}
