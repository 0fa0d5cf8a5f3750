/*
 * Describes one menu entry: its name, an icon as a bitmap or a control with a size, shortcut text,
 * checked state and attached data. It also holds commands for invoking, deleting and hovering, and
 * child items.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Prism.Commands;

namespace Common.Infrastructure.MenuItems
{
    public interface ICommonMenuItem
    {
        bool CanDelete { get; set; }
        /// <summary>
        /// Children share this interface type, so items nest into a tree of any depth.
        /// </summary>
        List<ICommonMenuItem> Children { get; set; }
        DelegateCommandBase Command { get; set; }
        ICommand DeleteCommand { get; set; }
        bool HasInputGestureText { get; }
        bool HasSubItems { get; }
        double ImageHeight { get; set; }
        BitmapImage Image { get; set; }
        FrameworkElement ImageControl { get; }
        string InputGestureText { get; set; }
        bool IsChecked { get; set; }
        object ItemData { get; set; }
        bool UpdateIsChecked(object data);
        void Uncheck();
        void RaiseCanExecuteChanged();
        ICommand MouseEnterCommand { get; set; }
        ICommand MouseLeaveCommand { get; set; }
        string Name { get; set; }
        double ImageWidth { get; set;}
    }
}
