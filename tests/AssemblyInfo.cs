using Xunit;

// The engine stand-in, Logger and the config roots are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
