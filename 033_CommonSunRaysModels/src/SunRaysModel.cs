/*
 * Keeps a sun-rays filter's center point in step between the document's "X" and "Y" effect values
 * and the view. A filter-changed subscription made in the constructor records the layer, the
 * filter and its two effects, then pushes a clamped, un-flipped center point to the view.
 * NavigateTo hooks render-manager and aggregator events for one document, and NavigateFrom must
 * later undo them. Points coming from the view go the other way: they get the forward flip/rotate
 * transform and a ×100 scale, then go to the filters service as a preview or a committed update.
 * Render callbacks forward part-image updates only when they belong to the last full frame that
 * matched the visible rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Image;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.SunRays.Views;
using Prism.Events;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace Common.SunRays.Models
{
	internal class SunRaysModel
	{
		private readonly IRenderManager _renderManager;
		protected readonly IEventAggregator _eventAggregator;
		private IImageDocument _imageDocument;
		private Rectangle _currentImageRect;
		private bool _isInitialized;
		private SubscriptionToken _layoutChangedSubscriptionToken;
		private SubscriptionToken _reinitBrushSubscriptionToken;
		private SubscriptionToken _effectUpdatedSubscriptionToken;
		
		/// <summary>
		/// Set on each filter-changed event from the filter's effects named "X" and "Y", or null
		/// when no such effect exists. Their values are on the effect's 0–100 scale.
		/// </summary>
		private IEffectDTO _x;
		private IEffectDTO _y;
		private IFilterDTO _filter;
		private ILayer _currentLayer;

		public event Action<ImageVary> PartImageCurrentChanged;
		public event Action<Point> SetCenterPointFromCore;
		public event Action<double> SetXFromCore;
		public event Action<double> SetYFromCore;
		public event Action<Size> ImageSizeChanged;

		/// <summary>
		/// Last grid size seen. NavigateFrom resets it to default so that, after returning, the
		/// first state info with a real size raises ImageSizeChanged again.
		/// </summary>
		private Size _imagesGridSize;
		
		public SunRaysModel(IRenderManager renderManager)
		{
			_renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			Init();
		}

		public void NavigateTo(IImageDocument document)
		{
			// Zoom and both compare toolbars are disabled even when the document is null.
			_eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
			_eventAggregator.GetEvent<CompareEnabled>().Publish(false);
			_eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);
			_imageDocument = document;
			if (_imageDocument == null)
			{
				return;
			}

			// Each NavigateTo with a document needs one matching NavigateFrom, which removes these
			// three handlers and disposes the tokens stored below.
			_renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
			_renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
			_renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;
			_layoutChangedSubscriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
			_reinitBrushSubscriptionToken = _eventAggregator.GetEvent<ReinitBrush>().Subscribe(OnReinitBrush, ThreadOption.UIThread);
			_effectUpdatedSubscriptionToken = _eventAggregator.GetEvent<EffectUpdated>().Subscribe(OnEffectUpdated, ThreadOption.UIThread);
		}

		public void NavigateFrom()
		{
			CleanBrush();
			_imagesGridSize = default(Size);
			if (_imageDocument == null)
			{
				return;
			}

			_renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
			_renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
			_renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

			_imageDocument = null;
			_layoutChangedSubscriptionToken.Dispose();
			_reinitBrushSubscriptionToken.Dispose();
			_effectUpdatedSubscriptionToken.Dispose();
		}

		private void Init()
		{
			// The token is not kept, so unlike the NavigateTo subscriptions this one stays active
			// between documents. With no document open, InitBrush then skips the flip/rotate step.
			_eventAggregator.GetEvent<SunLightRaysFilterChanged>().Subscribe(OnSunLightRaysFilterChanged, ThreadOption.UIThread);
		}

		public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			// An unchanged size is ignored, so ImageSizeChanged fires only on a real change.
			if (imageStateInfo.ImagesGridSize == _imagesGridSize)
			{
				return;
			}

			_imagesGridSize = imageStateInfo.ImagesGridSize;
			RaiseImageSizeChanged();
		}
		
		private void OnSunLightRaysFilterChanged(FilterChangedParameters layerFilter)
		{
			_currentLayer = layerFilter.Layer;
			_filter = layerFilter.Filter;
			_x = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "X");
			_y = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "Y");
			InitBrush();
		}

		private void OnEffectUpdated(EffectUpdatedParameters parameters)
		{
			// Updates for any other layer or filter are dropped.
			if (parameters.LayerID != _currentLayer?.ID || parameters.FilterID != _filter?.ID)
			{
				return;
			}

			// Only the tracked X or Y effect matters. Its value is scaled to 0–1 (50 becomes 0.5)
			// and mapped back through flip/rotate before it reaches the view.
			if (parameters.UpdatedEffect.ParamName == _x?.ParamName)
			{
				InvertFlipRotateTransformX(FromMipl(parameters.UpdatedEffect.Value));
			}
			else if (parameters.UpdatedEffect.ParamName == _y?.ParamName)
			{
				InvertFlipRotateTransformY(FromMipl(parameters.UpdatedEffect.Value));
			}
		}

		private void OnImageCurrentChanged(ImageVary imageVary)
		{
			if (imageVary == null)
			{
				return;
			}

			if (_imageDocument == null)
			{
				return;
			}
			
			// A frame is remembered only when its processed rectangle equals the visible one.
			// OnImageCurrentPartChanged compares against this rectangle to discard parts from
			// other renders.
			if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect) 
			{
				return;
			}

			_currentImageRect = imageVary.ProcessedRect;
		}

		private void OnImageCurrentPartChanged(ImageVary imageVary)
		{
			if (imageVary == null)
			{
				return;
			}

			if (_imageDocument == null)
			{
				return;
			}

			System.Drawing.Size imageSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
			Rectangle updateRect = imageVary.UpdateRect;
			// Drops update rectangles that reach past the zoomed image or start at a negative
			// offset. For example, with an image width of 800, Left 700 and Width 150 give 850 >
			// 800, so the update is rejected.
			if (imageSize.Width < updateRect.Left + updateRect.Width ||
				imageSize.Height < updateRect.Top + updateRect.Height ||
				updateRect.Left < 0 || updateRect.Top < 0)
			{
				return;
			}

			if (_currentImageRect == imageVary.ProcessedRect)
			{
				PartImageCurrentChanged?.Invoke(imageVary);
			}
		}

		private void RaiseImageSizeChanged()
		{
			if (_imageDocument == null)
			{
				return;
			}
			ImageSizeChanged?.Invoke(_imagesGridSize);
		}

		private void InitBrush()
		{
			// Out-of-range values are clamped. For example, X 120 and Y 40 give (1.2, 0.4), which
			// becomes (1, 0.4). The clamped point is written back through UpdateCenterPoint. It is
			// inverse-transformed first because UpdateCenterPoint applies the forward flip/rotate
			// transform itself.
			_isInitialized = true;
			double x = FromMipl(_x.Value);
			double y = FromMipl(_y.Value);
			Point centerPoint = new Point(x, y);
			if (x < 0 || x > 1 || y < 0 || y > 1)
			{
        centerPoint = new Point(Math.Min(Math.Max(0, x), 1), Math.Min(Math.Max(0, y), 1));
        UpdateCenterPoint(FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo)
          ? FlipRotateHelper.InvertFlipRotateTransformPoint(centerPoint, _imageDocument.FlipRotateImageManager.FlipRotateInfo)
          : centerPoint);
      }
			// The view works in displayed coordinates, so the effect-space point is
			// inverse-transformed before it is published.
			if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
			{
				centerPoint = FlipRotateHelper.InvertFlipRotateTransformPoint(centerPoint, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
			}
			SetCenterPointFromCore?.Invoke(centerPoint);
		}

		/// <summary>
		/// Resets only the initialized flag; the view keeps the last point it received.
		/// </summary>
		private void CleanBrush()
		{
			if (!_isInitialized)
			{
				return;
			}
			_isInitialized = false;
		}
		
		private void OnCurrentLayoutChanged(ILayout layout)
		{
			// Any layout change leaves this module for the homepage unless the current module is a
			// mask mode.
			var currentModule = NavigationManager.Instance.GetCurrentModule();
			if (!MaskModesManager.Instance.IsMaskMode(currentModule))
			{
				NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Homepage);
			}
		}

		private void OnReinitBrush(uint filterId)
		{
			// Reinitializing re-reads the stored X and Y effects and republishes the center, but
			// only for the filter this model tracks.
			if (filterId == _filter.ID)
			{
				ReinitBrush();
			}
		}

		private void ReinitBrush()
		{
			CleanBrush();
			InitBrush();
		}

		/// <summary>
		/// Same conversion as UpdateCenterPoint, but it sends a preview with no filter name or
		/// history text. View coordinates are forward-transformed and scaled, so 0.25 becomes 25.
		/// </summary>
		internal void PreviewUpdateCenterPoint(Point centerPoint)
		{
			if (_imageDocument?.FiltersService == null)
			{
				return;
			}

			if (FlipRotateHelper.CheckForFlipRotate(_imageDocument.FlipRotateImageManager?.FlipRotateInfo))
			{
				centerPoint = FlipRotateHelper.ApplyFlipRotateTransformPoint(centerPoint, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
			}
			_imageDocument.FiltersService.PreviewUpdateEffects(_imageDocument, new List<(IEffectDTO effect, double value)>
			{
				(_x, ToMipl(centerPoint.X)),
				(_y, ToMipl(centerPoint.Y))
			});
		}

		internal void UpdateCenterPoint(Point centerPoint)
		{
			// An OperationCanceledException from the update is swallowed; other exceptions
			// propagate to the caller.
			try
			{
				if (_imageDocument?.FiltersService == null)
				{
					return;
				}
				if (FlipRotateHelper.CheckForFlipRotate(_imageDocument.FlipRotateImageManager?.FlipRotateInfo))
				{
					centerPoint = FlipRotateHelper.ApplyFlipRotateTransformPoint(centerPoint, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
				}
				// The filter name and the translated "Center Point changed" text go with the
				// committed update, unlike in the preview path.
				_imageDocument.FiltersService.UpdateEffects(_imageDocument, _filter.Name, TranslatorExtension.Translate("Center Point changed"), new List<(IEffectDTO effect, double value)>
				{
					(_x, ToMipl(centerPoint.X)),
					(_y, ToMipl(centerPoint.Y))
				});
			}
			catch (OperationCanceledException)
			{
			}
		}

		/// <summary>
		/// The effect scale is 0–100 and the view scale is 0–1, so 0.37 becomes 37; FromMipl
		/// reverses this.
		/// </summary>
		private double ToMipl(double coordinate)
		{
			return coordinate * 100;
		}

		private double FromMipl(double coordinate)
		{
			return coordinate / 100;
		}

		/// <summary>
		/// With no flip/rotate the value goes straight to the X setter. Otherwise the helper
		/// receives both setters so it can route the value to either axis.
		/// </summary>
		private void InvertFlipRotateTransformX(double x)
		{
			if (!FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
			{
				SetXFromCore?.Invoke(x);
				return;
			}
			var flipRotateInfo = _imageDocument.FlipRotateImageManager.FlipRotateInfo;
			FlipRotateHelper.InvertFlipRotateTransformX(x, flipRotateInfo, SetXFromCore, SetYFromCore);
		}

		/// <summary>
		/// Mirrors the X path for the Y effect, passing both setters to the helper in the same
		/// order.
		/// </summary>
		private void InvertFlipRotateTransformY(double y)
		{
			if (!FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
			{
				SetYFromCore?.Invoke(y);
				return;
			}
			var flipRotateInfo = _imageDocument.FlipRotateImageManager.FlipRotateInfo;
			FlipRotateHelper.InvertFlipRotateTransformY(y, flipRotateInfo, SetXFromCore, SetYFromCore);
		}
	}
}
