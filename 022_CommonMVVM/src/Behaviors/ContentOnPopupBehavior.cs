/*
 * Configures the Popup found in an Expander's visual tree and collapses the Expander when that
 * popup closes. On Loaded, the first Popup found by a depth-first walk is stored and its Opened
 * and Closed events are hooked. The StaysOpen and VerticalOffset values are then copied to it.
 * After that, the change callbacks send new values of those properties straight to the stored
 * popup. When the popup opens, it is centred horizontally under the Expander.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;

namespace Common.MVVM.Behaviors
{
    public class ContentOnPopupBehavior : Behavior<Expander>
    {
        #region Private fields

        /// <summary>
        /// Stays null until Loaded finds a Popup. Until then, the property callbacks only store
        /// their values, and Loaded applies them.
        /// </summary>
        private Popup _contentContener;

        #endregion

        #region Dependency properties

        public static DependencyProperty StaysOpenProperty = DependencyProperty.Register("StaysOpen", typeof(bool), typeof(ContentOnPopupBehavior), new FrameworkPropertyMetadata(false, OnStaysOpenChanged));
        public static DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(ContentOnPopupBehavior), new FrameworkPropertyMetadata(0d, OnVerticalOffsetChanged));

        #endregion

        #region Public properties

        public bool StaysOpen
        {
            get { return (bool)GetValue(StaysOpenProperty); }
            set { SetValue(StaysOpenProperty, value); }
        }

        /// <summary>
        /// Sends StaysOpen to the popup as soon as it changes, if a popup has been found.
        /// </summary>
        private static void OnStaysOpenChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            if (!(dp is ContentOnPopupBehavior behavior))
            {
                return;
            }

            var newValue = (bool)args.NewValue;

            if (behavior._contentContener != null)
            {
                behavior._contentContener.StaysOpen = newValue;
            }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        private static void OnVerticalOffsetChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            if (!(dp is ContentOnPopupBehavior behavior))
            {
                return;
            }

            var newValue = (double)args.NewValue;

            if (behavior._contentContener != null)
            {
                behavior._contentContener.VerticalOffset = newValue;
            }
        }

        #endregion

        #region Overrides

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// FirstOrDefault stops the lazy walk at the first match, so only one Popup is ever
        /// configured, and it is the one nearest the top in walk order.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            _contentContener = FindVisualChildren<Popup>(sender as DependencyObject).FirstOrDefault();

            if (_contentContener != null)
            {
                _contentContener.Closed += OncCntentContenerClosed;
                _contentContener.Opened += OnContentContenerOpened;

                _contentContener.VerticalOffset = VerticalOffset;
                _contentContener.StaysOpen = StaysOpen;
            }
        }
        
        /// <summary>
        /// Centres the popup's content on the Expander. For example, an Expander 300 wide with
        /// content 200 wide gives a HorizontalOffset of 150 - 100 = 50.
        /// </summary>
        private void OnContentContenerOpened(object sender, System.EventArgs e)
        {
            _contentContener.HorizontalOffset = AssociatedObject.ActualWidth / 2 - _contentContener.Child.RenderSize.Width / 2;
        }

        /// <summary>
        /// Collapses the Expander only when the pointer is not over it. While the pointer is over
        /// the Expander, the expanded state is left unchanged.
        /// </summary>
        private void OncCntentContenerClosed(object sender, System.EventArgs e)
        {
            if (AssociatedObject.IsExpanded && !AssociatedObject.IsMouseOver)
            {
                AssociatedObject.IsExpanded = false;
            }
        }

        /// <summary>
        /// A recursive, lazy walk that yields each matching node before its descendants and then
        /// moves on to the next sibling. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj != null)
            {
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (var childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        #endregion
    }
}
