/*
 * Zoom view model for the image control. It holds available and actual sizes, scale, zoom mode,
 * background and cursors. Prism DelegateCommands bind mouse, touch manipulation, DPI and parent
 * grid size events. It also holds a picker view model and declares a PartImageSizeChanged event.
 * Control settings can be loaded and reset.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using Prism.Commands;

namespace Common.Core.Interfaces.ImageView
{
	public interface IZoomImageViewModel
	{
		double AvailableHeight { get; set; }
		double AvailableWidth { get; set; }
		SolidColorBrush BackgroundColor { get; set; }
		bool IsZoomImagesVisible { get; set; }
		DelegateCommand<System.Windows.Input.MouseEventArgs> MouseEnterCommand { get; }
		DelegateCommand<System.Windows.Input.MouseEventArgs> MouseLeaveCommand { get; }
		DelegateCommand<System.Windows.Input.MouseButtonEventArgs> MouseLeftButtonDownCommand { get; }
		DelegateCommand<System.Windows.Input.MouseButtonEventArgs> MouseLeftButtonUpCommand { get; }
		DelegateCommand<System.Windows.Input.MouseEventArgs> MouseMoveCommand { get; }
		DelegateCommand<System.Windows.Input.MouseWheelEventArgs> MouseWheelCommand { get; }
        double PartImageActualHeight { get; set; }
		double PartImageActualWidth { get; set; }
        double Scale { get; set; }
        Cursor ZoomCursor { get; }
		ZoomModeEnum ZoomMode { get; set; }
		/// <summary>
		/// Subscribers receive the part image size as a WPF Size.
		/// </summary>
		event System.Action<System.Windows.Size> PartImageSizeChanged;
		void LoadControlSettings(IControlSettings controlSettings);
		void ResetControlSettings();
		void SetCurrentValues();
		Size ControlSize { get; set; }
		DelegateCommand<DpiChangedEventArgs> DpiChangedCommand { get; }
		Size ImageMarginSize { get; set; }
		/// <summary>
		/// The manipulation commands cover the started, delta, inertia starting and completed touch
		/// events of the WPF manipulation sequence.
		/// </summary>
		DelegateCommand<ManipulationDeltaEventArgs> ManipulationDeltaCommand { get; }
		DelegateCommand<ManipulationInertiaStartingEventArgs> ManipulationInertiaStartingCommand { get; }
		DelegateCommand<ManipulationStartedEventArgs> ManipulationStartedCommand { get; }
		DelegateCommand<ManipulationCompletedEventArgs> ManipulationCompletedCommand { get; }
		DelegateCommand ParentGridSizeChangedCommand { get; }
		Cursor PickerCursor { get; }
		IPickerViewModel PickerViewModel { get; set; }
	}
}
