/*
 * Dictionary that records a fingerprint of one array, its hash code in the high 32 bits plus its
 * length, so callers can check a later array against it.
 */
using System;
using System.Collections.Generic;

namespace raksha
{
public
class ArrayByIdCache : Dictionary<object, object>
{
    private
    long originalHash;

    public ArrayByIdCache(Array original, int capacity)
        : base(capacity)
    {
        originalHash = GetHashOf(original);
    }

    public bool IsValidFor(Array obj)
    {
        return this != null && originalHash == GetHashOf(obj);
    }

    private long GetHashOf(Array original)
    {
        return (((long) (original.GetHashCode()) << 32) + original.Length);
    }
}
} //namespace raksha
