using System.Collections.Generic;
using Common.UI.Interfaces.MenuItems;

namespace Common.UI.Extensions;

/// <summary>
/// <see cref="ICommonMenuItem"/> extensions
/// </summary>
public static class MenuItemsExtensions
{
	/// <summary>
	/// Raises can execute for <see cref="ICommonMenuItem"/> <see cref="IEnumerable{T}"/>
	/// </summary>
	/// <param name="menuItems"><see cref="IEnumerable{T}"/> of <see cref="ICommonMenuItem"/> that need to be checked</param>
	public static void RaiseCanExecuteChanged(this IEnumerable<ICommonMenuItem> menuItems)
	{
		// Null items are skipped; a null collection throws when enumerated.
		foreach (var item in menuItems)
			item?.RaiseCanExecuteChanged();
	}
}
