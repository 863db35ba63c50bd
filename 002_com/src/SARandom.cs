using System.Collections.Generic;

/// <summary>
/// Seeded random numbers (xorshift): the same seed gives the same sequence on every device.
/// </summary>
public class SARandom
{
    private uint state;

    public SARandom(int[] seed)
    {
        state = 2463534242;
        foreach (int value in seed)
        {
            state = (state ^ (uint)value) * 16777619;
        }
        if (state == 0)
        {
            state = 2463534242;
        }
    }

    private uint Next()
    {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;
        return state;
    }

    /// <summary>
    /// From 0 inclusive to 1 exclusive.
    /// </summary>
    public float Value()
    {
        return (Next() >> 8) / 16777216f;
    }

    /// <summary>
    /// From min to max, max excluded as in UnityEngine.Random.
    /// </summary>
    public float Range(float min, float max)
    {
        return min + (max - min) * Value();
    }

    public int Range(int min, int max)
    {
        return max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }

    /// <summary>
    /// True with the given probability, from 0 (never) to 1 (always).
    /// </summary>
    public bool Chance(float probability)
    {
        return Value() < probability;
    }

    public T PickOne<T>(IList<T> items)
    {
        return items.Count == 0 ? default(T) : items[Range(0, items.Count)];
    }
}
