/*
 * Tracks a memory reading in megabytes along with its peak since the last Reset, with one subclass
 * per Profiler source. Capture must be called regularly, because Max only reflects values seen by
 * Capture.
 */
using UnityEngine;

public abstract class MemoryRecorder
{
    public float Max;
    public float Current;

    public abstract string ShortKey { get; }

    protected abstract float GetValue();

    public void Reset()
    {
        Max = 0;
    }

    public void Capture()
    {
        Current = GetValue();
        if (Current > Max)
        {
            Max = Current;
        }
    }
}

/// <summary>
/// Each subclass divides a Profiler byte count by 1024 × 1024 to get megabytes.
/// </summary>
public class HeapUsedRecorder : MemoryRecorder
{
    protected override float GetValue()
    {
        return Profiler.usedHeapSize / (1024.0f * 1024.0f);
    }


    public override string ShortKey
    {
        get { return "HU"; }
    }
}

public class TotalReservedRecorder : MemoryRecorder
{
    protected override float GetValue()
    {
        return Profiler.GetTotalReservedMemory() / (1024.0f * 1024.0f);
    }

    public override string ShortKey
    {
        get { return "TR"; }
    }
}

public class MonoHeapUsedRecorder : MemoryRecorder
{
    protected override float GetValue()
    {
        return Profiler.GetMonoUsedSize() / (1024.0f * 1024.0f);
    }

    public override string ShortKey
    {
        get { return "MU"; }
    }
}
