using System;
using System.Windows;

namespace Common.Infrastructure.DataModels.Dialogs
{
    /// <summary>
    /// What a custom message box shows: text, caption, buttons, optional button labels and the
    /// actions run on OK and Cancel. An empty label keeps the box's default one.
    /// </summary>
    public class MessageBoxInfo
    {
        public MessageBoxInfo(string text, string caption, MessageBoxButton buttons = MessageBoxButton.OK, int _priority = 0)
        {
            Text = text;
            Caption = caption;
            Buttons = buttons;
            Priority = _priority;
        }

        public string Text { get; }

        public string Caption { get; }

        public MessageBoxButton Buttons { get; set; }

        public int Priority { get; }

        public int MaxWidth { get; set; } = int.MaxValue;

        public Action OkCommand { get; set; }

        public Action CancelCommand { get; set; }

        public string OkButtonText { get; set; }

        public string YesButtonText { get; set; }

        public string NoButtonText { get; set; }

        public string CancelButtonText { get; set; }
    }
}
