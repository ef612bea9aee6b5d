using Xunit;

// The program keeps its weather, template and settings state in static classes used from one
// thread, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
