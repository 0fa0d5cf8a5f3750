/*
 * Connects a crop control (CropInstance) to a CropImageModel. The constructor hands the model a
 * set of delegates, so changes on the model side (ratio mode, pixel size, angle, golden ratio,
 * flip/rotate, reset, crop data) are pushed into the control. Bound property setters send user
 * edits back to the model. When the view loads, LoadCropping reads the document's stored crop and
 * orientation, converts sizes, centre and angle into the flip/rotated frame shown on screen, and
 * passes them to the control before recording the initial adjustment. Leaving the view applies or
 * cancels the crop through the model. The class also places a small size readout near the mouse.
 * CropInstance must be set before any model callback fires, because every callback uses it
 * directly.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using Cropping.Enums;
using Cropping.Interfaces;
using Common.Core.DataModels;
using Common.Core.Models;
using Common.Crop.Models;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.DataModels;
using CropAdjustment = Common.Core.DataModels.CropAdjustment;
using Common.MVVM;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Commands;
using Unity;
using Common.Infrastructure.Enums;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Crop.ViewModels
{
    public class CropImageViewModel : ObservableItem, INavigateAwareAsync, ICropImageViewModel
    {
        /// <summary>
        /// Performance logger created in the constructor; it brackets the launch and the apply
        /// steps with the "Crop &amp; Rotate" labels.
        /// </summary>
        private readonly IPerformanceLogger _logger;
        /// <summary>
        /// Assigned once in the constructor after a null check; every bound setter that reports to
        /// the model uses it.
        /// </summary>
        private CropImageModel _model;
        private const string _instrumentName = "Crop & Rotate";
        /// <summary>
        /// Snapshot taken at the end of LoadCropping and returned to the model through the
        /// GetInitialCropAdjustment delegate; it stays null until the view has loaded.
        /// </summary>
        private CropAdjustment _initialCropAdjustment;
        private BitmapSource _image;
        private int _cropHeightInPixel;
        private int _cropWidthInPixel;
        private double _cropAngle;
        private double _imageAngle;
        /// <summary>
        /// Set by CropAngleIsChanging while an angle is being dragged; CropAngleChanging reads it
        /// to choose between the in-progress call and the final angle call.
        /// </summary>
        private bool _isAngleChanging;
        private bool _isDragRotating;
        private bool _isGoldenRatio;
        /// <summary>
        /// The crop control that receives all model-driven updates; LoadCropping does nothing while
        /// it is null.
        /// </summary>
        private ICrop _cropInstance;
        /// <summary>
        /// Crop centre and top-left location in pixels; they are only stored and notified here and
        /// are read back by GetActualCropAdjustment.
        /// </summary>
        private System.Drawing.Point _cropCenterInPixel;
        private System.Drawing.Point _cropLocationInPixel;
        /// <summary>
        /// Starts as RatioLanscape_3_4, set directly in Init, so construction does not send a mode
        /// change to the model.
        /// </summary>
        private CropRatioEnum _cropRatio;
        private double _customRatioWidth;
        private double _customRatioHeight;
        private PointPositionEnum _currentPosition;
        private Point _currentMousePosition;
        private double _sizeViewerWidth;
        private double _sizeViewerHeight;
        private IRenderManager _renderManager;

        /// <summary>
        /// Replaces the control only when a different instance is assigned, so reassigning the same
        /// control raises no notification.
        /// </summary>
        public ICrop CropInstance
        {
            get => _cropInstance;
            set
            {
                if (_cropInstance != value)
                {
                    _cropInstance = value;
                    RaisePropertyChanged(nameof(CropInstance));
                }
            }
        }

        /// <summary>
        /// Crop height in pixels as seen by the UI. A changed value is stored, announced, and then
        /// reported to the model through CropHeightChanged. An equal value does nothing, so
        /// repeated writes never reach the model.
        /// </summary>
        public int CropHeightInPixel
        {
            get
            {
                return _cropHeightInPixel;
            }
            set
            {
                if (_cropHeightInPixel != value)
                {
                    _cropHeightInPixel = value;
                    RaisePropertyChanged(nameof(CropHeightInPixel));
                    _model.CropHeightChanged(CropHeightInPixel);
                }
            }
        }

        /// <summary>
        /// Crop width in pixels; same flow as the height, with a changed value reported through
        /// CropWidthChanged. GetActualCropAdjustment and TransposedCrop read it.
        /// </summary>
        public int CropWidthInPixel
        {
            get
            {
                return _cropWidthInPixel;
            }
            set
            {
                if (_cropWidthInPixel != value)
                {
                    _cropWidthInPixel = value;
                    RaisePropertyChanged(nameof(CropWidthInPixel));
                    _model.CropWidthChanged(CropWidthInPixel);
                }
            }
        }

        /// <summary>
        /// Crop angle used in the adjustment snapshot. Unlike ImageAngle, setting it only notifies
        /// bindings and does not report to the model.
        /// </summary>
        public double CropAngle
        {
            get
            {
                return _cropAngle;
            }
            set
            {
                if (_cropAngle != value)
                {
                    _cropAngle = value;
                    RaisePropertyChanged(nameof(CropAngle));
                }
            }
        }

        /// <summary>
        /// Angle edited in the UI; a changed value is announced and forwarded to the model through
        /// CropAngleChanged.
        /// </summary>
        public double ImageAngle
        {
            get
            {
                return _imageAngle;
            }
            set
            {
                if (_imageAngle != value)
                {
                    _imageAngle = value;
                    RaisePropertyChanged(nameof(ImageAngle));
                    _model.CropAngleChanged(ImageAngle);
                }
            }
        }

        /// <summary>
        /// True while the crop is being rotated by dragging. It is set from the model's
        /// manipulation callback and switches GetSizeViwerPosition to its second offset table.
        /// </summary>
        public bool IsDragRotating
        {
            get
            {
                return _isDragRotating;
            }
            set
            {
                if (_isDragRotating != value)
                {
                    _isDragRotating = value;
                    RaisePropertyChanged(nameof(IsDragRotating));
                }
            }
        }

        /// <summary>
        /// Golden-ratio flag. Both the UI and the model callback CropIsGoldenRatioChanged write it
        /// through this setter, so a value that differs is also reported back to the model through
        /// CropIsGoldenRatioChanged.
        /// </summary>
        public bool IsGoldenRatio
        {
            get
            {
                return _isGoldenRatio;
            }
            set
            {
                if (_isGoldenRatio != value)
                {
                    _isGoldenRatio = value;
                    RaisePropertyChanged(nameof(IsGoldenRatio));
                    _model.CropIsGoldenRatioChanged(IsGoldenRatio);
                }
            }
        }

        public System.Drawing.Point CropCenterInPixel
        {
            get => _cropCenterInPixel;

            set
            {
                if (_cropCenterInPixel != value)
                {
                    _cropCenterInPixel = value;

                    RaisePropertyChanged(nameof(CropCenterInPixel));
                }
            }
        }

        public System.Drawing.Point CropLocationInPixel
        {
            get => _cropLocationInPixel;

            set
            {
                if (_cropLocationInPixel != value)
                {
                    _cropLocationInPixel = value;

                    RaisePropertyChanged(nameof(CropLocationInPixel));
                }
            }
        }

        /// <summary>
        /// Image currently shown. Its setter is private, and it is assigned only in LoadCropping
        /// when the document has no stored crop.
        /// </summary>
        public BitmapSource Image
        {
            get => _image;

            private set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(nameof(Image));
                }
            }
        }

        /// <summary>
        /// Selected ratio. A change is turned into a CropMode through GetCropMode and sent to the
        /// model together with the current custom width and height. Changing the custom values
        /// later does not resend the mode, so they must be set before switching to Custom. Example:
        /// RatioPortrait_5_7 is sent as CropModeEnum.RatioLanscape_5_7, because GetCropMode folds
        /// each landscape/portrait pair into one mode.
        /// </summary>
        public CropRatioEnum CropRatio
        {
            get => _cropRatio;
            set
            {
                if (_cropRatio != value)
                {
                    _cropRatio = value;
                    RaisePropertyChanged(nameof(CropRatio));
                    CropMode cropMode = new CropMode(GetCropMode(CropRatio), CustomRatioWidth, CustomRatioHeight);
                    _model.CropModeChanged(cropMode);
                }
            }
        }

        /// <summary>
        /// Custom ratio width; it is only stored and announced, and the model sees it the next time
        /// CropRatio changes.
        /// </summary>
        public double CustomRatioWidth
        {
            get => _customRatioWidth;
            set
            {
                if (_customRatioWidth != value)
                {
                    _customRatioWidth = value;
                    RaisePropertyChanged(nameof(CustomRatioWidth));
                }
            }
        }

        /// <summary>
        /// Custom ratio height; like the width, it reaches the model only through the CropMode
        /// built when CropRatio changes.
        /// </summary>
        public double CustomRatioHeight
        {
            get => _customRatioHeight;
            set
            {
                if (_customRatioHeight != value)
                {
                    _customRatioHeight = value;
                    RaisePropertyChanged(nameof(CustomRatioHeight));
                }
            }
        }

        /// <summary>
        /// Текущая позиция курсора
        /// </summary>
        public PointPositionEnum CurrentPosition
        {
            // Besides its own notification, a change also refreshes SizeViewerVisibility, because
            // that value is derived from this position.
            get => _currentPosition;
            set
            {
                if (_currentPosition != value)
                {
                    _currentPosition = value;
                    RaisePropertyChanged(nameof(CurrentPosition));
                    RaisePropertyChanged(nameof(SizeViewerVisibility));
                }
            }
        }

        /// <summary>
        /// Текущая позиция мыши
        /// </summary>
        public Point CurrentMousePosition
        {
            // Also refreshes SizeViwerPosition, which is computed from the mouse position, so the
            // size readout follows the cursor.
            get => _currentMousePosition;
            set
            {
                if (_currentMousePosition != value)
                {
                    _currentMousePosition = value;
                    RaisePropertyChanged(nameof(CurrentMousePosition));
                    RaisePropertyChanged(nameof(SizeViwerPosition));
                }
            }
        }

        /// <summary>
        /// Ширина области размера кропа
        /// </summary>
        public double SizeViewerWidth
        {
            // Set to 123 in Init; it is used as the horizontal unit for the offsets in
            // GetSizeViwerPosition.
            get => _sizeViewerWidth;
            set
            {
                if (_sizeViewerWidth != value)
                {
                    _sizeViewerWidth = value;
                    RaisePropertyChanged(nameof(SizeViewerWidth));
                }
            }
        }

        /// <summary>
        /// Высота области размера кропа
        /// </summary>
        public double SizeViewerHeight
        {
            // Set to 27 in Init; it is used as the vertical unit for the offsets in
            // GetSizeViwerPosition and also shifts some X offsets.
            get => _sizeViewerHeight;
            set
            {
                if (_sizeViewerHeight != value)
                {
                    _sizeViewerHeight = value;
                    RaisePropertyChanged(nameof(SizeViewerHeight));
                }
            }
        }

        /// <summary>
        /// Видимость вьювера размера
        /// </summary>
        public Visibility SizeViewerVisibility
        {
            // Collapsed when the cursor position is None and Visible for any other position.
            get => CurrentPosition != PointPositionEnum.None ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Позиция вьювера размера
        /// </summary>
        public Point SizeViwerPosition
        {
            // Computed on each read from the mouse position, the current handle position and the
            // drag state; nothing is cached.
            get => GetSizeViwerPosition();
        }

        private DelegateCommand _loadedCommand;
        /// <summary>
        /// Created on first access and reused afterwards; running it sets up the model defaults and
        /// then loads the crop.
        /// </summary>
        public DelegateCommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new DelegateCommand(LoadedCommandExecute));

        /// <summary>
        /// Marks this constructor for Unity injection.
        /// </summary>
        [InjectionConstructor]
        public CropImageViewModel(IRenderManager renderManager,
            ILayersManager layersManager,
            CropImageModel model,
            IUIController uiController)
        {
            // Order matters: the model is checked for null before any delegate is assigned, and
            // Init runs after the wiring so its setters can safely reach the model.
            _logger = LoggersFactory.CreatePerformanceLogger();
            _renderManager = renderManager;
            _model = model.OrThrowIfNull(nameof(model));
            // Each delegate lets the model push a change into this view model, and from here into
            // CropInstance. The golden-ratio hook is wired to CropIsGoldenRatioChanged.
            _model.RotateCrop = RotateCrop;
            _model.CropModeChanging = CropModeChanging;
            _model.CropWidthChanging = CropWidthChanging;
            _model.CropHeightChanging = CropHeightChanging;
            _model.CropIsGoldenRatioChanging = CropIsGoldenRatioChanged;
            _model.CropAngleChanging = CropAngleChanging;
            _model.CropAngleIsChanging = CropAngleIsChanging;
            _model.GetActualCropAdjustment = GetActualCropAdjustment;
            // The model reads the snapshot taken at load time through this lambda; it returns null
            // until LoadCropping has finished.
            _model.GetInitialCropAdjustment = () => _initialCropAdjustment;
            _model.ResetCrop = ResetCrop;
            _model.FlipRotateChanged = FlipRotateChanged;
            _model.FlipRotateReseted = FlipRotateReseted;
            _model.CropAngleManipulationChanged = OnCropAngleManipulationChanged;
            _model.CropChanged = OnCropChanged;
            Init();
        }

        /// <summary>
        /// Applies a crop adjustment coming from the model. The image size and crop size are
        /// converted for the document's orientation, and the centre is mapped from stored image
        /// coordinates to the point seen on screen. The angle is adjusted for the orientation, and
        /// all four values are sent to the control. If no flip/rotate info is stored, Rotate_0 is
        /// used.
        /// </summary>
        private void OnCropChanged(CropAdjustment cropAdjustment)
        {
            IImageDocument imageDocument = _model.GetImageDocument();

            ImageOrientationEnum orientation = imageDocument.ImageStorage.FlipRotateInfo
                   ?.GetImageOrientation() ?? ImageOrientationEnum.Rotate_0;

            Size fullImageSize = MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation);

            Size cropSize = MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, orientation);

            System.Drawing.Point cropCenter = MiplFlipRotateHelper.GetVisualPoint(cropAdjustment.CropCenter, 
                imageDocument.ImageStorage.ImageInfo.ImageSize, 
                orientation);

            double cropAngle = _model.GetFlipRotateAngle(cropAdjustment.CropAngle, orientation);

            CropInstance.SetImageData(fullImageSize, cropSize, cropAngle, cropCenter);
        }

        /// <summary>
        /// Passes default setup to the model; the load command calls it before LoadCropping.
        /// </summary>
        public void InitDefaultSettings()
        {
            _model.InitDefaultSettings();
        }

        /// <summary>
        /// Writes the ratio field directly so no CropMode is sent to the model. The size-viewer
        /// dimensions go through their setters, so bindings see 123 by 27.
        /// </summary>
        private void Init()
        {
            _cropRatio = CropRatioEnum.RatioLanscape_3_4;
            SizeViewerWidth = 123;
            SizeViewerHeight = 27;
        }

        /// <summary>
        /// Mirrors the model's drag-rotation state into IsDragRotating, which changes where the
        /// size readout is placed.
        /// </summary>
        private void OnCropAngleManipulationChanged(bool isManipulate)
        {
            IsDragRotating = isManipulate;
        }

        /// <summary>
        /// After flip/rotate is reset, reloads the uncropped image into the control, sized for the
        /// document's current orientation. It waits synchronously for GetImageWithoutCrop and does
        /// nothing if the image or the document is null.
        /// </summary>
        private void FlipRotateReseted()
        {
            ImageVary image = _model.GetImageWithoutCrop().Result;

            IImageDocument imageDocument = _model.GetImageDocument();

            if (image != null && imageDocument != null)
            {
                ImageOrientationEnum orientation = imageDocument.ImageStorage.FlipRotateInfo
                       ?.GetImageOrientation() ?? ImageOrientationEnum.Rotate_0;

                CropInstance.SetImage(image.Image, MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation));
            }
        }

        /// <summary>
        /// Applies a new flip/rotate state. Only the difference from the previous state
        /// (FlipRotateDiff) is applied to the control's current source image. The crop size is
        /// swapped or kept by that difference, and the crop centre is mapped using the image size
        /// from before the difference. The angle uses the full orientation, and the new image size
        /// uses the full orientation too. The crop values come from the current bound properties,
        /// so they must reflect the control's state before the flip.
        /// </summary>
        private void FlipRotateChanged(FlipRotateInfo flipRotateInfo)
        {
            BitmapSource image = CropInstance.GetSourceImage();
            Size imagePixelSize = _model.GetImageDocument().ImageStorage.ImageInfo.ImageSize;

            ImageOrientationEnum orientation = flipRotateInfo.GetImageOrientation();
            ImageOrientationEnum flipRotateDiff = flipRotateInfo.FlipRotateDiff;

            CropAdjustment cropAdjustment = GetActualCropAdjustment();

            Size fullImageSize = MiplFlipRotateHelper.GetFlipRotateSize(imagePixelSize, orientation);
            BitmapSource fullImageWithAppliedHorizontalManualFlipRotate =
                FlipRotateHelper.ApplyFlipRotateTransform(image, new FlipRotateInfo(flipRotateDiff));

            Size cropSize = MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, flipRotateDiff);
            Size fullImageSizeBeforeFlipRotate = FlipRotateHelper.GetSizeBeforeFlipRotate(fullImageSize, flipRotateDiff);
            System.Drawing.Point cropCenter = MiplFlipRotateHelper.GetVisualPoint(cropAdjustment.CropCenter,
                                fullImageSizeBeforeFlipRotate, flipRotateDiff);
            double cropAngle = _model.GetFlipRotateAngle(cropAdjustment.CropAngle, orientation);

            CropInstance.SetImageAndImageData(fullImageWithAppliedHorizontalManualFlipRotate, fullImageSize, cropSize, cropAngle, cropCenter);
        }

        /// <summary>
        /// Turns a UI ratio into the model's mode. Free, both 3_4 variants, Square and Custom map
        /// one to one. Each other landscape/portrait pair folds to a single mode, and any unlisted
        /// value becomes Free.
        /// </summary>
        private CropModeEnum GetCropMode(CropRatioEnum cropRatio)
        {
            switch (cropRatio)
            {
                case CropRatioEnum.Free:
                    return CropModeEnum.Free;
                case CropRatioEnum.RatioLanscape_3_4:
                    return CropModeEnum.RatioLanscape_3_4;
                case CropRatioEnum.RatioPortrait_3_4:
                    return CropModeEnum.RatioPortrait_3_4;

                case CropRatioEnum.RatioLanscape_4_6:
                case CropRatioEnum.RatioPortrait_4_6:
                    return CropModeEnum.RatioLanscape_4_6;

                case CropRatioEnum.RatioLanscape_3_5:
                case CropRatioEnum.RatioPortrait_3_5:
                    return CropModeEnum.RatioLanscape_3_5;

                case CropRatioEnum.RatioLanscape_2_3:
                case CropRatioEnum.RatioPortrait_2_3:
                    return CropModeEnum.RatioLanscape_2_3;

                case CropRatioEnum.RatioLanscape_5_7:
                case CropRatioEnum.RatioPortrait_5_7:
                    return CropModeEnum.RatioLanscape_5_7;

                case CropRatioEnum.RatioLanscape_10_14:
                case CropRatioEnum.RatioPortrait_10_14:
                    return CropModeEnum.RatioLanscape_10_14;

                case CropRatioEnum.RatioLanscape_14_18:
                case CropRatioEnum.RatioPortrait_14_18:
                    return CropModeEnum.RatioPortrait_14_18;

                case CropRatioEnum.RatioLanscape_11_14:
                case CropRatioEnum.RatioPortrait_11_14:
                    return CropModeEnum.RatioPortrait_11_14;

                case CropRatioEnum.RatioLanscape_6_8:
                case CropRatioEnum.RatioPortrait_6_8:
                    return CropModeEnum.RatioPortrait_6_8;

                case CropRatioEnum.RatioLanscape_16_19:
                case CropRatioEnum.RatioPortrait_16_19:
                    return CropModeEnum.RatioLanscape_16_19;

                case CropRatioEnum.RatioLanscape_8_10:
                case CropRatioEnum.RatioPortrait_8_10:
                    return CropModeEnum.RatioPortrait_8_10;

                case CropRatioEnum.Square:
                    return CropModeEnum.Square;

                case CropRatioEnum.Custom:
                    return CropModeEnum.Custom;
                default:
                    return CropModeEnum.Free;
            }
        }

        /// <summary>
        /// Reverse of GetCropMode, used when the model changes the mode. Free, the 3_4 modes,
        /// RatioLanscape_4_6, RatioLanscape_3_5, Square and Custom map directly. Any other mode is
        /// resolved by the image's orientation from IsLandscapeImage. The chosen ratio and the
        /// mode's custom width and height are then sent to the control, not to CropRatio.
        /// </summary>
        private void CropModeChanging(CropMode cropMode)
        {
            CropRatioEnum crop;

            switch(cropMode.Mode)
            {
                case CropModeEnum.Free:
                    crop = CropRatioEnum.Free;
                    break;

                case CropModeEnum.RatioLanscape_3_4:
                    crop = CropRatioEnum.RatioLanscape_3_4;
                    break;

                case CropModeEnum.RatioPortrait_3_4:
                    crop = CropRatioEnum.RatioPortrait_3_4;
                    break;

                case CropModeEnum.RatioLanscape_4_6:
                    crop = CropRatioEnum.RatioLanscape_4_6;
                    break;

                case CropModeEnum.RatioLanscape_3_5:
                    crop = CropRatioEnum.RatioLanscape_3_5;
                    break;

                case CropModeEnum.Square:
                    crop = CropRatioEnum.Square;
                    break;

                case CropModeEnum.Custom:
                    crop = CropRatioEnum.Custom;
                    break;

                default:
                    // A null result means a square image or no document, so the mode is kept as
                    // given. True picks the landscape variant of each pair, and false picks the
                    // portrait variant. Example: RatioPortrait_5_7 on a 4000 by 3000 image with no
                    // orientation change gives RatioLanscape_5_7.
                    bool? isChangedLandscape = IsLandscapeImage();
                    if (isChangedLandscape == null)
                    {
                        switch (cropMode.Mode)
                        {
                            case CropModeEnum.RatioLanscape_2_3:
                                crop = CropRatioEnum.RatioLanscape_2_3;
                                break;
                            case CropModeEnum.RatioLanscape_5_7:
                                crop = CropRatioEnum.RatioLanscape_5_7;
                                break;
                            case CropModeEnum.RatioLanscape_10_14:
                                crop = CropRatioEnum.RatioLanscape_10_14;
                                break;
                            case CropModeEnum.RatioLanscape_14_18:
                                crop = CropRatioEnum.RatioLanscape_14_18;
                                break;
                            case CropModeEnum.RatioLanscape_11_14:
                                crop = CropRatioEnum.RatioLanscape_11_14;
                                break;
                            case CropModeEnum.RatioLanscape_6_8:
                                crop = CropRatioEnum.RatioLanscape_6_8;
                                break;
                            case CropModeEnum.RatioLanscape_16_19:
                                crop = CropRatioEnum.RatioLanscape_16_19;
                                break;
                            case CropModeEnum.RatioPortrait_8_10:
                                crop = CropRatioEnum.RatioPortrait_8_10;
                                break;
                            case CropModeEnum.RatioPortrait_16_19:
                                crop = CropRatioEnum.RatioPortrait_16_19;
                                break;
                            case CropModeEnum.RatioPortrait_6_8:
                                crop = CropRatioEnum.RatioPortrait_6_8;
                                break;
                            case CropModeEnum.RatioPortrait_11_14:
                                crop = CropRatioEnum.RatioPortrait_11_14;
                                break;
                            case CropModeEnum.RatioPortrait_14_18:
                                crop = CropRatioEnum.RatioPortrait_14_18;
                                break;
                            case CropModeEnum.RatioPortrait_10_14:
                                crop = CropRatioEnum.RatioPortrait_10_14;
                                break;
                            case CropModeEnum.RatioPortrait_5_7:
                                crop = CropRatioEnum.RatioPortrait_5_7;
                                break;
                            case CropModeEnum.RatioPortrait_2_3:
                                crop = CropRatioEnum.RatioPortrait_2_3;
                                break;
                            // A mode outside this list falls back to Free.
                            default:
                                crop = CropRatioEnum.Free;
                                break;
                        }
                    }
                    else if (isChangedLandscape.GetValueOrDefault())
                    {
                        switch (cropMode.Mode)
                        {
                            case CropModeEnum.RatioLanscape_2_3:
                            case CropModeEnum.RatioPortrait_2_3:
                                crop = CropRatioEnum.RatioLanscape_2_3;
                                break;
                            case CropModeEnum.RatioLanscape_5_7:
                            case CropModeEnum.RatioPortrait_5_7:
                                crop = CropRatioEnum.RatioLanscape_5_7;
                                break;
                            case CropModeEnum.RatioLanscape_10_14:
                            case CropModeEnum.RatioPortrait_10_14:
                                crop = CropRatioEnum.RatioLanscape_10_14;
                                break;
                            case CropModeEnum.RatioLanscape_14_18:
                            case CropModeEnum.RatioPortrait_14_18:
                                crop = CropRatioEnum.RatioLanscape_14_18;
                                break;
                            case CropModeEnum.RatioLanscape_11_14:
                            case CropModeEnum.RatioPortrait_11_14:
                                crop = CropRatioEnum.RatioLanscape_11_14;
                                break;
                            case CropModeEnum.RatioLanscape_6_8:
                            case CropModeEnum.RatioPortrait_6_8:
                                crop = CropRatioEnum.RatioLanscape_6_8;
                                break;
                            case CropModeEnum.RatioLanscape_16_19:
                            case CropModeEnum.RatioPortrait_16_19:
                                crop = CropRatioEnum.RatioLanscape_16_19;
                                break;
                            case CropModeEnum.RatioPortrait_8_10:
                                crop = CropRatioEnum.RatioLanscape_8_10;
                                break;
                            // In the landscape branch, RatioPortrait_8_10 is turned into
                            // RatioLanscape_8_10; a mode not listed here becomes Free.
                            default:
                                crop = CropRatioEnum.Free;
                                break;
                        }
                    }
                    else
                    {
                        switch (cropMode.Mode)
                        {
                            case CropModeEnum.RatioLanscape_2_3:
                            case CropModeEnum.RatioPortrait_2_3:
                                crop = CropRatioEnum.RatioPortrait_2_3;
                                break;
                            case CropModeEnum.RatioLanscape_5_7:
                            case CropModeEnum.RatioPortrait_5_7:
                                crop = CropRatioEnum.RatioPortrait_5_7;
                                break;
                            case CropModeEnum.RatioLanscape_10_14:
                            case CropModeEnum.RatioPortrait_10_14:
                                crop = CropRatioEnum.RatioPortrait_10_14;
                                break;
                            case CropModeEnum.RatioLanscape_14_18:
                            case CropModeEnum.RatioPortrait_14_18:
                                crop = CropRatioEnum.RatioPortrait_14_18;
                                break;
                            case CropModeEnum.RatioLanscape_11_14:
                            case CropModeEnum.RatioPortrait_11_14:
                                crop = CropRatioEnum.RatioPortrait_11_14;
                                break;
                            case CropModeEnum.RatioLanscape_6_8:
                            case CropModeEnum.RatioPortrait_6_8:
                                crop = CropRatioEnum.RatioPortrait_6_8;
                                break;
                            case CropModeEnum.RatioLanscape_16_19:
                            case CropModeEnum.RatioPortrait_16_19:
                                crop = CropRatioEnum.RatioPortrait_16_19;
                                break;
                            case CropModeEnum.RatioPortrait_8_10:
                                crop = CropRatioEnum.RatioPortrait_8_10;
                                break;
                            // In the portrait branch every listed mode becomes its portrait ratio;
                            // a mode not listed here becomes Free.
                            default:
                                crop = CropRatioEnum.Free;
                                break;
                        }
                    }
                    break;
            }
            
            // Uses the mode's own custom size, not the CustomRatio properties.
            CropInstance.SetCropRatio(crop, cropMode.CustomModeWidth, cropMode.CustomModeHeight);
        }

        /// <summary>
        /// Turns the crop by 90 degrees. Each landscape ratio swaps to its portrait twin and back,
        /// and Square stays Square, so nothing is sent for it. Free, Custom and any unlisted ratio
        /// fall into the Free result, which also swaps the pixel width and height. Example: Custom
        /// becomes Free, is sent to the control because it differs, and then is transposed.
        /// </summary>
        private void RotateCrop()
        {
            bool isTransposed = false;
            CropRatioEnum rotatedCrop;
            switch (CropRatio)
            {
                case CropRatioEnum.Free:
                    rotatedCrop = CropRatioEnum.Free;
                    break;
                case CropRatioEnum.RatioLanscape_3_4:
                    rotatedCrop = CropRatioEnum.RatioPortrait_3_4;
                    break;
                case CropRatioEnum.RatioPortrait_3_4:
                    rotatedCrop = CropRatioEnum.RatioLanscape_3_4;
                    break;
                case CropRatioEnum.RatioLanscape_4_6:
                    rotatedCrop = CropRatioEnum.RatioPortrait_4_6;
                    break;
                case CropRatioEnum.RatioPortrait_4_6:
                    rotatedCrop = CropRatioEnum.RatioLanscape_4_6;
                    break;
                case CropRatioEnum.RatioLanscape_3_5:
                    rotatedCrop = CropRatioEnum.RatioPortrait_3_5;
                    break;
                case CropRatioEnum.RatioPortrait_3_5:
                    rotatedCrop = CropRatioEnum.RatioLanscape_3_5;
                    break;
                case CropRatioEnum.RatioLanscape_2_3:
                    rotatedCrop = CropRatioEnum.RatioPortrait_2_3;
                    break;
                case CropRatioEnum.RatioPortrait_2_3:
                    rotatedCrop = CropRatioEnum.RatioLanscape_2_3;
                    break;
                case CropRatioEnum.RatioLanscape_5_7:
                    rotatedCrop = CropRatioEnum.RatioPortrait_5_7;
                    break;
                case CropRatioEnum.RatioPortrait_5_7:
                    rotatedCrop = CropRatioEnum.RatioLanscape_5_7;
                    break;
                case CropRatioEnum.RatioLanscape_10_14:
                    rotatedCrop = CropRatioEnum.RatioPortrait_10_14;
                    break;
                case CropRatioEnum.RatioPortrait_10_14:
                    rotatedCrop = CropRatioEnum.RatioLanscape_10_14;
                    break;
                case CropRatioEnum.RatioLanscape_14_18:
                    rotatedCrop = CropRatioEnum.RatioPortrait_14_18;
                    break;
                case CropRatioEnum.RatioPortrait_14_18:
                    rotatedCrop = CropRatioEnum.RatioLanscape_14_18;
                    break;
                case CropRatioEnum.RatioLanscape_11_14:
                    rotatedCrop = CropRatioEnum.RatioPortrait_11_14;
                    break;
                case CropRatioEnum.RatioPortrait_11_14:
                    rotatedCrop = CropRatioEnum.RatioLanscape_11_14;
                    break;
                case CropRatioEnum.RatioLanscape_6_8:
                    rotatedCrop = CropRatioEnum.RatioPortrait_6_8;
                    break;
                case CropRatioEnum.RatioPortrait_6_8:
                    rotatedCrop = CropRatioEnum.RatioLanscape_6_8;
                    break;
                case CropRatioEnum.RatioLanscape_16_19:
                    rotatedCrop = CropRatioEnum.RatioPortrait_16_19;
                    break;
                case CropRatioEnum.RatioPortrait_16_19:
                    rotatedCrop = CropRatioEnum.RatioLanscape_16_19;
                    break;
                case CropRatioEnum.RatioLanscape_8_10:
                    rotatedCrop = CropRatioEnum.RatioPortrait_8_10;
                    break;
                case CropRatioEnum.RatioPortrait_8_10:
                    rotatedCrop = CropRatioEnum.RatioLanscape_8_10;
                    break;
                case CropRatioEnum.Square:
                    rotatedCrop = CropRatioEnum.Square;
                    break;
                default:
                    rotatedCrop = CropRatioEnum.Free;
                    break;
            }
            if (rotatedCrop == CropRatioEnum.Free)
            {
                isTransposed = true;
            }
            if (CropRatio != rotatedCrop)
            {
                // NaN is passed for the custom width and height because a rotated fixed ratio does
                // not use them.
                CropInstance.SetCropRatio(rotatedCrop, double.NaN, double.NaN);
            }
            if (isTransposed)
            {
                TransposedCrop();
            }
        }

        /// <summary>
        /// Swaps the crop's pixel width and height in the control. The width is read first, so the
        /// height step uses the original width even if the width call updates the bound properties.
        /// Example: with 800 by 600, the control is asked for width 600 and then height 800.
        /// </summary>
        private void TransposedCrop()
        {
            int widthChanged = CropWidthInPixel;
            CropWidthChanging(CropHeightInPixel);

            int heightChanged = widthChanged;
            CropHeightChanging(heightChanged);
        }

        /// <summary>
        /// While an angle drag is in progress (_isAngleChanging), the angle is sent as an
        /// in-progress update; otherwise it is set as the final angle.
        /// </summary>
        private void CropAngleChanging(double angle)
        {
            if (_isAngleChanging)
            {
                CropInstance.SetImageAngleProcessing(angle);
                return;
            }
            CropInstance.SetImageAngle(angle);
        }

        /// <summary>
        /// Stores the drag flag that CropAngleChanging reads and tells the control whether rotation
        /// is in progress.
        /// </summary>
        private void CropAngleIsChanging(bool isChanging)
        {
            _isAngleChanging = isChanging;
            CropInstance.SetIsRotating(_isAngleChanging);
        }

        /// <summary>
        /// Forwards a width from the model to the control; it does not change CropWidthInPixel
        /// directly.
        /// </summary>
        private void CropWidthChanging(int width)
        {
            CropInstance.SetCropPixelWidth(width);
        }

        /// <summary>
        /// Forwards a height from the model to the control; it does not change CropHeightInPixel
        /// directly.
        /// </summary>
        private void CropHeightChanging(int height)
        {
            CropInstance.SetCropPixelHeight(height);
        }

        /// <summary>
        /// Updates the bound flag first, which reports a changed value back to the model, and then
        /// tells the control.
        /// </summary>
        private void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            IsGoldenRatio = isGoldenRatio;
            CropInstance.SetGoldenRatio(isGoldenRatio);
        }

        /// <summary>
        /// Builds a new adjustment from the current bound properties. It uses CropAngle, not
        /// ImageAngle, and the size is built from width and height in that order. The result is
        /// used as the live value for flip/rotate and, at load time, as the initial snapshot.
        /// </summary>
        private CropAdjustment GetActualCropAdjustment()
        {
            return new CropAdjustment
            {
                CropAngle = CropAngle,
                CropCenter = CropCenterInPixel,
                CropSize = new Size(CropWidthInPixel, CropHeightInPixel),
                CropLocation = CropLocationInPixel
            };
        }

        /// <summary>
        /// Model defaults must be in place before LoadCropping reads the document and configures
        /// the control.
        /// </summary>
        private void LoadedCommandExecute()
        {
            InitDefaultSettings();
            LoadCropping();
        }

        /// <summary>
        /// Prepares the control when the view loads. If the document already holds a crop
        /// adjustment, the uncropped image is loaded, waiting synchronously on the task. The stored
        /// size, centre and angle are then converted for the orientation and applied. With no
        /// stored crop, the currently rendered image is shown as is, at the orientation's full
        /// size. Either way, the initial snapshot is taken only after the control has been
        /// configured.
        /// </summary>
        private void LoadCropping()
        {
            IImageDocument imageDocument = _model.GetImageDocument();
            if (CropInstance == null || imageDocument == null)
            {
                // Nothing is configured and no initial snapshot is taken if the control or the
                // document is missing.
                return;
            }

            BitmapSource currentImage = _renderManager.GetImageCurrent().Image;
            ICropAdjustment cropAdjustment = imageDocument.ImageStorage.CropAdjustment;
            ImageOrientationEnum orientation = imageDocument.ImageStorage.FlipRotateInfo
                   ?.GetImageOrientation() ?? ImageOrientationEnum.Rotate_0;

            if (cropAdjustment != null)
            {
                ImageVary imageWithoutCrop = _model.GetImageWithoutCrop().Result;
                if (imageWithoutCrop != null)
                {
                    // If the uncropped image is unavailable, the control keeps its current image,
                    // but the crop data below is still applied.
                    CropInstance.UpdateImage(imageWithoutCrop.Image);
                }

                double cropAngle = _model.GetFlipRotateAngle(cropAdjustment.CropAngle, orientation);

                CropInstance.SetImageData(MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation),
                    MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, orientation), 
                    cropAngle,
                    MiplFlipRotateHelper.GetVisualPoint(cropAdjustment.CropCenter, imageDocument.ImageStorage.ImageInfo.ImageSize, orientation));
            }
            else
            {
                Image = currentImage;
                CropInstance.SetImage(currentImage, MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation));

            }
            // Captured from the bound properties, so it holds whatever values they have at this
            // point after setup.
            _initialCropAdjustment = GetActualCropAdjustment();
            _logger.WriteLogEnd("Crop & Rotate Launch");
        }

        /// <summary>
        /// Asks the control to restore its default crop data.
        /// </summary>
        private void ResetCrop()
        {
            CropInstance.ResetImageData();
        }

        /// <summary>
        /// Builds a System.Drawing.Size from the bitmap's pixel dimensions.
        /// </summary>
        private Size GetImagePixelSize(BitmapSource image)
        {
            return new Size(image.PixelWidth, image.PixelHeight);
        }

        /// <summary>
        /// Hands the document to the model synchronously and returns an already completed task.
        /// </summary>
        public Task OnNavigateToAsync(IImageDocument document)
        {
            _model.NavigateTo(document);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows progress and then either applies the crop and reports the chosen mode, or reports
        /// a cancel when the model says no crop is possible. A cancelled crop is caught and treated
        /// as finished, so progress is hidden and NavigateFrom still runs. Any other exception
        /// leaves the method before those steps.
        /// </summary>
        public async Task OnNavigateFromAsync()
        {
            _logger.WriteLogStart("Crop & Rotate Apply");
            _model.RaiseShowCropProgress();
            try
            {
                if (_model.CanCrop())
                {
                    await _model.CropImage();
                    _model.SendAnalyticsApply(GetCropMode(CropRatio));
                }
                else
                {
                    _model.SendAnalyticsCancel();
                }
            }
            catch (OperationCanceledException)
            {
            }
            _model.RaiseHideCropProgress();
            _model.NavigateFrom();
            _logger.WriteLogEnd("Crop & Rotate Apply");
        }

        /// <summary>
        /// Works out whether the image looks landscape on screen. It is true when the stored width
        /// is greater than the height and false when it is smaller. A square image or a missing
        /// document gives null. An orientation change inverts a known answer, so a 4000 by 3000
        /// image rotated this way reports false. A null answer stays null.
        /// </summary>
        private bool? IsLandscapeImage()
        {
            bool? isLandscape = null;
            IImageDocument document = _model.GetImageDocument();
            if (document != null)
            {
                var imgInfo = document.ImageStorage.ImageInfo;
                if (imgInfo.ImageSize.Width > imgInfo.ImageSize.Height)
                    isLandscape = true;
                else if (imgInfo.ImageSize.Width < imgInfo.ImageSize.Height)
                    isLandscape = false;
                
                FlipRotateInfo flipRotateInfo = document.ImageStorage.FlipRotateInfo;
                if (flipRotateInfo != null && flipRotateInfo.IsOrientationChanged() && isLandscape != null)
                {
                    isLandscape = !isLandscape.GetValueOrDefault();
                }
            }
            return isLandscape;
        }

        /// <summary>
        /// Возвращает координаты вьювера размера
        /// </summary>
        private Point GetSizeViwerPosition()
        {
            Point sizeRectPoint;
            // Offsets place the readout beside the handle the cursor is on, using height 27 and
            // width 123. Example outside a drag: TopLeft gives (-123 - 13.5, 13.5) = (-136.5,
            // 13.5), so a mouse at (200, 100) puts the readout at (63.5, 113.5). The Bottom
            // positions move up by 27 * 3 / 2 = 40.5.
            if (!IsDragRotating)
            {
                switch (CurrentPosition)
                {
                    case PointPositionEnum.Center:
                        sizeRectPoint = new Point(SizeViewerHeight / 2, SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.Top:
                        sizeRectPoint = new Point(-SizeViewerWidth / 2, SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.TopLeft:
                        sizeRectPoint = new Point(-SizeViewerWidth - SizeViewerHeight / 2, SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.Left:
                        sizeRectPoint = new Point(-SizeViewerWidth - SizeViewerHeight / 2, -SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.BottomLeft:
                        sizeRectPoint = new Point(-SizeViewerWidth - SizeViewerHeight / 2, -SizeViewerHeight * 3 / 2);
                        break;
                    case PointPositionEnum.Bottom:
                        sizeRectPoint = new Point(-SizeViewerWidth / 2, -SizeViewerHeight * 3 / 2);
                        break;
                    case PointPositionEnum.BottomRight:
                        sizeRectPoint = new Point(SizeViewerHeight / 2, -SizeViewerHeight * 3 / 2);
                        break;
                    case PointPositionEnum.Right:
                        sizeRectPoint = new Point(SizeViewerHeight / 2, -SizeViewerHeight / 2);
                        break;
                    default:
                        sizeRectPoint = new Point();
                        break;
                }
            }
            else
            {
                // During drag rotation a second table is used. Example: Center gives (27, 0), and
                // BottomRight gives (27, -54).
                switch (CurrentPosition)
                {
                    case PointPositionEnum.Center:
                        sizeRectPoint = new Point(SizeViewerHeight, 0);
                        break;
                    case PointPositionEnum.Top:
                        sizeRectPoint = new Point(-SizeViewerWidth / 2 + SizeViewerHeight / 2, 0);
                        break;
                    case PointPositionEnum.TopLeft:
                        sizeRectPoint = new Point(-SizeViewerWidth, 0);
                        break;
                    case PointPositionEnum.Left:
                        sizeRectPoint = new Point(-SizeViewerWidth - SizeViewerHeight / 2, -SizeViewerHeight);
                        break;
                    case PointPositionEnum.BottomLeft:
                        sizeRectPoint = new Point(-SizeViewerWidth, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.Bottom:
                        sizeRectPoint = new Point(-SizeViewerWidth / 2 + SizeViewerHeight / 2, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.BottomRight:
                        sizeRectPoint = new Point(SizeViewerHeight, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.Right:
                        sizeRectPoint = new Point(SizeViewerHeight, -SizeViewerHeight);
                        break;
                    default:
                        sizeRectPoint = new Point();
                        break;
                }
            }
            // Point is a struct, so Offset changes only this local copy and CurrentMousePosition
            // is left unchanged.
            var point = CurrentMousePosition;
            point.Offset(sizeRectPoint.X, sizeRectPoint.Y);
            return point;
        }
    }
}
