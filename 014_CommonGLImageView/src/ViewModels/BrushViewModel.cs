/*
 * Turns mouse and touch input into brush strokes on a BrushModel. A stroke starts when the Image
 * beside the source control has a non-zero layout size. That Image is stored in _zoomElement, and
 * while it is set, mouse moves become drawing points relative to it. The stop handlers clear it
 * and end the stroke. A second element, set by Enter and cleared by Leave, lets plain mouse
 * movement be reported as hover moves when no stroke is active.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.MVVM.Helper;

namespace Common.GLImageView.ViewModels
{
	public class BrushViewModel : ObservableItem, IBrushViewModel
	{
		/// <summary>
		/// Created from the render manager and owned by this view model; every draw, move and stop
		/// call goes through it.
		/// </summary>
		readonly BrushModel _brushModel;

		public Action StartMoveImage;
		public Action StopMoveImage;

		public BrushViewModel(IRenderManager renderManager)
		{
			_brushModel = new BrushModel(renderManager);
		}

		public void LoadControlSettings(IControlSettings controlSettings)
		{
			_brushModel.LoadModel(controlSettings);
		}

		public void ResetControlSettings()
		{
			_brushModel.UnloadModel();
		}

		/// <summary>
		/// Non-null exactly while a stroke is in progress: MoveMouse and both StopBrush overloads
		/// test it to decide whether a stroke is active.
		/// </summary>
		FrameworkElement _zoomElement;
		public void StartBrush(ZoomModeEnum zoomMode, ManipulationStartedEventArgs args)
		{
			if (args.Source is Control control)
			{
				_zoomElement = GetZoomElement(control);
				// Drawing starts only once the image has been laid out with a non-zero size; the
				// touch origin is passed on unconverted.
				if (_zoomElement != null && _zoomElement.ActualWidth != 0 && _zoomElement.ActualHeight != 0)
				{
					_brushModel.RaiseStartDraw(args.ManipulationOrigin);
				}
			}
		}

		public void StartBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args, NavigationToViewEnum ctrlType)
		{
			// A double click is ignored unless the navigation mode is Brush, e.g. ClickCount 2 in
			// any other mode returns here.
			if (args.ClickCount == 2 && ctrlType != NavigationToViewEnum.Brush)
			{
				return;
			}

			if (!(args.Source is Control control))
			{
				return;
			}

			_zoomElement = GetZoomElement(control);

			if (_zoomElement == null || _zoomElement.ActualHeight == 0 || _zoomElement.ActualWidth == 0)
			{
				return;
			}

			// Capturing the mouse keeps move and up events coming to this control while dragging
			// outside it; if capture fails, no stroke starts. The start point is taken relative to
			// the image.
			if (_zoomElement != null && control.CaptureMouse())
			{
				var point = args.GetPosition(_zoomElement);
				_brushModel.RaiseStartDraw(point);
			}
		}

		public void StopBrush(ZoomModeEnum zoomMode, ManipulationCompletedEventArgs args)
		{
			if (_zoomElement != null && args.Source is Control)
			{
				_zoomElement = null;
				_brushModel.RaiseStopDraw();
			}
		}

		public void StopBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			if (_zoomElement == null)
			{
				return;
			}

			if (!(args.Source is Control control))
			{
				return;
			}

			// Releases the capture taken by the mouse StartBrush.
			control.ReleaseMouseCapture();

			_zoomElement = null;
			_brushModel.RaiseStopDraw();
		}

		/// <summary>
		/// An active stroke takes precedence: moves are drawing points and hover moves are not
		/// reported; without a stroke, moves inside the entered area are sent as hover positions.
		/// </summary>
		public void MoveMouse(Point currentImagePosition, MouseEventArgs args)
		{
			if (_zoomElement != null)
			{
				Point point = args.GetPosition(_zoomElement);
				_brushModel.RaiseDrawing(point);
				return;
			}

			if (_moveElement != null)
			{
				Point point = args.GetPosition(_moveElement);
				_brushModel.RaiseMoving(point);
			}
		}

		public void HandleManipulation(Point position, ManipulationDeltaEventArgs args)
		{
			if (args.Source is Control)
			{
				// Only deltas that actually translate are drawn; each one calls start and then
				// drawing at the manipulation origin.
				if (args.DeltaManipulation.Translation != default(Vector))
				{
					_brushModel.RaiseStartDraw(args.ManipulationOrigin);
					Point point = args.ManipulationOrigin;
					_brushModel.RaiseDrawing(point);
				}
			}
		}

		FrameworkElement _moveElement;
		public void Enter(Point currentImagePosition, MouseEventArgs args)
		{
			if (!(args.Source is Control control))
			{
				return;
			}

			_moveElement = GetZoomElement(control);
		}

		public void Leave(Point currentImagePosition, MouseEventArgs args)
		{
			_moveElement = null;
		}

		/// <summary>
		/// Finds the first Image under the control's parent when that parent is a Grid.
		/// </summary>
		FrameworkElement GetZoomElement(Control mainGrid)
		{
			if (mainGrid == null)
			{
				return null;
			}

			return UIHelper.FindChild<Image>((mainGrid.Parent) as Grid);
		}
	}
}
