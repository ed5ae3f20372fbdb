using Tests;
using Xunit;

// The engine stand-in holds one scene per process: tests run one at a time, each with fresh statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: FreshStatics]
