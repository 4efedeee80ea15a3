using Xunit;

// The tests share process-wide settings (SOLVAVAN_API_URI, SOLVAVAN_SETTINGS_FILE, the IoC), so
// they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
