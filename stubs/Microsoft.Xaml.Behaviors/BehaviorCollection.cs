// Stand-in for Microsoft.Xaml.Behaviors, written for this project: the behaviors of one object; a
// behavior added is attached to it, one removed is detached.
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> _attached = new List<Behavior>();

        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }

            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("A behavior collection can be attached to one object only.");
            }

            AssociatedObject = dependencyObject;
            foreach (var behavior in this)
            {
                behavior.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (var behavior in this)
            {
                behavior.Detach();
            }

            AssociatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var behavior in _attached.Except(this).ToList())
            {
                _attached.Remove(behavior);
                if (AssociatedObject != null)
                {
                    behavior.Detach();
                }
            }

            // Adding the same behavior twice attaches it only once and throws nothing; the
            // library's collection throws on a duplicate.
            foreach (var behavior in this.Except(_attached).ToList())
            {
                _attached.Add(behavior);
                if (AssociatedObject != null)
                {
                    behavior.Attach(AssociatedObject);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }
}
