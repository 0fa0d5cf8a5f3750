/*
 * Drives the set-orientation screen. It pairs an existing GL image view, whose DataContext must be
 * an IImageViewModel, with a SetOrientationModel built from the render manager, and builds the
 * toolbar view and its view model over that same model. OnNavigateTo subscribes to the model's
 * events, lets the toolbar subscribe, hands the document to the model and loads control settings
 * into the image view; OnNavigateFrom undoes these steps. Model events copy the core's shift,
 * blend and rotation into CenterPoint, BlendDistance and Rotation, and the Changed command sends
 * those values back as a preview or a commit.
 */
using System.Windows;
using System.Windows.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.SetOrientation.Models;
using Common.Core.DataModels;

namespace Common.SetOrientation.ViewModels
{
    internal class SetOrientationViewModel : ObservableItem, INavigateAware
    {
        #region private fields

        /// <summary>
        /// Created in the constructor before Init, because the toolbar view model built there
        /// rejects a null model. It is shared with that toolbar view model, so both react to the
        /// same core events.
        /// </summary>
        private SetOrientationModel _setOrientationModel;

        /// <summary>
        /// X carries the horizontal shift and Y the vertical shift, as set by the model's events
        /// and read back by ChangedCommandExecute.
        /// </summary>
        private Point _centerPoint;
        private double _rotation;
        private double _blendDistance;
        /// <summary>
        /// Set to true when the image view starts drawing and forced back to false on each layout
        /// change; see ReinitControl.
        /// </summary>
        private bool _isControlInitialized;
        private Dispatcher _uiDispatcher;
        private double _imageControlWidth;
        private double _imageControlHeight;

        #endregion

        #region properties

        private FrameworkElement _toolbarView;
        public ToolBarSetOrientationViewModel ToolBarViewModel
        {
            get { return _toolBarViewModel; }
            set
            {
                if (_toolBarViewModel != value)
                {
                    _toolBarViewModel = value;
                    RaisePropertyChanged("ToolBarViewModel");
                }
            }
        }
        public Point CenterPoint
        {
            get { return _centerPoint; }
            set
            {
                if (_centerPoint != value)
                {
                    _centerPoint = value;
                    RaisePropertyChanged("CenterPoint");
                }
            }
        }

        public double Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    RaisePropertyChanged("Rotation");
                }
            }
        }

        public double BlendDistance
        {
            get { return _blendDistance; }
            set
            {
                if (_blendDistance != value)
                {
                    _blendDistance = value;
                    RaisePropertyChanged("BlendDistance");
                }
            }
        }

        public bool IsControlInitialized
        {
            get { return _isControlInitialized; }
            set
            {
                if (_isControlInitialized != value)
                {
                    _isControlInitialized = value;
                    RaisePropertyChanged("IsControlInitialized");
                }
            }
        }
        private Common.GLImageView.Views.GLImageView _imageView;
        private Common.Core.Interfaces.ImageView.IImageViewModel _imageViewModel;
        private ToolBarSetOrientationViewModel _toolBarViewModel;
        #endregion

        #region Commands

        private Prism.Commands.DelegateCommand<bool?> _сhangedCommand;
        /// <summary>
        /// Built lazily on first read and reused afterward. Its bool? parameter picks preview
        /// (true), commit (false) or nothing (null).
        /// </summary>
        public Prism.Commands.DelegateCommand<bool?> СhangedCommand
        {
            get
            {
                return _сhangedCommand ??
                       (_сhangedCommand = new Prism.Commands.DelegateCommand<bool?>(ChangedCommandExecute));
            }
        }

        #endregion

        #region ImageView

        public Common.GLImageView.Views.GLImageView ImageView
        {
            get { return _imageView; }

            set
            {
                if (_imageView != value)
                {
                    _imageView = value;
                    RaisePropertyChanged(nameof(ImageView));
                }
            }

        }

        public FrameworkElement ToolbarView
        {
            get => _toolbarView;
            set
            {
                if (Equals(_toolbarView, value))
                    return;
                _toolbarView = value;
                RaisePropertyChanged(nameof(ToolbarView));
            }
        }

        public double ImageControlWidth
        {
            get { return _imageControlWidth; }
            set
            {
                if (_imageControlWidth != value)
                {
                    _imageControlWidth = value;
                    RaisePropertyChanged("ImageControlWidth");
                }
            }
        }

        public double ImageControlHeight
        {
            get { return _imageControlHeight; }
            set
            {
                if (_imageControlHeight != value)
                {
                    _imageControlHeight = value;
                    RaisePropertyChanged("ImageControlHeight");
                }
            }
        }

        #endregion

        #region constructors

        public SetOrientationViewModel(IRenderManager renderManager, Common.GLImageView.Views.GLImageView imageView)
        {
            // The image view must be stored first, because its DataContext is cast on the next
            // line; a DataContext of another type makes that cast throw.
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _imageViewModel = (Common.Core.Interfaces.ImageView.IImageViewModel)ImageView.DataContext;

            _setOrientationModel = new SetOrientationModel(renderManager);
            Init();
        }

        #endregion

        #region public methods

        /// <summary>
        /// A null document leaves everything as is, with no handlers attached. Each call with a
        /// document adds one more handler per event, so calls must alternate with OnNavigateFrom or
        /// every event is handled twice.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            if (document != null)
            {
                _setOrientationModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
                _setOrientationModel.PartImageCurrentChanged += OnPartImageCurrentChanged;
                _setOrientationModel.ImageSizeChanged += OnImageSizeChanged;
                _setOrientationModel.OrientationFromCoreSet += OnOrientationFromCoreSet;
                _setOrientationModel.HorShiftFromCoreSet += OnHorShiftFromCoreSet;
                _setOrientationModel.VertShiftFromCoreSet += OnVertShiftFromCoreSet;
                _setOrientationModel.BlendFromCoreSet += OnBlendFromCoreSet;
                _setOrientationModel.RotationFromCoreSet += OnRotationFromCoreSet;

                // Handlers of both view models are attached before the model receives the
                // document, so any of these events the model raises during NavigateTo already
                // reach them.
                _toolBarViewModel.OnNavigateTo();
                _setOrientationModel.NavigateTo(document);
                // Settings go in last; their StartDraw callback is what later sets
                // IsControlInitialized.
                _imageViewModel.LoadControlSettings(CreateControlSettings());
            }
        }

        /// <summary>
        /// The model is released while the handlers are still attached. The zoom part is cleared
        /// only after detaching, so a later PartImageCurrentChanged can no longer set it again.
        /// </summary>
        public void OnNavigateFrom()
        {
            _setOrientationModel.NavigateFrom();

            _toolBarViewModel.OnNavigateFrom();
            _imageViewModel.ResetControlSettings();

            _setOrientationModel.CurrentLayoutChanged -= OnCurrentLayoutChanged;
            _setOrientationModel.PartImageCurrentChanged -= OnPartImageCurrentChanged;
            _setOrientationModel.ImageSizeChanged -= OnImageSizeChanged;
            _setOrientationModel.OrientationFromCoreSet -= OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet -= OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet -= OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet -= OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet -= OnRotationFromCoreSet;

            _imageViewModel.PartImageZoom = null;
        }
        #endregion

        #region private methods
        private void Init()
        {
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            // Only Sydalin, Sydalin4, DeepSkyStacker and Staxx get a toolbar view; the DataContext
            // below expects one.
            switch (ApplicationHelper.AppInfo.ApplicationID)
            {
                case ApplicationIDEnum.Sydalin:
                case ApplicationIDEnum.Sydalin4:
                case ApplicationIDEnum.DeepSkyStacker:
                case ApplicationIDEnum.Staxx:
                    ToolbarView = new Views.ToolBarSetOrientationSydalinView();
                    break;
            }

            _toolBarViewModel = new ToolBarSetOrientationViewModel(_setOrientationModel);
            ToolbarView.DataContext = _toolBarViewModel;
        }

        /// <summary>
        /// Example: with CenterPoint (12, -3), BlendDistance 5 and Rotation 90, true calls
        /// PreviewUpdateOrientation(12, -3, 5, 90), false calls UpdateOrientation with the same
        /// values, and null does nothing. The values come from the backing fields, so they are
        /// whatever the model events or bindings last stored.
        /// </summary>
        private void ChangedCommandExecute(bool? isPreview)
        {
            if (isPreview.HasValue)
            {
                if (isPreview.Value)
                {
                    _setOrientationModel.PreviewUpdateOrientation(_centerPoint.X, _centerPoint.Y, _blendDistance, _rotation);
                }
                else
                {
                    _setOrientationModel.UpdateOrientation(_centerPoint.X, _centerPoint.Y, _blendDistance, _rotation);
                }
            }  
        }

        /// <summary>
        /// Disables compare and quick compare, starts zoomed to fit, and hands OnStartDraw to the
        /// image view as its StartDraw callback.
        /// </summary>
        private IControlSettings CreateControlSettings()
        {
            return new Common.ImageView.Models.ControlSettings
            {
                ControlType = NavigationToViewEnum.SetOrientation,
                IsCanQuickCompare = false,
                IsCanCompare = false,
                StartZoomMode = ZoomModeEnum.ToFit,
                StartDraw = OnStartDraw
            };
        }

        private void OnCurrentLayoutChanged()
        {
            ReinitControl();
        }

        /// <summary>
        /// Toggling before forcing false guarantees at least one change notification. True goes to
        /// false with one notification, while false goes to true and back with two. Either way the
        /// property ends false until OnStartDraw sets it again.
        /// </summary>
        private void ReinitControl()
        {
            IsControlInitialized = !IsControlInitialized;
            IsControlInitialized = false;
        }

        /// <summary>
        /// Height is assigned before width, so listeners get two separate notifications and may
        /// briefly see the new height with the old width.
        /// </summary>
        private void OnImageSizeChanged(Size size)
        {
            ImageControlHeight = size.Height;
            ImageControlWidth = size.Width;
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            _imageViewModel.PartImageZoom = imageVary;
        }

        /// <summary>
        /// Replaces all four values at once. The single-value handlers below leave the other
        /// coordinate of CenterPoint untouched; for example, a vertical shift of 7 on (4, 2) gives
        /// (4, 7).
        /// </summary>
        private void OnOrientationFromCoreSet(double hShift, double vShift, double blend, double angle)
        {
            CenterPoint = new Point(hShift, vShift);
            BlendDistance = blend;
            Rotation = angle;
        }

        private void OnHorShiftFromCoreSet(double hShift)
        {
            CenterPoint = new Point(hShift, CenterPoint.Y);
        }

        private void OnVertShiftFromCoreSet(double vShift)
        {
            CenterPoint = new Point(CenterPoint.X, vShift);
        }

        private void OnBlendFromCoreSet(double blend)
        {
            BlendDistance = blend;
        }

        private void OnRotationFromCoreSet(double angle)
        {
            Rotation = angle;
        }

        /// <summary>
        /// The point is ignored; only the fact that drawing began matters.
        /// </summary>
        private void OnStartDraw(System.Windows.Point point)
        {
            IsControlInitialized = true;
        }
        #endregion
    }
}
