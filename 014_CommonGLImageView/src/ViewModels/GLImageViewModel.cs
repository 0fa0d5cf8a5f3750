/*
 * Main view model of the GL image view. It exposes the current and original images, the image
 * size, orientation, grid lines and processing state as bindable properties, fed by events from
 * GLImageModel and ProcessingStateModel. It owns the zoom and compare-visibility child view
 * models. LoadControlSettings subscribes to those events and loads the children and the model;
 * ResetControlSettings unloads them and unsubscribes, so the two calls are expected to alternate.
 * It also decides whether a click opens the background colour popup.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.GLImageView.UserControls;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Plugin;
using Common.Settings;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using Common.Infrastructure;
using Size = System.Drawing.Size;

namespace Common.GLImageView.ViewModels
{
	public class GLImageViewModel : ObservableItem, IImageViewModel
	{
		const double MinCompareSideShift = 86;

		ICompareVisibilityViewModel _compareVisibilityViewModel;
		IZoomImageViewModel _zoomImageViewModel;

		public GLImageViewModel(IRenderManager renderManager, IDispatcher dispatcher, IEventAggregator eventAggregator)
		{
			// The colour list, with its translated names, is built through the injected dispatcher
			// rather than on the calling thread.
			dispatcher.Invoke(() =>
			{
				BackgroundColorList = new BackgroundColorList(x => x.Translate());
			});

			_imageModel = new GLImageModel(renderManager, eventAggregator);
			_zoomImageViewModel = new ZoomImageViewModel(renderManager, eventAggregator);
			_compareVisibilityViewModel = new CompareVisibilityViewModel(renderManager, eventAggregator);

			// Child models must exist before Init wires the image model and creates the processing
			// state model.
			Init(eventAggregator);
		}

		bool _isColorPopupVisible;

		public bool IsColorPopupVisible
		{
			get { return _isColorPopupVisible; }
			set
			{
				if (_isColorPopupVisible != value)
				{
					_isColorPopupVisible = value;
					RaisePropertyChanged(nameof(IsColorPopupVisible));
				}
			}
		}


		bool _isPopupVisible;

		public bool IsPopupVisible
		{
			get { return _isPopupVisible; }
			set
			{
				if (_isPopupVisible != value)
				{
					_isPopupVisible = value;
					RaisePropertyChanged(nameof(IsPopupVisible));
				}
			}
		}

		bool _isGridLinesVisible;
		public bool IsGridLinesVisible
		{
			get { return _isGridLinesVisible; }
			set
			{
				if (_isGridLinesVisible != value)
				{
					_isGridLinesVisible = value;
					RaisePropertyChanged(nameof(IsGridLinesVisible));
				}
			}
		}

		ImageOrientationEnum _imageOrientation;

		public ImageOrientationEnum ImageOrientation
		{
			get { return _imageOrientation; }
			set
			{
				if (_imageOrientation != value)
				{
					_imageOrientation = value;
					RaisePropertyChanged(nameof(ImageOrientation));
				}
			}
		}

		Core.DataModels.ImageVary _glImageOriginal;

		public Core.DataModels.ImageVary GLImageOriginal
		{
			get { return _glImageOriginal; }
			set
			{
				if (_glImageOriginal != value)
				{
					_glImageOriginal = value;
					RaisePropertyChanged(nameof(GLImageOriginal));
				}
			}
		}

		double _imageWidth;

		public double ImageWidth
		{
			get { return _imageWidth; }
			set
			{
				if (_imageWidth != value)
				{
					_imageWidth = value;
					RaisePropertyChanged(nameof(ImageWidth));
				}
			}
		}

		double _imageHeight;

		public double ImageHeight
		{
			get { return _imageHeight; }
			set
			{
				if (_imageHeight != value)
				{
					_imageHeight = value;
					RaisePropertyChanged(nameof(ImageHeight));
				}
			}
		}

		bool _isImageProcessingNow;
		public bool IsImageProcessingNow
		{
			get { return _isImageProcessingNow; }
			set
			{
				if (_isImageProcessingNow != value)
				{
					_isImageProcessingNow = value;
					RaisePropertyChanged(nameof(IsImageProcessingNow));
				}
			}
		}

		Size _imageSize;
		public Size ImageSize
		{
			get { return _imageSize; }
			set
			{
				if (_imageSize != value)
				{
					_imageSize = value;
					RaisePropertyChanged(nameof(ImageSize));
				}
			}
		}

		Core.DataModels.ImageVary _glImage;

		public Core.DataModels.ImageVary GLImage
		{
			get { return _glImage; }
			set
			{
				if (_glImage != value)
				{
					_glImage = value;
					RaisePropertyChanged(nameof(GLImage));
				}
			}
		}

		public ICompareVisibilityViewModel CompareVisibilityViewModel
		{
			get { return _compareVisibilityViewModel; }
			set
			{
				if (_compareVisibilityViewModel != value)
				{
					_compareVisibilityViewModel = value;
					RaisePropertyChanged(nameof(CompareVisibilityViewModel));
				}
			}
		}

		public IZoomImageViewModel ZoomImageViewModel
		{
			get { return _zoomImageViewModel; }
			set
			{
				if (_zoomImageViewModel != value)
				{
					_zoomImageViewModel = value;
					RaisePropertyChanged(nameof(ZoomImageViewModel));
				}
			}
		}

		GLImageModel _imageModel;
		/// <summary>
		/// Only the flip matters, not the value: each toggle raises PropertyChanged so a binding
		/// sees a change on every load.
		/// </summary>
		bool _updateControlTrigger;

		public bool UpdateControlTrigger
		{
			get { return _updateControlTrigger; }
			set
			{
				if (_updateControlTrigger != value)
				{
					_updateControlTrigger = value;
					RaisePropertyChanged(nameof(UpdateControlTrigger));
				}
			}
		}

		/// <summary>
		/// Toggled on each reset in the same way to signal the view to clear the mask.
		/// </summary>
		bool _clearMaskTrigger;

		public bool ClearMaskTrigger
		{
			get { return _clearMaskTrigger; }
			set
			{
				if (_clearMaskTrigger != value)
				{
					_clearMaskTrigger = value;
					RaisePropertyChanged(nameof(ClearMaskTrigger));
				}
			}
		}

		ProcessingStateModel _processingStateModel;

		public BackgroundColorList BackgroundColorList { get; private set; }

		DelegateCommand<MouseButtonEventArgs> _showPopupCommand;
		public DelegateCommand<MouseButtonEventArgs> ShowPopupCommand
		{
			get
			{
				// Created lazily on first access and reused afterwards.
				return _showPopupCommand ?? (_showPopupCommand =
				 new DelegateCommand<MouseButtonEventArgs>(OnShowPopup));
			}
		}

		Core.DataModels.ImageVary _partImageZoom;
		public Core.DataModels.ImageVary PartImageZoom
		{
			get { return _partImageZoom; }
			set
			{
				if (_partImageZoom != value)
				{
					_partImageZoom = value;
					RaisePropertyChanged(nameof(PartImageZoom));
				}
			}
		}

		bool _isMaskVisible;
		public bool IsMaskVisible
		{
			get { return _isMaskVisible; }
			set
			{
				if (_isMaskVisible != value)
				{
					_isMaskVisible = value;
					RaisePropertyChanged(nameof(IsMaskVisible));
				}
			}
		}

		bool _isFillEmptyMask;

		public bool IsFillEmptyMask
		{
			get => _isFillEmptyMask;
			set
			{
				if (_isFillEmptyMask != value)
				{
					_isFillEmptyMask = value;
					RaisePropertyChanged(nameof(IsFillEmptyMask));
				}
			}
		}

		public BitmapSource Image
		{
			get { return null; }
			set { }
		}

		public BitmapSource OriginalImage
		{
			get { return null; }
			set { }
		}

		public BitmapSource WritableImage
		{
			get { return null; }
			set { }
		}

		IControlSettings _controlSettings;
		public IControlSettings ControlSettings
		{
			get { return _controlSettings; }
			set
			{
				if (_controlSettings != value)
				{
					_controlSettings = value;
					RaisePropertyChanged(nameof(ControlSettings));
				}
			}
		}

		public void LoadControlSettings(IControlSettings controlSettings)
		{
			ControlSettings = controlSettings;
			SetUpDocumentAndSettings(controlSettings);
		}

		void SetUpDocumentAndSettings(IControlSettings controlSettings)
		{
			// A null settings object leaves the view unsubscribed and unloaded, though
			// ControlSettings has already been set to null.
			if (controlSettings == null)
			{
				return;
			}

			// Events are attached before the children and model load, so values the model raises
			// while loading reach the bound properties.
			Subscribe();
			UpdateControlTrigger = !UpdateControlTrigger;
			_zoomImageViewModel.LoadControlSettings(controlSettings);
			_compareVisibilityViewModel.LoadControlSettings(controlSettings);
			_imageModel.LoadModel();
		}

		public void ResetControlSettings()
		{
			// Reverses the load: the model and children unload first, then the mask is cleared and
			// the handlers are detached.
			_imageModel.UnloadModel();
			_zoomImageViewModel.ResetControlSettings();
			_compareVisibilityViewModel.ResetControlSettings();
			ClearMaskTrigger = !ClearMaskTrigger;
			Unsubscribe();
		}

		void Init(IEventAggregator eventAggregator)
		{
			// Assigned once here rather than in Subscribe, so zoom values are refreshed on content
			// changes even between a reset and the next load.
			_imageModel.DocumentContentChanged = OnDocumentContentChanged;
			_processingStateModel = new ProcessingStateModel(eventAggregator);
			// Set through the field so no PropertyChanged is raised during construction.
			_isGridLinesVisible = false;
		}

		void OnDocumentContentChanged()
		{
			_zoomImageViewModel.SetCurrentValues();
		}

		void Subscribe()
		{
			// Uses += for most events, so each load must be matched by a reset before the next
			// load, or the handlers run twice.
			_imageModel.ImageCurrentChanged += OnImageCurrentChanged;
			_imageModel.ImageOriginalChanged += OnImageOriginalChanged;
			// A single delegate, assigned rather than added, and cleared to null in Unsubscribe.
			_imageModel.ImageSizeChanged = ImageSizeChanged;
			_imageModel.ImageOrientationChanged += OnImageOrientationChanged;
			_imageModel.GridLinesVisibilityChanged += OnGridLinesVisibilityChanged;

			_processingStateModel.ImageProcessingStateChanged += OnImageProcessingStateChanged;
		}

		void OnGridLinesVisibilityChanged(bool isGridLinesVisible)
		{
			IsGridLinesVisible = isGridLinesVisible;
		}

		void Unsubscribe()
		{
			_imageModel.ImageCurrentChanged -= OnImageCurrentChanged;
			_imageModel.ImageOriginalChanged -= OnImageOriginalChanged;
			_imageModel.ImageOrientationChanged -= OnImageOrientationChanged;
			_imageModel.ImageSizeChanged = null;

			_processingStateModel.ImageProcessingStateChanged -= OnImageProcessingStateChanged;

			_imageModel.GridLinesVisibilityChanged -= OnGridLinesVisibilityChanged;
		}

		void ImageSizeChanged(Size size)
		{
			// Width and height are copied into separate double properties for bindings, as well as
			// the whole size.
			ImageWidth = size.Width;
			ImageHeight = size.Height;
			ImageSize = size;
		}

		void OnImageOrientationChanged(ImageOrientationEnum imageOrientation)
		{
			ImageOrientation = imageOrientation;
		}

		private void OnImageCurrentChanged(ImageVary image)
		{
			GLImage = image;
		}

		private void OnImageOriginalChanged(ImageVary image)
		{
			GLImageOriginal = image;
		}

		void OnImageProcessingStateChanged(bool isProcessing)
		{
			IsImageProcessingNow = isProcessing;
		}

		bool IsClickOverImage(MouseButtonEventArgs args)
		{
			bool isClickOverImage = false;
			// Walks up from the clicked element to the nearest UserControl, then down to its
			// GLImageControl. The result is false if either lookup fails.
			var bottomPart = UIHelper.FindParent<UserControl>(args.Source as Visual);
			if (bottomPart != null)
			{
				var imageControl = UIHelper.FindChild<GLImageControl>(bottomPart);
				if (imageControl != null)
				{
					// Hit-tests at the click position relative to the image control; any hit
					// result counts as over the image.
					isClickOverImage = VisualTreeHelper.HitTest(imageControl, args.GetPosition(imageControl)) != null;
				}
			}

			return isClickOverImage;
		}

		void OnShowPopup(MouseButtonEventArgs args)
		{
			bool pluginMode = PluginManager.Instance.IsPluginMode;

			// In plugin mode the popup always opens; otherwise it opens only when the click misses
			// the image.
			IsColorPopupVisible = pluginMode || !IsClickOverImage(args);

			// Marks the event handled only when the popup opens, so clicks on the image keep
			// routing to other handlers.
			args.Handled = IsColorPopupVisible;
		}
	}
}
