using Xunit;

// The engine stand-in holds one scene per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
