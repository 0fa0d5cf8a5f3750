// Stand-in for Prism (Prism.Events), written for this project: holds a delegate strongly, or only
// weakly through its target so that a subscriber can be collected.
using System.Reflection;

namespace Prism.Events
{
    internal sealed class DelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
            {
                throw new ArgumentNullException(nameof(@delegate));
            }

            if (keepReferenceAlive || @delegate.Target == null)
            {
                _delegate = @delegate;
            }
            else
            {
                _target = new WeakReference(@delegate.Target);
                _method = @delegate.GetMethodInfo();
                _delegateType = @delegate.GetType();
            }
        }

        /// <summary>
        /// The delegate, or null once a weakly held target has been collected.
        /// </summary>
        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                {
                    return _delegate;
                }

                var target = _target.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }
        }

        public bool DelegateEquals(Delegate other)
        {
            if (_delegate != null)
            {
                return _delegate.Equals(other);
            }

            return other != null && _target.Target != null && ReferenceEquals(_target.Target, other.Target)
                && _method.Equals(other.GetMethodInfo());
        }
    }
}
