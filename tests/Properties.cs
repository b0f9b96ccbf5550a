using Xunit;

// The tests open windows and change the process's working directory: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
