/*
 * Translates mouse, wheel and touch input into pan and zoom calls on a MoveModel, bracketing
 * changes with ImageStartChange and ImageStopChange on the shared part image model. Mouse panning
 * works only in Pan1To1 mode: StartMove records the position and captures the mouse, Move sends
 * the offset since the last position, and StopMove releases the capture. A double click toggles
 * between MinimumSize and Pan1To1. For touch, the averaged scale factor decides whether a gesture
 * zooms or pans.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Common.GLImageView.ViewModels
{
	public class MoveViewModel : ObservableItem, IMoveViewModel
	{
		private readonly MoveModel _moveModel;
		private readonly IPartImageModel _partImageModel;

		public MoveViewModel(IRenderManager renderManager, IPartImageModel partImageModel)
		{
			_partImageModel = partImageModel;
			_moveModel = new MoveModel(renderManager);
		}

		public void LoadControlSettings(IControlSettings controlSettings)
		{
			// Applies the start zoom mode only when the settings define one.
			if (controlSettings.StartZoomMode != null)
			{
				_moveModel.ZoomModeChange((ZoomModeEnum)controlSettings.StartZoomMode);
			}
		}

		public void ResetControlSettings()
		{
		}

		public void StartMove(ZoomModeEnum zoomMode, ManipulationStartedEventArgs args)
		{
			_isImageMoving = true;
		}

		/// <summary>
		/// Last pointer position relative to the source control; Move measures each offset from it.
		/// </summary>
		Point _mousePosition;
		bool _isImageMoving;

		public void StartMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			Control control = args.Source as Control;

			_mousePosition = args.GetPosition(control);

			// A double click zooms around the point just recorded instead of starting a pan.
			if (args.ClickCount == 2)
			{
				StartZoom(zoomMode, args);

				return;
			}

			if (zoomMode != ZoomModeEnum.Pan1To1) return;
			if (!_moveModel.IsCanMoveImage()) return;
			// Panning is flagged only when mouse capture succeeds.
			if (control != null && control.CaptureMouse())
			{
				_isImageMoving = true;
			}

			_partImageModel.ImageStartChange();
		}

		public void StartZoom(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			_partImageModel.ImageStartChange();
			// Wrapped in start/stop calls because a zoom mode switch is a single complete change,
			// not a drag.
			RaiseZoomModeChangeEvent(zoomMode, _mousePosition);
			_partImageModel.ImageStopChange();
		}

		public void StopMove()
		{
			_isImageMoving = false;
			_partImageModel.ImageStopChange();
		}

		public void StopMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
		{
			if (zoomMode != ZoomModeEnum.Pan1To1) return;

			Control control = args.Source as Control;

			if (control != null)
			{
				_isImageMoving = false;

				// Ends the part image change only when this control actually held the capture.
				if (control.IsMouseCaptured)
				{
					control.ReleaseMouseCapture();
					_partImageModel.ImageStopChange();
				}
			}
		}

		public void Move(Point currentImagePosition, MouseEventArgs args)
		{
			if (!_isImageMoving) return;
			if (!(args.Source is Control control)) return;
			Point newPosition = args.GetPosition(control);

			// Example: from (10,10) to (15,12) the image moves by (5,2), and (15,12) becomes the
			// new reference point.
			_moveModel.MoveImage(newPosition - _mousePosition, currentImagePosition);
			_mousePosition = newPosition;

			_partImageModel.ImageStartChange();
		}

		public void HandleManipulation(Point position, ManipulationDeltaEventArgs args, bool isPaintingMode = false)
		{
			if (!(args.Source is Control)) return;
			// Scale is the mean of the X and Y factors, e.g. 1.05 and 1.03 give 1.04.
			var scale = (args.DeltaManipulation.Scale.X + args.DeltaManipulation.Scale.Y) / 2;
			//manipulation has scaled, but user has not defined any scaling.
			if (Math.Abs(scale - 1) < 0.07 & isPaintingMode)
			{
				// In painting mode a scale within 0.07 of 1, such as 1.04, is treated as a pan,
				// and the delta's translation is applied.
				if (args.DeltaManipulation.Translation != default(Vector))
				{
					_moveModel.MoveImage(args.DeltaManipulation.Translation, position);
					_partImageModel.ImageStartChange();
				}
				return;
			}
			else
				if (Math.Abs(scale - 1) > 0.005)
			{
				_moveModel.ZoomScaleToPointChange(scale, args.ManipulationOrigin);
				_partImageModel.ImageStartChange();
				return;
			}

			// Otherwise only a one-finger gesture pans, so near-unit scales from two fingers do
			// nothing.
			if (args.DeltaManipulation.Translation != default(Vector) && args.Manipulators.Count() == 1)
			{
				_moveModel.MoveImage(args.DeltaManipulation.Translation, position);
				_partImageModel.ImageStartChange();
				return;
			}
		}

		public void ZoomToPoint(MouseWheelEventArgs args)
		{
			if (args.Source is Control control)
			{
				var mousePosition = args.GetPosition(control);
				// The raw wheel delta is passed as the scale argument, with the pointer position
				// as the zoom centre.
				_moveModel.ZoomScaleToPointChange(args.Delta, mousePosition);
			}
		}

		void RaiseZoomModeChangeEvent(ZoomModeEnum zoomMode, Point newPosition)
		{
			// MinimumSize zooms into the clicked point at Pan1To1, Pan1To1 returns to MinimumSize,
			// and any other mode is left unchanged.
			switch (zoomMode)
			{
				case ZoomModeEnum.MinimumSize:
					_moveModel.ZoomToPointWithZoomModeChange(ZoomModeEnum.Pan1To1, newPosition);
					break;
				case ZoomModeEnum.Pan1To1:
					_moveModel.ZoomModeChange(ZoomModeEnum.MinimumSize);
					break;
			}
		}
	}
}
