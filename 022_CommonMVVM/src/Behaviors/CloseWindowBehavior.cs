/*
 * Closes the associated Window when the bindable CloseTrigger property becomes true.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
    public class CloseWindowBehavior : Behavior<Window>
    {
        #region Public properties

        public bool CloseTrigger
        {
            get { return (bool)GetValue(CloseTriggerProperty); }
            set { SetValue(CloseTriggerProperty, value); }
        }

        #endregion

        #region Dependency properties

        public static readonly DependencyProperty CloseTriggerProperty = DependencyProperty.Register("CloseTrigger", typeof(bool), typeof(CloseWindowBehavior), new PropertyMetadata(false, OnCloseTriggerChanged));

        #endregion

        #region Event handlers

        /// <summary>
        /// Runs only when the value actually changes. Setting true while the value is already true
        /// does nothing, and setting it back to false leaves the window open.
        /// </summary>
        private static void OnCloseTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var closeWindowTrigger = d as CloseWindowBehavior;
            closeWindowTrigger?.OnCloseTriggerChanged();
        }

        private void OnCloseTriggerChanged()
        {
            if (CloseTrigger)
            {
                AssociatedObject.Close();
            }
        }

        #endregion
    }
}
