using Xunit;

// The tests share the program's static state (settings, MixerControl statics), so they run one
// at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
