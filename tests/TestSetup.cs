using Xunit;

// The USB layer is one process-wide board and the windows share one UI thread: run serially.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
