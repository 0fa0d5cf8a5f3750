// Stand-in for Prism (Prism.Events), written for this project: one subscriber of an event, its filter
// and the thread it is called on.
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Prism.Events
{
    internal sealed class EventSubscription
    {
        private readonly DelegateReference _action;
        private readonly DelegateReference _filter;

        public EventSubscription(Delegate action, Delegate filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            _action = new DelegateReference(action, keepSubscriberReferenceAlive);
            _filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            ThreadOption = threadOption;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public ThreadOption ThreadOption { get; }

        public bool Matches(Delegate action)
        {
            return _action.DelegateEquals(action);
        }

        /// <summary>
        /// The call to make for a publish, null when the subscriber is gone, or a no-op when the filter
        /// turns the payload down.
        /// </summary>
        public Action<object[]> GetExecutionStrategy()
        {
            var action = _action.Target;
            if (action == null)
            {
                return null;
            }

            Delegate filter = null;
            if (_filter != null)
            {
                filter = _filter.Target;
                if (filter == null)
                {
                    return null;
                }
            }

            return arguments =>
            {
                if (filter == null || (bool)Invoke(filter, arguments))
                {
                    Invoke(action, arguments);
                }
            };
        }

        private static object Invoke(Delegate target, object[] arguments)
        {
            try
            {
                return target.DynamicInvoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
