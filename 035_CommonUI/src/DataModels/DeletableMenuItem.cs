using System;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;

namespace Common.UI.DataModels;

/// <summary>
/// <see cref="SelectableMenuItem"/> with additional mouse over action for preview image
/// </summary>
public class DeletableMenuItem : SelectableMenuItem
{
	/// <summary>
	/// Constructor that allows binding itemData and actions
	/// </summary>
	/// <param name="itemData">Item Data</param>
	/// <param name="name">Item Name</param>
	/// <param name="action">Action to be performed when clicked</param>
	/// <param name="onMouseEnterAction">Action to be performed when mouse enters the item</param>
	public DeletableMenuItem(object itemData, string name, Action<ICommonMenuItem> action, Action<ICommonMenuItem> onMouseEnterAction) : base(itemData, name, new DelegateCommand<ICommonMenuItem>(action), new DelegateCommand<ICommonMenuItem>(onMouseEnterAction))
	{
	}

	/// <summary>
	/// Constructor that allows binding itemData and action
	/// </summary>
	/// <param name="itemData">Item Data</param>
	/// <param name="name">Item Name</param>
	/// <param name="action">Action to be performed when clicked</param>
	public DeletableMenuItem(object itemData, string name, Action<ICommonMenuItem> action) : base(itemData, name, new DelegateCommand<ICommonMenuItem>(action))
	{
	}
}
