using Xunit;

// The tests share singletons (NLog's configuration, SiCContextManager.Instance, the counter
// registry, LocalizeDictionary.Instance), so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
