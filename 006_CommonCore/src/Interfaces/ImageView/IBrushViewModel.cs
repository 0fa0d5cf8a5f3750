/*
 * Brush view model: it loads or resets control settings and handles the mouse entering or leaving,
 * given the image position.
 */
using System.Windows;
using Common.Core.DTO;
using Prism.Commands;
using System.Windows.Input;

namespace Common.Core.Interfaces.ImageView
{
	public interface IBrushViewModel
	{
		void LoadControlSettings(IControlSettings controlSettings);
		void ResetControlSettings();
		void Enter(Point currentImagePosition, MouseEventArgs args);
		void Leave(Point currentImagePosition, MouseEventArgs args);
	}
}
