using Xunit;

// Form1 and the Tool members work in the current directory (data/, report/), which is one per
// process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
