/*
 * String message names for performance tests and load-time samples.
 */
namespace com.torvinex.profiler
{
    public static class ProfilerMessageType
    {
        /// <summary>
        /// Const strings are copied into the code that uses them, so that code must be rebuilt
        /// after a value changes.
        /// </summary>
        public const string PERFORMANCE_TEST_STARTED = "PerformanceTestStarted";
        public const string PERFORMANCE_TEST_ENDED = "PerformanceTestEnded";
        public const string LOAD_TIME_SAMPLE = "LoadTimeSample";
    }
}
