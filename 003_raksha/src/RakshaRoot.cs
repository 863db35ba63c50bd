/*
 * Holds one database per runtime type and hands them out by type, giving a callback a chance to
 * load a missing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace raksha
{
public
class RakshaRoot
{
    /// <summary>
    /// Raised from the constructor for every new root, including the static default and each new
    /// database's own root.
    /// </summary>
    public static
    event Action<RakshaRoot> CreatedInstance;

    public
    Action<Type> LazyLoadCallback;
    protected readonly
    ListDictionary tablesByType = new ListDictionary();

    public RakshaRoot()
    {
        if (CreatedInstance != null) {
            CreatedInstance(this);
        }
    }

    public
    void Register(RakshaDatabase table, bool replaceExisting = true)
    {
        if (table == null) {
            return;
        }

        var type = table.GetType();
        // Stores the table when replacement is allowed, when the type is absent, or when the same
        // instance is already there; only a different instance with replacement off throws.
        if (replaceExisting || !tablesByType.Contains(type) || tablesByType [type] == table) {
            tablesByType [type] = table;
        }
        else {
            throw new Exception("Another instance of database " + table.GetType().FullName + " already register in root (You must Unregister first)");
        }
    }

    public
    void Unregister<T>()
    {
        Unregister(typeof(T));
    }

    public
    void Unregister(Type t)
    {
        tablesByType.Remove(t);
    }

    public
    RakshaDatabase GetDb<T>()
    {
        return GetDb(typeof(T));
    }

    public
    RakshaDatabase GetDb(Type t)
    {
        if (tablesByType.Contains(t)) {
            return (RakshaDatabase) tablesByType [t];
        }

        // The callback gets one try and is expected to Register the type; if it does not, null is
        // returned.
        if (LazyLoadCallback != null) {
            LazyLoadCallback(t);
            if (tablesByType.Contains(t)) {
                return (RakshaDatabase) tablesByType [t];
            }
        }
        return null;
    }
}
} //namespace raksha
