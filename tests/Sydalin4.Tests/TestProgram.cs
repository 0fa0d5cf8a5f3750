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
            var container = new UnityContainer();
            container.RegisterInstance(NewEventAggregator());
            IOContainer.Init(container);
            return container;
        }

        /// <summary>
        /// An event aggregator of its own, for subscribers that outlive their test.
        /// </summary>
        public static IEventAggregator NewEventAggregator()
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UiThreadContext());
            try
            {
                return new EventAggregator();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }

    /// <summary>
    /// A child of the shared container that the program's code (IOContainer) resolves from until it is
    /// disposed, so what a test registers in it is gone after the test.
    /// </summary>
    internal sealed class ContainerScope : IDisposable
    {
        public ContainerScope() => IOContainer.Init(Container);

        public IUnityContainer Container { get; } = TestProgram.Container.CreateChildContainer();

        public void Dispose()
        {
            IOContainer.Init(TestProgram.Container);
            Container.Dispose();
        }
    }
}
