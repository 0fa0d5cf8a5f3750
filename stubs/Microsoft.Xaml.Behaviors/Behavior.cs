// Stand-in for Microsoft.Xaml.Behaviors, written for this project from what the parts call: a behavior
// hooks onto one host object. The behavior collection of the host hands it over: the behavior keeps it,
// then runs OnAttached; when let go, it runs OnDetaching while it still has the host, then forgets it. It
// is a freezable, so bindings set on it in XAML see the host's data context.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : Freezable
    {
        private readonly Type _hostType;

        private protected Behavior(Type hostType)
        {
            _hostType = hostType;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject host)
        {
            if (ReferenceEquals(host, AssociatedObject))
            {
                return;
            }

            if (AssociatedObject != null || !_hostType.IsInstanceOfType(host))
            {
                throw new InvalidOperationException($"{GetType().Name} cannot be attached to {host?.GetType().Name}.");
            }

            AssociatedObject = host;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }
}
