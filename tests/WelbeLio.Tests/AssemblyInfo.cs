using Xunit;

// The programs under test share one GridController library (one traffic grid per process) and the machine's ports.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
