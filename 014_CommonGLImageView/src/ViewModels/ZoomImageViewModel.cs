/*
 * Routes mouse, wheel and touch input over the image view either to a brush view model or to a
 * move view model. Input goes to the brush view model when the loaded control settings carry a
 * StartDraw callback. The class also mirrors the render manager's scale and zoom mode and the
 * part-image model's size and visibility into bindable properties. LoadControlSettings wires those
 * callbacks and loads the helpers; ResetControlSettings removes them. The two calls belong in
 * pairs, because the render manager handlers are added with += on every load. The view reports its
 * size through AvailableWidth, AvailableHeight and the size command, which passes it on to the
 * image state and the part-image model.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Cursors.Helpers;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;

namespace Common.GLImageView.ViewModels
{
	/// <summary>
	/// Zoom and pan of the image view: forwards mouse, wheel and touch input to the move view model,
	/// or to the brush view model while a drawing tool's settings are loaded, and mirrors the render
	/// manager's scale, zoom mode and part image size.
	/// </summary>
	public class ZoomImageViewModel : ObservableItem, IZoomImageViewModel
	{
		/// <summary>
		/// This is the source of the image state and of the scale and zoom-mode events, and it is
		/// shared with all three helpers built in the constructor.
		/// </summary>
		private readonly IRenderManager _renderManager;
		/// <summary>
		/// The part-image model is created first because the move view model takes it. Both
		/// therefore work on the same part-image state.
		/// </summary>
		private readonly PartImageModel _partImageModel;
		private readonly MoveViewModel _moveViewModel;
		private readonly BrushViewModel _brushViewModel;

		/// <summary>
		/// Stays null until LoadControlSettings runs and again after ResetControlSettings. While it
		/// is null, IsDrawing is false and mouse-down does nothing.
		/// </summary>
		private IControlSettings _controlSettings;

		public ZoomImageViewModel(IRenderManager renderManager, IEventAggregator eventAggregator)
		{
			_renderManager = renderManager;
			_partImageModel = new PartImageModel(renderManager);
			_moveViewModel = new MoveViewModel(renderManager, _partImageModel);
			_brushViewModel = new BrushViewModel(renderManager);
		}

		/// <summary>
		/// A tool that draws on the image (brush, gradients, clone, erase) loads settings with
		/// drawing callbacks; the hand loads none.
		/// </summary>
		bool IsDrawing => _controlSettings?.StartDraw != null;

		/// <summary>
		/// Raised after PartImageActualWidth and PartImageActualHeight have taken the new size.
		/// </summary>
		public event Action<Size> PartImageSizeChanged;

		/// <summary>
		/// Setting this alone changes nothing else. ControlSize is rebuilt from it only when
		/// ParentGridSizeChangedCommand runs.
		/// </summary>
		double _availableHeight;
		public double AvailableHeight
		{
			get { return _availableHeight; }
			set => SetProperty(ref _availableHeight, value);
		}

		double _availableWidth;
		public double AvailableWidth
		{
			get { return _availableWidth; }
			set => SetProperty(ref _availableWidth, value);
		}

		SolidColorBrush _backgroundColor;
		public SolidColorBrush BackgroundColor
		{
			get { return _backgroundColor; }
			set => SetProperty(ref _backgroundColor, value);
		}

		bool _isZoomImagesVisible;
		public bool IsZoomImagesVisible
		{
			get { return _isZoomImagesVisible; }
			set => SetProperty(ref _isZoomImagesVisible, value);
		}

		double _partImageActualHeight;
		public double PartImageActualHeight
		{
			get { return _partImageActualHeight; }
			set => SetProperty(ref _partImageActualHeight, value);
		}

		double _partImageActualWidth;
		public double PartImageActualWidth
		{
			get { return _partImageActualWidth; }
			set => SetProperty(ref _partImageActualWidth, value);
		}

		/// <summary>
		/// Updated by the render manager's ScaleChanged event and by SetCurrentValues.
		/// </summary>
		double _scale;
		public double Scale
		{
			get { return _scale; }
			set => SetProperty(ref _scale, value);
		}

		/// <summary>
		/// Passed to the brush and move view models when a drag starts or stops.
		/// </summary>
		ZoomModeEnum _zoomMode;
		public ZoomModeEnum ZoomMode
		{
			get { return _zoomMode; }
			set => SetProperty(ref _zoomMode, value);
		}

		/// <summary>
		/// Set only in OnParentGridSizeChanged.
		/// </summary>
		Size _controlSize;
		public Size ControlSize
		{
			get { return _controlSize; }
			set => SetProperty(ref _controlSize, value);
		}

		Size _imageMarginSize;
		public Size ImageMarginSize
		{
			get { return _imageMarginSize; }
			set => SetProperty(ref _imageMarginSize, value);
		}

		/// <summary>
		/// Optional. The mouse enter and leave handlers update it only when it is set.
		/// </summary>
		IPickerViewModel _pickerViewModel;
		public IPickerViewModel PickerViewModel
		{
			get { return _pickerViewModel; }
			set => SetProperty(ref _pickerViewModel, value);
		}

		public Cursor ZoomCursor => CursorHelper.Instance.Zoom;

		public Cursor PickerCursor => System.Windows.Input.Cursors.Cross;

		#region Commands

		/// <summary>
		/// Each command is created on first access and then reused, so bindings always see the same
		/// instance.
		/// </summary>
		DelegateCommand<MouseEventArgs> _mouseEnterCommand;
		public DelegateCommand<MouseEventArgs> MouseEnterCommand =>
			_mouseEnterCommand ?? (_mouseEnterCommand = new DelegateCommand<MouseEventArgs>(OnMouseEnter));

		DelegateCommand<MouseEventArgs> _mouseLeaveCommand;
		public DelegateCommand<MouseEventArgs> MouseLeaveCommand =>
			_mouseLeaveCommand ?? (_mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(OnMouseLeave));

		DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;
		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand =>
			_mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(OnMouseLeftButtonDown));

		DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;
		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand =>
			_mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(OnMouseLeftButtonUp));

		DelegateCommand<MouseEventArgs> _mouseMoveCommand;
		public DelegateCommand<MouseEventArgs> MouseMoveCommand =>
			_mouseMoveCommand ?? (_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(OnMouseMove));

		DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;
		public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand =>
			_mouseWheelCommand ?? (_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(OnMouseWheel));

		DelegateCommand<DpiChangedEventArgs> _dpiChangedCommand;
		public DelegateCommand<DpiChangedEventArgs> DpiChangedCommand =>
			_dpiChangedCommand ?? (_dpiChangedCommand = new DelegateCommand<DpiChangedEventArgs>(OnDpiChanged));

		DelegateCommand<ManipulationDeltaEventArgs> _manipulationDeltaCommand;
		public DelegateCommand<ManipulationDeltaEventArgs> ManipulationDeltaCommand =>
			_manipulationDeltaCommand ?? (_manipulationDeltaCommand = new DelegateCommand<ManipulationDeltaEventArgs>(OnManipulationDelta));

		DelegateCommand<ManipulationInertiaStartingEventArgs> _manipulationInertiaStartingCommand;
		public DelegateCommand<ManipulationInertiaStartingEventArgs> ManipulationInertiaStartingCommand =>
			_manipulationInertiaStartingCommand ?? (_manipulationInertiaStartingCommand = new DelegateCommand<ManipulationInertiaStartingEventArgs>(OnManipulationInertiaStarting));

		DelegateCommand<ManipulationStartedEventArgs> _manipulationStartedCommand;
		public DelegateCommand<ManipulationStartedEventArgs> ManipulationStartedCommand =>
			_manipulationStartedCommand ?? (_manipulationStartedCommand = new DelegateCommand<ManipulationStartedEventArgs>(OnManipulationStarted));

		DelegateCommand<ManipulationCompletedEventArgs> _manipulationCompletedCommand;
		public DelegateCommand<ManipulationCompletedEventArgs> ManipulationCompletedCommand =>
			_manipulationCompletedCommand ?? (_manipulationCompletedCommand = new DelegateCommand<ManipulationCompletedEventArgs>(OnManipulationCompleted));

		DelegateCommand _parentGridSizeChangedCommand;
		public DelegateCommand ParentGridSizeChangedCommand =>
			_parentGridSizeChangedCommand ?? (_parentGridSizeChangedCommand = new DelegateCommand(OnParentGridSizeChanged));

		#endregion

		public void LoadControlSettings(IControlSettings controlSettings)
		{
			_controlSettings = controlSettings;

			// These callbacks are assigned, not added, so a second load replaces them. The render
			// manager events below use += and are removed again in ResetControlSettings.
			_partImageModel.PartImageSizeChanged = OnPartImageSizeChanged;
			_partImageModel.PartImagesVisibleChanged = OnPartImagesVisibleChanged;
			_renderManager.ScaleChanged += OnScaleChanged;
			_renderManager.ZoomModeChanged += OnZoomModeChanged;

			// The helpers receive the settings first, then the part-image model loads.
			// SetCurrentValues then copies scale and zoom mode, so the properties start from the
			// current state instead of waiting for the next change event.
			_moveViewModel.LoadControlSettings(controlSettings);
			_brushViewModel.LoadControlSettings(controlSettings);
			_partImageModel.LoadModel();
			SetCurrentValues();
		}

		public void ResetControlSettings()
		{
			// The helpers are unloaded before the event handlers and callbacks are detached.
			_partImageModel.UnloadModel();
			_moveViewModel.ResetControlSettings();
			_brushViewModel.ResetControlSettings();

			_renderManager.ScaleChanged -= OnScaleChanged;
			_renderManager.ZoomModeChanged -= OnZoomModeChanged;
			_partImageModel.PartImageSizeChanged = null;
			_partImageModel.PartImagesVisibleChanged = null;

			// With the settings cleared, IsDrawing turns false and input goes to the move view
			// model.
			_controlSettings = null;
		}

		/// <summary>
		/// Takes scale and zoom mode from the current image state; without one the values are kept.
		/// </summary>
		public void SetCurrentValues()
		{
			// ImageState can be null, for example with no image loaded. In that case the previous
			// scale and zoom mode stay.
			var info = _renderManager.ImageState?.ImageStateInfo;
			if (info == null)
			{
				return;
			}

			Scale = info.Scale;
			ZoomMode = info.ZoomMode;
		}

		void OnScaleChanged(double scale)
		{
			Scale = scale;
		}

		void OnZoomModeChanged(ZoomModeEnum zoomMode)
		{
			ZoomMode = zoomMode;
		}

		void OnPartImageSizeChanged(Size size)
		{
			PartImageActualWidth = size.Width;
			PartImageActualHeight = size.Height;
			PartImageSizeChanged?.Invoke(size);
		}

		void OnPartImagesVisibleChanged(bool isVisible)
		{
			IsZoomImagesVisible = isVisible;
		}

		void OnMouseEnter(MouseEventArgs args)
		{
			if (IsDrawing)
			{
				// Enter and Leave receive a default value in place of a position.
				_brushViewModel.Enter(default, args);
			}

			if (PickerViewModel != null)
			{
				PickerViewModel.IsMouseOver = true;
			}
		}

		void OnMouseLeave(MouseEventArgs args)
		{
			if (IsDrawing)
			{
				_brushViewModel.Leave(default, args);
			}

			if (PickerViewModel != null)
			{
				PickerViewModel.IsMouseOver = false;
				// Leaving the view also asks the picker to hide its popup.
				PickerViewModel.TryHidePopup(args);
			}
		}

		void OnMouseLeftButtonDown(MouseButtonEventArgs args)
		{
			// Only this handler returns early without settings. The other handlers fall through to
			// the move view model.
			if (_controlSettings == null)
			{
				return;
			}

			if (IsDrawing)
			{
				// Mouse-down also passes the tool's ControlType; the touch path below does not.
				_brushViewModel.StartBrush(ZoomMode, args, _controlSettings.ControlType);
				return;
			}

			_moveViewModel.StartMove(ZoomMode, args);
		}

		void OnMouseLeftButtonUp(MouseButtonEventArgs args)
		{
			if (IsDrawing)
			{
				_brushViewModel.StopBrush(ZoomMode, args);
				return;
			}

			_moveViewModel.StopMove(ZoomMode, args);
		}

		void OnMouseMove(MouseEventArgs args)
		{
			// Moves are ignored while there is no image state, because the position comes from it.
			var info = _renderManager.ImageState?.ImageStateInfo;
			if (info == null)
			{
				return;
			}

			if (IsDrawing)
			{
				_brushViewModel.MoveMouse(info.Position, args);
				return;
			}

			_moveViewModel.Move(info.Position, args);
		}

		void OnMouseWheel(MouseWheelEventArgs args)
		{
			// The wheel always zooms through the move view model, even while a drawing tool is
			// active.
			_moveViewModel.ZoomToPoint(args);
		}

		void OnDpiChanged(DpiChangedEventArgs args)
		{
			// Only the new horizontal pixels-per-inch value is passed on.
			_renderManager.ImageState?.DpiChanged(args.NewDpi.PixelsPerInchX);
		}

		void OnManipulationStarted(ManipulationStartedEventArgs args)
		{
			if (IsDrawing)
			{
				_brushViewModel.StartBrush(ZoomMode, args);
				return;
			}

			_moveViewModel.StartMove(ZoomMode, args);
		}

		void OnManipulationDelta(ManipulationDeltaEventArgs args)
		{
			var info = _renderManager.ImageState?.ImageStateInfo;
			if (info == null)
			{
				return;
			}

			if (IsDrawing)
			{
				_brushViewModel.HandleManipulation(info.Position, args);
				return;
			}

			_moveViewModel.HandleManipulation(info.Position, args);
		}

		void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs args)
		{
			// Ends the move when the gesture switches to inertia, even while drawing. In that case
			// StopBrush runs later, on completion.
			_moveViewModel.StopMove();
		}

		void OnManipulationCompleted(ManipulationCompletedEventArgs args)
		{
			if (IsDrawing)
			{
				_brushViewModel.StopBrush(ZoomMode, args);
				return;
			}

			// Unlike mouse-up, completion of a pan calls StopMove without zoom mode or arguments.
			_moveViewModel.StopMove();
		}

		/// <summary>
		/// The view reports its grid's size through AvailableWidth and AvailableHeight, then runs
		/// the command.
		/// </summary>
		void OnParentGridSizeChanged()
		{
			// If the view has not reported a size yet, this is 0 by 0.
			ControlSize = new Size(AvailableWidth, AvailableHeight);
			_renderManager.ImageState?.ParentGridSizeChanged(ControlSize);
			// The image state receives the new size first, then the part-image model.
			_partImageModel.GridSizeChanged(ControlSize);
		}
	}
}
