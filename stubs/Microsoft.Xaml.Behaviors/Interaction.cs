// Stand-in for Microsoft.Xaml.Behaviors, written for this project: the attached behavior collection
// of an object, made on first use and attached to that object, and its event triggers.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(OnBehaviorsChanged));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
                ((System.Collections.Specialized.INotifyCollectionChanged)triggers).CollectionChanged += (_, args) =>
                {
                    // Only triggers that are added get attached. In this stub a trigger removed
                    // from the collection stays subscribed to its event, whereas the library's
                    // trigger collection detaches it.
                    foreach (TriggerBase trigger in args.NewItems ?? new TriggerBase[0])
                    {
                        trigger.Attach(obj);
                    }
                };
            }

            return triggers;
        }

        private static void OnBehaviorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var oldCollection = (BehaviorCollection)args.OldValue;
            var newCollection = (BehaviorCollection)args.NewValue;
            if (oldCollection == newCollection)
            {
                return;
            }

            if (oldCollection?.AssociatedObject != null)
            {
                oldCollection.Detach();
            }

            if (newCollection != null && obj != null)
            {
                newCollection.Attach(obj);
            }
        }
    }
}
