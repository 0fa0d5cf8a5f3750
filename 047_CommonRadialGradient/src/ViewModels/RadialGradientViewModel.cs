/*
 * Drives the radial gradient editing screen. It holds the gradient's on-screen geometry (center,
 * angle, inner and outer control sizes, displayed image size) as bindable properties. When
 * GradientChangedCommand runs, it converts those pixel sizes into image-relative radii and an axis
 * ratio and hands them to RadialGradientModel.UpdateGradient. The constructor builds the model and
 * a ToolBarViewModel that shares it. OnNavigateTo attaches handlers to model and toolbar events,
 * navigates both to the document and installs image-view control settings; OnNavigateFrom undoes
 * each of these, so the two are meant to be called in pairs.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.ImageView.Models;
using Common.MVVM;
using Common.RadialGradient.Models;
using Common.RadialGradient.Views;
using Prism.Commands;
using System.Windows;

namespace Common.RadialGradient.ViewModels
{
    internal class RadialGradientViewModel : ObservableItem, INavigateAware
    {
        #region Private Fields

        /// <summary>
        /// Created in the constructor and passed to the toolbar view model, so gradient and mask
        /// operations from both act on the same model instance.
        /// </summary>
        private RadialGradientModel _gradientModel;
        private ToolBarViewModel _toolBarViewModel;

        private Point _centerPoint;
        private double _angleRadians;

        /// <summary>
        /// Written only by CalculateRatioAndRadiuses, together with _innerRadius and _outerRadius,
        /// and read right after that by GradientChangedCommandExecute.
        /// </summary>
        private float _axesAspectRatio;
        private Size _innerControlSize;
        private Size _outerControlSize;
        private Size _screenImageSize;
        private bool _isControlInitialized;

        private DelegateCommand<bool?> _gradientChangedCommand;

        private float _innerRadius;
        private float _outerRadius;

        private double _imageControlWidth;
        private double _imageControlHeight;

        private GLImageView.Views.GLImageView _imageView;
        private IImageViewModel _imageViewModel;

        private FrameworkElement _toolbarView;

        #endregion Private Fields

        #region Public Properties

        public Point CenterPoint
        {
            get => _centerPoint;
            set
            {
                if (_centerPoint != value)
                {
                    _centerPoint = value;
                    RaisePropertyChanged(nameof(CenterPoint));
                }
            }
        }

        public double AngleRadians
        {
            get => _angleRadians;
            set
            {
                if (_angleRadians != value)
                {
                    _angleRadians = value;
                    RaisePropertyChanged(nameof(AngleRadians));
                }
            }
        }

        public Size InnerControlSize
        {
            get => _innerControlSize;
            set
            {
                if (_innerControlSize != value)
                {
                    _innerControlSize = value;
                    RaisePropertyChanged(nameof(InnerControlSize));
                }
            }
        }

        public Size OuterControlSize
        {
            get => _outerControlSize;
            set
            {
                if (_outerControlSize != value)
                {
                    _outerControlSize = value;
                    RaisePropertyChanged(nameof(OuterControlSize));
                }
            }
        }

        public Size ScreenImageSize
        {
            get => _screenImageSize;
            set
            {
                if (_screenImageSize != value)
                {
                    _screenImageSize = value;
                    RaisePropertyChanged(nameof(ScreenImageSize));
                }
            }
        }

        /// <summary>
        /// Each real change is forwarded to the model via SetGradientChanged before the property
        /// change is raised; assigning the current value does neither.
        /// </summary>
        public bool IsControlInitialized
        {
            get => _isControlInitialized;
            set
            {
                if (_isControlInitialized != value)
                {
                    _isControlInitialized = value;
                    _gradientModel.SetGradientChanged(_isControlInitialized);

                    RaisePropertyChanged(nameof(IsControlInitialized));
                }
            }
        }

        /// <summary>
        /// Created on first read and then reused; a null argument makes the command do nothing.
        /// </summary>
        public DelegateCommand<bool?> GradientChangedCommand =>
            _gradientChangedCommand ?? (_gradientChangedCommand = new DelegateCommand<bool?>(GradientChangedCommandExecute));

        public ToolBarViewModel ToolBarViewModel
        {
            get => _toolBarViewModel;
            set
            {
                if (_toolBarViewModel == value)
                    return;

                _toolBarViewModel = value;
                RaisePropertyChanged(nameof(ToolBarViewModel));
            }
        }

        public FrameworkElement ToolbarView
        {
            get => _toolbarView;
            set
            {
                if (!Equals(_toolbarView, value))
                {
                    _toolbarView = value;
                    RaisePropertyChanged(nameof(ToolbarView));
                }
            }
        }

        public double ImageControlWidth
        {
            get => _imageControlWidth;
            set
            {
                if (_imageControlWidth != value)
                {
                    _imageControlWidth = value;
                    RaisePropertyChanged(nameof(ImageControlWidth));
                }
            }
        }

        public double ImageControlHeight
        {
            get => _imageControlHeight;
            set
            {
                if (_imageControlHeight != value)
                {
                    _imageControlHeight = value;
                    RaisePropertyChanged(nameof(ImageControlHeight));
                }
            }
        }
        public GLImageView.Views.GLImageView ImageView
        {
            get => _imageView;
            set
            {
                if (_imageView == value)
                    return;

                _imageView = value;
                this.RaisePropertyChanged(nameof(ImageView));
            }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// The image view goes through OrThrowIfNull before use. Its DataContext is cast to
        /// IImageViewModel, so a DataContext of another type throws InvalidCastException here,
        /// while a null DataContext leaves _imageViewModel null.
        /// </summary>
        public RadialGradientViewModel
        (
            IRenderManager renderManager,
            ILayersManager layersManager,
            IBrushService brushService,
            GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _imageViewModel = (IImageViewModel)imageView.DataContext;

            // The model must exist before Init, because Init passes it to the new
            // ToolBarViewModel.
            _gradientModel = new RadialGradientModel(renderManager, layersManager, brushService);

            this.Init();
        }

        #endregion Constructors

        #region Private Methods

        private void Init()
        {
            // Only the four listed application IDs get a ToolbarView; for any other ID it stays
            // null.
            ApplicationIDEnum id = ApplicationHelper.AppInfo.ApplicationID;

            if (id == ApplicationIDEnum.B612 ||
                id == ApplicationIDEnum.LCC ||
                id == ApplicationIDEnum.S8 ||
                id == ApplicationIDEnum.Sydalin4)
            {
                this.ToolbarView = new ToolBarRadialGradientSydalinView();
            }

            // Assigned to the field, so no change notification is raised; this runs inside the
            // constructor, before RadialGradientView makes this object its DataContext.
            _toolBarViewModel = new ToolBarViewModel(_gradientModel);
        }

        /// <summary>
        /// Radii are recomputed from the current sizes on each call, since setting the size
        /// properties does not update them. isPreview is passed to the model unchanged.
        /// </summary>
        private void GradientChangedCommandExecute(bool? isPreview)
        {
            if (isPreview.HasValue)
            {
                this.CalculateRatioAndRadiuses(_innerControlSize, _outerControlSize, _screenImageSize);

                _gradientModel.UpdateGradient
                    (_centerPoint, _angleRadians, _innerRadius, _outerRadius, _axesAspectRatio, isPreview.Value);
            }
        }

        private void OnCurrentLayoutChanged()
        {
            this.ReinitControl();
        }

        /// <summary>
        /// Forces a visible change of IsControlInitialized and always ends at false. From false it
        /// goes true then false: two notifications and two SetGradientChanged calls. From true, the
        /// first assignment already gives false and the second does nothing. The toolbar then
        /// redraws the mask, which only happens while the mask is visible.
        /// </summary>
        private void ReinitControl()
        {
            this.IsControlInitialized = !IsControlInitialized;
            this.IsControlInitialized = false;

            _toolBarViewModel.RedrawMask();
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            _imageViewModel.PartImageZoom = imageVary;
        }

        /// <summary>
        /// Registered as StartDraw in CreateControlSettings; the point is ignored, and setting
        /// IsControlInitialized also notifies the model.
        /// </summary>
        private void OnStartDraw(Point point)
        {
            this.IsControlInitialized = true;
        }

        private void OnDrawing(Point point)
        {
        }

        private void OnStopDraw()
        {
        }

        /// <summary>
        /// Loaded into the image view model on navigation: Aurora control type, quick compare on,
        /// compare off, minimum zoom at start, and this class's three drawing callbacks.
        /// </summary>
        private IControlSettings CreateControlSettings(IImageDocument imageDocument)
        {
            var settings = new Common.ImageView.Models.ControlSettings
            {
                ControlType = NavigationToViewEnum.Aurora,
                IsCanQuickCompare = true,
                IsCanCompare = false,
                StartZoomMode = ZoomModeEnum.MinZoomMode,
                StartDraw = this.OnStartDraw,
                StopDraw = this.OnStopDraw,
                Drawing = this.OnDrawing
            };

            return settings;
        }

        private void OnMaskVisibilityChanged(bool isMaskVisible)
        {
            _imageViewModel.IsMaskVisible = isMaskVisible;
        }

        private void OnImageSizeChanged(Size size)
        {
            this.ImageControlHeight = size.Height;
            this.ImageControlWidth = size.Width;
        }

        /// <summary>
        /// A null document is ignored entirely and no handlers are attached. Handlers are attached
        /// before the model's NavigateTo, so any of these events raised during that call already
        /// reach this object. A second call without OnNavigateFrom attaches each handler again.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            if (document != null)
            {
                _gradientModel.CurrentLayoutChanged += this.OnCurrentLayoutChanged;
                _gradientModel.PartImageCurrentChanged += this.OnPartImageCurrentChanged;
                _gradientModel.ImageSizeChanged += this.OnImageSizeChanged;
                _toolBarViewModel.ReinitControl += this.ReinitControl;

                _gradientModel.NavigateTo(document);

                this.ToolBarViewModel.OnNavigateTo(document);

                _imageViewModel.LoadControlSettings(this.CreateControlSettings(document));
                // Attached only after the toolbar's OnNavigateTo, so a visibility change raised
                // during that call does not reach OnMaskVisibilityChanged.
                _toolBarViewModel.MaskVisibilityChanged += this.OnMaskVisibilityChanged;
            }
        }

        /// <summary>
        /// Runs without a document check, undoing OnNavigateTo in model, toolbar, then image view
        /// order. Removing a handler that was never attached has no effect on a C# event.
        /// </summary>
        public void OnNavigateFrom()
        {
            _gradientModel.NavigateFrom();
            this.ToolBarViewModel.OnNavigateFrom();

            _imageViewModel.ResetControlSettings();

            _gradientModel.CurrentLayoutChanged -= this.OnCurrentLayoutChanged;
            _gradientModel.PartImageCurrentChanged -= this.OnPartImageCurrentChanged;
            _gradientModel.ImageSizeChanged -= this.OnImageSizeChanged;
            _toolBarViewModel.ReinitControl -= this.ReinitControl;
            _toolBarViewModel.MaskVisibilityChanged -= this.OnMaskVisibilityChanged;

            _imageViewModel.PartImageZoom = null;
        }


        /// <summary>
        /// Turns control pixel sizes into radii relative to the displayed image. At 90 or 270
        /// degree rotation widths are used and the ratio is height over width; otherwise heights
        /// are used and the ratio is width over height. Example, no rotation: inner 200x100, outer
        /// 300x150 and screen 400x300 give inner 100/2/300 ≈ 0.167, outer 150/2/300 = 0.25 and
        /// ratio 200/100 = 2. Because the math is in double, a zero divisor yields Infinity or NaN
        /// rather than an exception.
        /// </summary>
        private void CalculateRatioAndRadiuses
        (
            Size innerControlSize,
            Size outerControlSize,
            Size screenImageSize)
        {
            if (_gradientModel.FlipRotateInfo.Angle == Infrastructure.Enums.FlipRotate.RotationAngle.Clockwise90 ||
                _gradientModel.FlipRotateInfo.Angle == Infrastructure.Enums.FlipRotate.RotationAngle.Clockwise270)
            {
                _innerRadius = (float)(innerControlSize.Width / 2.0 / screenImageSize.Width);
                _outerRadius = (float)(outerControlSize.Width / 2.0 / screenImageSize.Width);

                _axesAspectRatio = (float)(innerControlSize.Height / innerControlSize.Width);
            }
            else
            {
                _innerRadius = (float)(innerControlSize.Height / 2.0 / screenImageSize.Height);
                _outerRadius = (float)(outerControlSize.Height / 2.0 / screenImageSize.Height);

                _axesAspectRatio = (float)(innerControlSize.Width / innerControlSize.Height);
            }
        }

        #endregion Private Methods
    }
}
