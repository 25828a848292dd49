using Xunit;

// The engine keeps its services in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
