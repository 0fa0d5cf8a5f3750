/*
 * Menu item that runs a command but is not a SelectableMenuItem, so the selectable collections
 * never change its checked flag. It prints as its Name.
 */
using Common.UI.DataModels.Abstract;
using Prism.Commands;
using System;

namespace Common.UI.DataModels
{
    public class NotSelectableMenuItem : CommonMenuItem
    {
        public NotSelectableMenuItem()
        {
        }

        /// <summary>
        /// The Action is wrapped in a parameterless DelegateCommand.
        /// </summary>
        public NotSelectableMenuItem(string name, Action action) : base(name, new DelegateCommand(action))
        {
        }

        public NotSelectableMenuItem(object itemData, string name, DelegateCommandBase command) : base(itemData, name, command)
        {
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
