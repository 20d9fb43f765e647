// The phone stand-in (its data folder, main loop and installed app) is process-wide, so test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
