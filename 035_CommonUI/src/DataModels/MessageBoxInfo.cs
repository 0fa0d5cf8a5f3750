/*
 * Carries the text, caption, button set, callbacks and optional button labels that describe one
 * message box.
 */
using System;
using System.Windows;

namespace Common.UI.DataModels
{
    public class MessageBoxInfo
    {
        public string Text
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }


        public MessageBoxButton Buttons
        {
            get;
            set;
        }


        /// <summary>
        /// Stays null, as CancelCommand does, when the constructor is called without it.
        /// </summary>
        public Action OkCommand
        {
            get;
            set;
        }


        public Action CancelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The four button-label properties are not set by the constructor and stay null unless
        /// they are assigned afterwards.
        /// </summary>
        public string OkButtonText
        {
            get;
            set;
        }

        public string YesButtonText
        {
            get;
            set;
        }

        public string NoButtonText
        {
            get;
            set;
        }

        public string CancelButtonText
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to Int32.MaxValue when the constructor gets no width.
        /// </summary>
        public int MaxWidth
        {
            get; set;
        }

        public MessageBoxInfo(string text, string caption, MessageBoxButton buttons = MessageBoxButton.OK,
            Action okCommand = null, Action cancelCommand = null, int maxWidth = Int32.MaxValue)
        {
            Text = text;
            Caption = caption;
            Buttons = buttons;
            OkCommand = okCommand;
            CancelCommand = cancelCommand;
            MaxWidth = maxWidth;
        }
    }
}
