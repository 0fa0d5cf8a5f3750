using System.Windows.Media;

namespace Common.UI.Events;

/// <summary>
/// <see cref="System.EventArgs"/> implementation for monitor color profile changes
/// </summary>
public class MonitorColorProfileChangedEventArgs
{
	/// <summary>
	/// Gets current monitor color profile path
	/// </summary>
	public string ColorProfilePath
	{
		get;
	}

	/// <summary>
	/// Gets curent monitor color profile context
	/// </summary>
	public ColorContext ColorContext
	{
		get;
	}

	/// <summary>
	/// Creates new instance of <see cref="MonitorColorProfileChangedEventArgs"/>
	/// </summary>
	/// <param name="colorProfilePath">Current monitor color profile path</param>
	/// <param name="colorContext">Current monitor color profile context</param>
	public MonitorColorProfileChangedEventArgs(string colorProfilePath, ColorContext colorContext)
	{
		ColorProfilePath = colorProfilePath;
		ColorContext = colorContext;
	}
}
