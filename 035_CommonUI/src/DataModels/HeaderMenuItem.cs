using Common.UI.DataModels.Abstract;

namespace Common.UI.DataModels;

/// <summary>
/// Data model for header menu item class
/// </summary>
public class HeaderMenuItem : CommonMenuItem
{
	/// <summary>
	/// Constructor that creates new instance of <see cref="HeaderMenuItem"/>
	/// </summary>
	public HeaderMenuItem()
	{
	}

	/// <summary>
	/// Constructor that creates new instace of <see cref="HeaderMenuItem"/> with given Name
	/// </summary>
	/// <param name="name">Item name</param>
	public HeaderMenuItem(string name) : base(name)
	{
	}
}
