using Xunit;

// Console, the log switch and the current culture are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
