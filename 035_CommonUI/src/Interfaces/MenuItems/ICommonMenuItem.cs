using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Prism.Commands;

namespace Common.UI.Interfaces.MenuItems
{
    /// <summary>
    /// Common menu item model. Has all fields to build visual representation for context menu and overlay.
    /// </summary>
    public interface ICommonMenuItem : IDisposable
    {
        /// <summary>
        /// Gets or sets a value indicating whether this flag is true, then we should display delete button and immediately delete item without waiting for apply button.
        /// </summary>
        bool CanDelete { get; set; }

        /// <summary>
        /// Gets or sets a collection of child items to build submenus
        /// </summary>
        ObservableCollection<ICommonMenuItem> Children { get; set; }

        /// <summary>
        /// Gets or sets command to execute on clicking on this context menu item. Simply subscribe to this command and save item data to model. Then this item will be discarded.
        /// </summary>
        DelegateCommandBase Command { get; set; }

        /// <summary>
        /// Gets or sets command to execute on deleting item. If equals null, we should use regular saving with Command
        /// </summary>
        ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Gets a value indicating whether this item has hotkey and have to reserve column
        /// </summary>
        bool HasInputGestureText { get; }

        /// <summary>
        /// Gets a value indicating whether this flag is true, then this item has sub items and should display it's children as submenu
        /// </summary>
        bool HasSubItems { get; }

        /// <summary>
        /// Gets or sets an item picture height. Useful if picture is tall like database, so we have to make row higher
        /// </summary>
        double ImageHeight { get; set; }

        /// <summary>
        /// Gets or sets an item icon. Good for visual representation of a result of applying this item.
        /// </summary>
        BitmapImage Image { get; set; }

        /// <summary>
        /// Gets an item icon control
        /// </summary>
        FrameworkElement ImageControl { get; }

        /// <summary>
        /// Gets or sets an input gesture text. Takes second grid column in a row.
        /// </summary>
        string InputGestureText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this item has been already selected
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets a flag if we has to display lock 
        /// </summary>
        bool IsShowLock { get; set; }

        /// <summary>
        /// Gets or sets an item data itself. example: in case of boolean selection it would be just a boolean parameter. In case of filters it would a number of filter.
        /// This is an optional parameter to detect if this item is checked or not. Mostly needed for tests. If skipped, we would not be able to know if it's checked or not.
        /// </summary>
        object ItemData { get; set; }

        /// <summary>
        /// Gets or sets an parent item data itself. example: in case of boolean selection it would be just a boolean parameter. In case of filters it would a number of filter.
        /// </summary>
        object ParentItemData { get; set; }

        /// <summary>
        /// Update is checked by data, like if we are passing 30 to update filter to thirty field, then it should auto check this item
        /// </summary>
        /// <returns>Returns true if this item has changed is checked property</returns>
        bool UpdateIsChecked(object data);

        /// <summary>
        /// Uncheck is same as "All" in filter. Could be lock or all, but we have to uncheck everything in that case
        /// </summary>
        void Uncheck();

        /// <summary>
        /// Used to raise can execute changed for commands
        /// </summary>
        void RaiseCanExecuteChanged();

        /// <summary>
        /// Command to execute on mouse entering to menu item
        /// </summary>
        ICommand MouseEnterCommand { get; set; }

        /// <summary>
        /// Command to execute on mouse leaving menu item
        /// </summary>
        ICommand MouseLeaveCommand { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets an tooltip picture width. Useful if picture is wide than 50, so we have to increase tooltip width, otherwise it will be squeezed.
        /// After increasing width it will make ImageHeight more bearable because of better image proportion.
        /// </summary>
        double ImageWidth { get; set; }

        
    }
}
