/*
 * A light spot with a color, a selection flag, a relative point position and an index that is set
 * only at initialization; IsHidden is read-only.
 */
using System.Windows;
using System.Windows.Media;

namespace Common.Infrastructure.Interfaces;

public interface IStudioLightSpot
{
	bool IsHidden { get; }
	Color Color { get; set; }
	int Index { get; init; }
	bool IsSelected { get; set; }
	Point RelativePosition { get; set; }
}
