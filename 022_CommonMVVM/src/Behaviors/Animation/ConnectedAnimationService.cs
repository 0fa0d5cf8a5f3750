using System.Runtime.CompilerServices;
using System.Windows;

namespace Common.MVVM.Behaviors.Animation
{
    /// <summary>
    /// One per window: holds the animation prepared by the view being left until the view being
    /// entered takes it.
    /// </summary>
    public class ConnectedAnimationService
    {
        private static readonly ConditionalWeakTable<Window, ConnectedAnimationService> Services = new ConditionalWeakTable<Window, ConnectedAnimationService>();

        private readonly Window _window;
        private ConnectedAnimation _animation;

        private ConnectedAnimationService(Window window)
        {
            _window = window;
        }

        /// <summary>
        /// Returns null when the element is in no window.
        /// </summary>
        public static ConnectedAnimationService GetForCurrentView(DependencyObject element)
        {
            var window = Window.GetWindow(element);
            return window == null ? null : Services.GetValue(window, x => new ConnectedAnimationService(x));
        }

        /// <summary>
        /// Captures the source as it looks now; returns null when it has no size yet.
        /// </summary>
        public ConnectedAnimation CreateAnimation(FrameworkElement owner, FrameworkElement source)
        {
            _animation = ConnectedAnimation.Capture(_window, source);
            return _animation;
        }

        /// <summary>
        /// Takes the pending animation; the next call returns null.
        /// </summary>
        public ConnectedAnimation GetAnimation()
        {
            var animation = _animation;
            _animation = null;
            return animation;
        }
    }
}
