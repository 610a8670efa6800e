using Xunit;

// Tests share the console and FirmwareTable.Root, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
