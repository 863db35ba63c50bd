// Stand-in for Unity's SystemInfo and Profiler: the device is this machine, a desktop; memory
// figures come from the .NET runtime.
using System;

namespace UnityEngine
{
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Desktop;
        public static string deviceName = Environment.MachineName;
        public static string deviceModel = "Desktop";
        public static string operatingSystem = Environment.OSVersion.ToString();
        public static string graphicsDeviceName = "None";
        /// <summary>In megabytes.</summary>
        public static int systemMemorySize = (int) (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        /// <summary>In megabytes.</summary>
        public static int graphicsMemorySize;
        public static bool supports3DTextures;
    }

    public static class Profiler
    {
        public static bool enabled;

        /// <summary>
        /// Unity counts the bytes its engine has allocated; this stub gives the .NET managed heap's
        /// total instead, capped at uint.MaxValue.
        /// </summary>
        public static uint usedHeapSize { get { return Bytes(GC.GetTotalMemory(false)); } }

        public static uint GetMonoUsedSize() { return Bytes(GC.GetTotalMemory(false)); }

        public static uint GetMonoHeapSize() { return Bytes(GC.GetGCMemoryInfo().HeapSizeBytes); }

        public static uint GetTotalReservedMemory() { return Bytes(Environment.WorkingSet); }

        private static uint Bytes(long bytes) { return (uint) Math.Min(bytes, uint.MaxValue); }
    }
}
