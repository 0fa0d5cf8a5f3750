/*
 * Passes a ComboBox's drop-down open and close events to Prism DelegateCommands that can be set or
 * bound on the behavior. OnAttached hooks both events, and OnDetaching unhooks them before calling
 * the base method. Each handler calls Execute on its command if one is set, and does nothing
 * otherwise.
 */
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
    public class ComboBoxDropDownBehavior : Behavior<ComboBox>
    {
        #region Dependency properties

        /// <summary>
        /// The registered property fields are private, but the public wrappers below read and write
        /// them.
        /// </summary>
        private static readonly DependencyProperty DropDownOpenedCommandProperty = DependencyProperty.Register("DropDownOpenedCommand", typeof(DelegateCommand), typeof(ComboBoxDropDownBehavior));
        private static readonly DependencyProperty DropDownClosedCommandProperty = DependencyProperty.Register("DropDownClosedCommand", typeof(DelegateCommand), typeof(ComboBoxDropDownBehavior));

        #endregion

        #region Public properties

        public DelegateCommand DropDownOpenedCommand
        {
            get { return (DelegateCommand)GetValue(DropDownOpenedCommandProperty); }
            set { SetValue(DropDownOpenedCommandProperty, value); }
        }

        public DelegateCommand DropDownClosedCommand
        {
            get { return (DelegateCommand)GetValue(DropDownClosedCommandProperty); }
            set { SetValue(DropDownClosedCommandProperty, value); }
        }

        #endregion

        #region Overrides

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DropDownClosed += OnDropDownClosedHandler;
            AssociatedObject.DropDownOpened += OnDropDownOpenedHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DropDownClosed -= OnDropDownClosedHandler;
            AssociatedObject.DropDownOpened -= OnDropDownOpenedHandler;

            base.OnDetaching();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Calls the parameterless Execute directly. CanExecute is not checked here.
        /// </summary>
        private void OnDropDownOpenedHandler(object sender, EventArgs e)
        {
            DropDownOpenedCommand?.Execute();
        }

        /// <summary>
        /// Runs each time the list closes, whether or not an item was selected.
        /// </summary>
        private void OnDropDownClosedHandler(object sender, EventArgs e)
        {
            DropDownClosedCommand?.Execute();
        }

        #endregion
    }
}
