/*
 * Describes what CustomMessageBox needs from a message box window: an owner and startup placement
 * it can set before showing, modal and modeless show methods that take a MessageBoxInfo, and an
 * event that carries the chosen MessageBoxResult when the window closes.
 */
using System;
using System.Windows;
using Common.Infrastructure.DataModels.Dialogs;

namespace Common.CustomMessageBox.Interfaces
{
    internal interface ICustomMessageBoxView
    {
        #region Properties

        /// <inheritdoc cref="Window.Owner"/>
        Window Owner { get; set; }

        /// <inheritdoc cref="Window.WindowStartupLocation"/>
        WindowStartupLocation WindowStartupLocation { get; set; }

        #endregion

        #region Events

        event EventHandler<MessageBoxResult> MessageBoxClosed;

        #endregion

        #region Methods

        /// <inheritdoc cref="Window.ShowDialog"/>
        void ShowDialog(MessageBoxInfo info);

        /// <inheritdoc cref="Window.Show"/>
        void Show(MessageBoxInfo info);

        #endregion
    }
}
