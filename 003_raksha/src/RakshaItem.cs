/*
 * Base for protobuf-serializable items that belong to a RakshaRoot, through which they look up
 * registered databases by type. The root comes from the constructor, falls back to a shared
 * default, and is replaced by the input's root on Read.
 */
using System;
using System.Linq;
using JsonFx.Json;

namespace raksha
{
public
abstract class RakshaItem : ProtoItem
{
    /// <summary>
    /// Shared by every item created without an explicit root.
    /// </summary>
    public static
    RakshaRoot DefaultRoot = new RakshaRoot();

    protected
    RakshaRoot _root;

    [JsonIgnore]
    public RakshaRoot Root {
        get {
            return _root;
        }
    }

    public RakshaItem()
    {
        SetRoot(DefaultRoot);
    }

    public RakshaItem(RakshaRoot root)
    {
        SetRoot(root ?? DefaultRoot);
    }

    public override void Read(ProtoInput input)
    {
        // The root is set before the fields are read, so any GetDb call made from ReadKey already
        // sees it.
        _root = input.Root;
        base.Read(input);
    }

    /// <summary>
    /// Throws NoTableException instead of returning null, both when the root is unset and when no
    /// database of type T is found after any lazy load.
    /// </summary>
    public T GetDb<T>()
        where T : RakshaDatabase
    {
        if (_root != null) {
            var table = _root.GetDb<T>();
            if (table == null) {
                throw new NoTableException("Database '" + typeof(T) + "' not found in RakshaRoot[" + _root.GetHashCode() + "], ensure database is registered to root for " + this);
            }
            return (table as T);
        }
        throw new NoTableException("Database '" + typeof(T) + "' not found as RakshaRoot is not set, ensure root is set and database is registered to root for " + this);
    }

    /// <summary>
    /// True only when the object is null but an id is present.
    /// </summary>
    protected bool _IsPropertyDirty(object obj, string id)
    {
        if (obj == null && !string.IsNullOrEmpty(id)) {
            return true;
        }
        return false;
    }

    protected bool _IsPropertyDirty(object obj, uint? id)
    {
        if (obj == null && id.HasValue) {
            return true;
        }
        return false;
    }

    protected bool _IsPropertyDirty(object obj, int? id)
    {
        if (obj == null && id.HasValue) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps positions: a null element yields an empty string, so the result has the same length as
    /// the input.
    /// </summary>
    protected string[] _GetListIds<T>(T[] objs, Func<T, string> getId)
    {
        if (objs == null) {
            return new string[0];
        }

        var ids = new string[objs.Length];
        for (int i = 0, n = objs.Length; i < n; i++) {
            var obj = objs [i];
            ids [i] = obj != null ? getId(objs [i]) : string.Empty;
        }
        return ids;
    }

    /// <summary>
    /// Unlike the string overload, null elements are dropped, so the result can be shorter than the
    /// input.
    /// </summary>
    protected TKey[] _GetListIds<TValue, TKey>(TValue[] objs, Func<TValue, TKey> getId)
        where TKey : struct
    {
        if (objs == null) {
            return new TKey[0];
        }
        return objs.Where(o => o != null).Select(getId).ToArray();
    }

    /// <summary>
    /// A null root is ignored and the current one is kept.
    /// </summary>
    public virtual
    RakshaItem SetRoot(RakshaRoot root)
    {
        if (root != null) {
            _root = root;
        }
        return this;
    }

    /// <summary>
    /// Round-trips through bytes and passes the current root, so the copy belongs to the same root.
    /// </summary>
    public override
    ProtoItem DeepCopy()
    {
        return ProtoItem.FromBytes(this.ToBytes(), this.GetType(), _root);
    }
}
} //namespace raksha
