using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;
using Unity;

// The tests share the program's static container and event aggregator.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sydalin4.Tests
{
    /// <summary>
    /// The container as ApplicationBase sets it up, with the event aggregator made on a UI thread
    /// whose posts run at once.
    /// </summary>
    internal static class TestProgram
    {
        private class UiThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }

        public static IUnityContainer Container { get; } = Create();

        private static IUnityContainer Create()
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UiThreadContext());
            try
            {
                var container = new UnityContainer();
                container.RegisterInstance<IEventAggregator>(new EventAggregator());
                IOContainer.Init(container);
                return container;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
