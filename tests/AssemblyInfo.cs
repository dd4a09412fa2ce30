// The web tests share one client (BaseClient.Instance) and one session, so they run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
