/*
 * Defines the menu item type whose checked flag the selectable collections manage. Its
 * constructors cover combinations of caption, data, command, image and hover command, and forward
 * all work to CommonMenuItem. A generic variant adds a strongly typed ItemData and typed click and
 * hover commands, so handlers receive the item as SelectableMenuItem<T>. Both types print as their
 * Name.
 */
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Common.UI.DataModels
{
    /// <summary>
    /// Однотипный кастомный AbstractMenuItem, имеет primary-тип ItemType<T> для использования в коллеции меню с единым типом действия, добавляемой в 1 SelectableMenuGroup
    /// </summary>
    public class SelectableMenuItem<T> : SelectableMenuItem
    {
        /// <summary>
        /// Hides the base object ItemData: code holding a SelectableMenuItem reference reads the
        /// base value, and code holding SelectableMenuItem&lt;T&gt; reads this one. Both receive
        /// the same value at construction.
        /// </summary>
        public T ItemData { get; }
        /// <summary>
        /// The three commands are typed on SelectableMenuItem&lt;T&gt;, so their handlers expect
        /// the item itself as the command parameter.
        /// </summary>
        public SelectableMenuItem(T itemData, string name, Action<SelectableMenuItem<T>> action, Action<SelectableMenuItem<T>> onMouseEnter, Action<SelectableMenuItem<T>> onMouseLeave) : base(itemData, name, new DelegateCommand<SelectableMenuItem<T>>(action))
        {
            this.ItemData = itemData;
            // The base constructor chosen here sets no hover commands, so both are assigned in
            // this constructor.
            MouseEnterCommand = new DelegateCommand<SelectableMenuItem<T>>(onMouseEnter);
            MouseLeaveCommand = new DelegateCommand<SelectableMenuItem<T>>(onMouseLeave);
        }
    }
    public class SelectableMenuItem : CommonMenuItem
    {
        public SelectableMenuItem()
        {
        }

        public SelectableMenuItem(string name) : base(name)
        {
        }

        public SelectableMenuItem(object data, string name) : base(data, name)
        {
        }

        /// <summary>
        /// Passes null for both data and command, so the item shows only a caption and an image
        /// until a Command is assigned.
        /// </summary>
        public SelectableMenuItem(string name, FrameworkElement imageElement) : base(null, name, null, imageElement)
        {
        }

        /// <summary>
        /// No caption is passed, so Name stays null and ToString returns null.
        /// </summary>
        public SelectableMenuItem(object data, DelegateCommandBase command, FrameworkElement imageElement) : base(data, null , command, imageElement)
        {
        }

        public SelectableMenuItem(string name, DelegateCommandBase command) : base(name, command)
        {
        }

        /// <summary>
        /// The action is wrapped in a DelegateCommand&lt;ICommonMenuItem&gt;, as in the other
        /// Action overloads below.
        /// </summary>
        public SelectableMenuItem(string name, Action<ICommonMenuItem> action) : base(name, new DelegateCommand<ICommonMenuItem>(action))
        {
        }

        public SelectableMenuItem(string name, DelegateCommandBase command, string inputGestureText) : base(name, command, inputGestureText)
        {
        }

        public SelectableMenuItem(object itemData, string name, DelegateCommandBase command) : base(itemData, name, command)
        {
        }

        public SelectableMenuItem(object parentItemData, object itemData, string name, DelegateCommandBase command) : base(parentItemData, itemData, name, command)
        {
        }

        public SelectableMenuItem(object itemData, string name, Action<ICommonMenuItem> action) : base(itemData, name, new DelegateCommand<ICommonMenuItem>(action))
        {
        }

        public SelectableMenuItem(object itemData, string name, DelegateCommandBase command, BitmapImage image, double widthImage, double heightImage) : base(itemData, name, command, image, widthImage, heightImage)
        {
        }

        public SelectableMenuItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand) :
            base(itemData, name, command, onMouseEnterCommand)
        {
        }

        public SelectableMenuItem(object itemData, string name, Action<ICommonMenuItem> action, Action<ICommonMenuItem> onMouseEnterAction) :
            base(itemData, name, new DelegateCommand<ICommonMenuItem>(action), new DelegateCommand<ICommonMenuItem>(onMouseEnterAction))
        {
        }

        public SelectableMenuItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand, ICommand onMouseLeaveCommand) :
            base(itemData, name, command, onMouseEnterCommand, onMouseLeaveCommand)
        {
        }

        public SelectableMenuItem(object itemData, string name, DelegateCommandBase command, FrameworkElement imageElement) : base(itemData, name, command, imageElement)
        {
        }
        public SelectableMenuItem(object parentItemData, object itemData, string name, DelegateCommandBase command, FrameworkElement imageElement) :
            base(parentItemData, itemData, name, command, imageElement)
        {
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
