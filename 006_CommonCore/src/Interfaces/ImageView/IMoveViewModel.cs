/*
 * Handles panning and zooming: StartMove takes a zoom mode and a button event, Move takes the
 * image position, and ZoomToPoint takes a wheel event.
 */
using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.ImageView
{
	public interface IMoveViewModel
	{
		void LoadControlSettings(IControlSettings controlSettings);
		void Move(Point currentImagePosition, System.Windows.Input.MouseEventArgs args);
		void ResetControlSettings();
		void StartMove(ZoomModeEnum zoomMode, System.Windows.Input.MouseButtonEventArgs args);
		void ZoomToPoint(System.Windows.Input.MouseWheelEventArgs args);
	}
}
