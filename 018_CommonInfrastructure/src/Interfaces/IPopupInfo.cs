/*
 * Settable placement data for a popup: size, offsets, corner offset and side, a blur start point
 * and a target element name.
 */
using System.Windows;

namespace Common.Infrastructure.Interfaces
{
	public interface IPopupInfo
	{
		double CornerHorizontalOffset { get; set; }
		double Height                 { get; set; }
		double HorizontalOffset       { get; set; }
		bool       IsCornerAtTop      { get; set; }
		Point      StartBlurPoint     { get; set; }
		string     UIElementName      { get; set; }
		double VerticalOffset { get; set; }
		double Width          { get; set; }
	}
}
