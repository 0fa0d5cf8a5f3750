using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Searches the visual tree for children and parents.
    /// </summary>
    public static class UIHelper
    {
        private const int FindChildRetryDelay = 100;

        /// <summary>
        /// Returns the first descendant of the given type, depth first, or null.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T result)
                {
                    return result;
                }

                result = FindChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first descendant with the given name, or null.
        /// </summary>
        public static FrameworkElement FindChild(DependencyObject parent, string childName)
        {
            return FindChildWhere<FrameworkElement>(parent, element => element.Name == childName);
        }

        /// <summary>
        /// Returns the first descendant of type T whose data context is a TDataContext and that
        /// matches the predicate, or null.
        /// </summary>
        public static T FindChild<T, TDataContext>(this DependencyObject parent, Func<TDataContext, T, bool> predicate)
            where T : FrameworkElement
        {
            return FindChildWhere<T>(parent, element => element.DataContext is TDataContext dataContext && predicate(dataContext, element));
        }

        private static T FindChildWhere<T>(DependencyObject parent, Func<T, bool> match) where T : FrameworkElement
        {
            if (parent == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T element && match(element))
                {
                    return element;
                }

                var result = FindChildWhere(child, match);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the main window until a matching descendant appears.
        /// </summary>
        public static async Task<T> FindChildAsync<T, TDataContext>(Func<TDataContext, T, bool> predicate)
            where T : FrameworkElement
        {
            while (true)
            {
                var result = FindChild(Application.Current.MainWindow, predicate);
                if (result != null)
                {
                    return result;
                }

                await Task.Delay(FindChildRetryDelay).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns the nearest ancestor of the given type, or null.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = GetParent(child);
            while (parent != null && parent is not T)
            {
                parent = GetParent(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// Returns the nearest ancestor with the given name, or null.
        /// </summary>
        public static FrameworkElement FindParent(DependencyObject child, string parentName)
        {
            var parent = GetParent(child);
            while (parent != null && !(parent is FrameworkElement element && element.Name == parentName))
            {
                parent = GetParent(parent);
            }

            return parent as FrameworkElement;
        }

        public static bool IsParent(DependencyObject child, DependencyObject parent)
        {
            var current = GetParent(child);
            while (current != null)
            {
                if (current == parent)
                {
                    return true;
                }

                current = GetParent(current);
            }

            return false;
        }

        /// <summary>
        /// Moves keyboard focus to the nearest focusable ancestor, starting with the element itself.
        /// </summary>
        public static void SetFocusOnParent(FrameworkElement element)
        {
            DependencyObject current = element;
            while (current != null)
            {
                if (current is UIElement uiElement && uiElement.Focusable && uiElement.Focus())
                {
                    return;
                }

                current = GetParent(current);
            }
        }

        /// <summary>
        /// Returns the first descendant whose automation id matches, or null.
        /// </summary>
        public static FrameworkElement FindElementByAutomationId(DependencyObject parent, string automationId)
        {
            return FindChildWhere<FrameworkElement>(parent, element => AutomationProperties.GetAutomationId(element) == automationId);
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);
            }

            return LogicalTreeHelper.GetParent(child);
        }
    }
}
