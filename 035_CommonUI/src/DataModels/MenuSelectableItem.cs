/*
 * Menu item model for entries the user can pick. Every constructor forwards to CommonMenuItem, and
 * overloads that take Action<ICommonMenuItem> wrap it in a DelegateCommand<ICommonMenuItem>, so
 * the action receives its parameter as an ICommonMenuItem. The only behaviour added here is
 * ToString.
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
    public class MenuSelectableItem : CommonMenuItem
    {
        public MenuSelectableItem()
        {

        }

        public MenuSelectableItem(string name) : base(name)
        {
        }

        /// <summary>
        /// Image-only entry: item data and command are passed as null.
        /// </summary>
        public MenuSelectableItem(string name, FrameworkElement imageElement) : base(null, name, null, imageElement)
        {
        }

        /// <summary>
        /// Entry built from data, command and image, with the name passed as null.
        /// </summary>
        public MenuSelectableItem(object data, DelegateCommandBase command, FrameworkElement imageElement) : base(data, null, command, imageElement)
        {
        }

        public MenuSelectableItem(string name, DelegateCommandBase command) : base(name, command)
        {
        }

        /// <summary>
        /// The action is wrapped in a new DelegateCommand&lt;ICommonMenuItem&gt; on each
        /// construction.
        /// </summary>
        public MenuSelectableItem(string name, Action<ICommonMenuItem> action) : base(name, new DelegateCommand<ICommonMenuItem>(action))
        {
        }

        public MenuSelectableItem(string name, DelegateCommandBase command, string inputGestureText) : base(name, command, inputGestureText)
        {
        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command) : base(itemData, name, command)
        {
        }

        public MenuSelectableItem(object itemData, string name, Action<ICommonMenuItem> action) : base(itemData, name, new DelegateCommand<ICommonMenuItem>(action))
        {
        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, BitmapImage image, double widthImage, double heightImage) :
            base(itemData, name, command, image, widthImage, heightImage)
        {

        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand) :
            base(itemData, name, command, onMouseEnterCommand)
        {

        }

        /// <summary>
        /// Both the click action and the mouse-enter action are wrapped as
        /// DelegateCommand&lt;ICommonMenuItem&gt;.
        /// </summary>
        public MenuSelectableItem(object itemData, string name, Action<ICommonMenuItem> action, Action<ICommonMenuItem> onMouseEnterAction) :
            base(itemData, name, new DelegateCommand<ICommonMenuItem>(action), new DelegateCommand<ICommonMenuItem>(onMouseEnterAction))
        {

        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand, ICommand onMouseLeaveCommand) :
            base(itemData, name, command, onMouseEnterCommand, onMouseLeaveCommand)
        {

        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, FrameworkElement imageElement) :
            base(itemData, name, command, imageElement)
        {

        }

        /// <summary>
        /// Returns Name, so a control that shows the item without a template displays its name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
