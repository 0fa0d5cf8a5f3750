/*
 * Shows the metadata of the currently selected image (file name, date, size, camera settings and
 * white balance) as bindable properties, and tracks whether the info panel is visible. The
 * constructor stores the settings and plugin manager, then Init wires two inputs: an InfoModel
 * that raises CurrentImageChanged, and a shared mediator command that toggles the panel. Every
 * image change goes through FillImageInfoProperties, which recomputes all displayed values from
 * the new model, or from null when no image is selected. The info button command saves the checked
 * state to settings and sends an analytics event.
 */
using System;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Info.Models;
using Common.MVVM;
using Common.Core.Helpers;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Plugin;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;

namespace Sydalin.DAM.Info.ViewModels
{
    public class ExifInfoViewModel : ObservableItem
    {
        #region Fields

        /// <summary>
        /// Built from the event aggregator in Init; its CurrentImageChanged event is the only route
        /// by which a new image reaches this view model.
        /// </summary>
        private InfoModel _infoModel;

        private string _cameraModel;
        private string _lensPrettyName;
        private string _iso;
        private string _aperture;
        private string _exposureValue;
        private string _focalLength;
        private string _shutterSpeed;
        private int _lightSource;
        private int _meteringMode;
        private WhiteBalanceIconTypeEnum _whiteBalanceIconType;
        private bool _exivPanelIsVisible;

        /// <summary>
        /// Per-image flags that FillImageInfoProperties computes before formatting; the
        /// Get*AsString methods read them to choose between a number and a dash.
        /// </summary>
        private bool _isoIsEmpty;
        private bool _apertureIsEmpty;
        private bool _exposureValueIsEmpty;
        private bool _focalLengthIsEmpty;
        private bool _shutterSpeedIsEmpty;

        private string _fileName;
        private string _fileDate;
        private string _fileDimensions;
        private string _fileSize;

        private bool _isRaw;

        private readonly ICommonSettings _commonSettings;
        private readonly IPluginManager _pluginManager;
        /// <summary>
        /// Mediator command set obtained in Init; this class only assigns the info panel toggle
        /// action on it.
        /// </summary>
        private PanelsVisibiltyCommandManager _panelsVisibilityCommands;
        private IDAMImageModel _selectedImage;
        private DelegateCommand<bool?> _infoButtonCommand;

        #endregion //Fields


        #region Properties

        public WhiteBalanceIconTypeEnum WhiteBalanceIconType
        {
            get => _whiteBalanceIconType;
            private set => SetProperty(ref _whiteBalanceIconType, value);
        }

        public string FileName
        {
            get => _fileName;
            private set => SetProperty(ref _fileName, value);
        }

        public string FileDate
        {
            get => _fileDate;
            private set => SetProperty(ref _fileDate, value);
        }

        public string FileDimensions
        {
            get => _fileDimensions;
            private set => SetProperty(ref _fileDimensions, value);
        }

        public string FileSize
        {
            get => _fileSize;
            private set => SetProperty(ref _fileSize, value);
        }

        public string CameraModel
        {
            get => _cameraModel;
            private set => SetProperty(ref _cameraModel, value);
        }

        public string LensPrettyName
        {
            get => _lensPrettyName;
            private set => SetProperty(ref _lensPrettyName, value);
        }

        public string ISO
        {
            get => _iso;
            private set => SetProperty(ref _iso, value);
        }

        public string Aperture
        {
            get => _aperture;
            private set => SetProperty(ref _aperture, value);
        }

        public string ExposureValue
        {
            get => _exposureValue;
            private set => SetProperty(ref _exposureValue, value);
        }

        public string FocalLength
        {
            get => _focalLength;
            private set => SetProperty(ref _focalLength, value);
        }

        public string ShutterSpeed
        {
            get => _shutterSpeed;
            private set => SetProperty(ref _shutterSpeed, value);
        }

        /// <summary>
        /// Holds the raw white balance number from the image attributes, not a formatted string; it
        /// is 0 when no image is selected.
        /// </summary>
        public int LightSource //SourceWhiteBalance
        {
            get => _lightSource;
            private set => SetProperty(ref _lightSource, value);
        }

        public int MeteringMode
        {
            get => _meteringMode;
            private set => SetProperty(ref _meteringMode, value);
        }

        public bool ExivPanelIsVisible
        {
            get => _exivPanelIsVisible;
            set => SetProperty(ref _exivPanelIsVisible, value);
        }

        public bool ISOIsEmpty
        {
            get => _isoIsEmpty;
            set => SetProperty(ref _isoIsEmpty, value);
        }

        public bool ApertureIsEmpty
        {
            get => _apertureIsEmpty;
            set => SetProperty(ref _apertureIsEmpty, value);
        }

        public bool ExposureValueIsEmpty
        {
            get => _exposureValueIsEmpty;
            set => SetProperty(ref _exposureValueIsEmpty, value);
        }

        public bool FocalLengthIsEmpty
        {
            get => _focalLengthIsEmpty;
            set => SetProperty(ref _focalLengthIsEmpty, value);
        }

        public bool ShutterSpeedIsEmpty
        {
            get => _shutterSpeedIsEmpty;
            set => SetProperty(ref _shutterSpeedIsEmpty, value);
        }

        public bool IsRaw
        {
            get => _isRaw;
            set => SetProperty(ref _isRaw, value);
        }

        public IDAMImageModel SelectedImage
        {
            get => _selectedImage;
            private set => SetProperty(ref _selectedImage, value);
        }

        /// <summary>
        /// The command is created on first access and cached in the field, so bindings keep getting
        /// the same instance.
        /// </summary>
        public DelegateCommand<bool?> InfoButtonCommand => _infoButtonCommand ?? (_infoButtonCommand = new DelegateCommand<bool?>(InfoButtonCommandExecute));


        #endregion //Properties


        #region Constructor

        public ExifInfoViewModel(IEventAggregator eventAggregator, ICommonSettings commonSettings, IPluginManager pluginManager)
        {
            _commonSettings = commonSettings;
            _pluginManager = pluginManager;

            Init(eventAggregator);
        }

        #endregion //Constructor


        #region Private Methods

        /// <summary>
        /// Method init property
        /// </summary>
        private void Init(IEventAggregator eventAggregator)
        {
            // The panel starts in the state saved in settings; later toggles through the mediator
            // change only this property, while the info button also writes settings.
            ExivPanelIsVisible = _commonSettings.ShowImageInfo;

            _infoModel = new InfoModel(eventAggregator);
            _infoModel.CurrentImageChanged += OnCurrentImageChanged;

            _panelsVisibilityCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
            // Replaces the mediator's action, so an info panel visibility change raised anywhere
            // through this command flips ExivPanelIsVisible here.
            _panelsVisibilityCommands.InfoPanelVisibilityChange.ActionExecute = PanelVisibilityChange;

            // SelectedImage is still null at this point, so the initial call fills placeholder
            // values such as the translated "No Image Selected" name and "0 x 0px".
            FillImageInfoProperties(SelectedImage);
        }

        /// <summary>
        /// Method changed visibility State
        /// </summary>
        private void PanelVisibilityChange() => ExivPanelIsVisible = !ExivPanelIsVisible;

        /// <summary>
        /// Method changed current image
        /// </summary>
        private void OnCurrentImageChanged(IDAMImageModel imageModel) => FillImageInfoProperties(imageModel);

        /// <summary>
        /// Set new image's properties
        /// </summary>
        private void FillImageInfoProperties(IDAMImageModel imageModel)
        {
            SelectedImage = imageModel;

            // Must run before the Get*AsString calls below, because they read the *IsEmpty flags
            // set here rather than testing the values themselves.
            SetIsAttributesEmpty(imageModel);

            FileName = GetFileName(imageModel);
            FileDate = imageModel?.ImageAttributesModel.GetImageDateTime("dd MMM yyyy, HH:mm:ss");
            // Missing sizes fall back to 0, e.g. a 6000 by 4000 image gives "6000 x 4000px" and no
            // image gives "0 x 0px".
            FileDimensions = $"{imageModel?.Width ?? 0} x " + $"{imageModel?.Height ?? 0}px";
            FileSize = FileSizeHelper.ToString((long?) imageModel?.Size);

            CameraModel = imageModel?.ImageAttributesModel.CameraModel.Trim();
            LensPrettyName = imageModel?.ImageAttributesModel.LensPrettyName.Trim();
            ISO = GetISOAsString(imageModel);
            Aperture = GetApertureAsString(imageModel);
            ExposureValue = GetExposureValueAsString(imageModel);
            FocalLength = GetFocalLengthAsString(imageModel);
            ShutterSpeed = GetShutterSpeedAsString(imageModel);

            // With no image, LightSource, MeteringMode and the white balance icon type all fall
            // back to 0.
            LightSource = imageModel?.ImageAttributesModel.WhiteBalance ?? 0;
            MeteringMode = imageModel?.ImageAttributesModel.MeteringMode ?? 0;

            IsRaw = imageModel?.IsRaw ?? false;

            WhiteBalanceIconType = (WhiteBalanceIconTypeEnum) (imageModel?.ImageAttributesModel.WhiteBalanceIconType ?? 0);
        }

        /// <summary>
        /// Get image file name
        /// </summary>
        private string GetFileName(IDAMImageModel imageModel)
        {
            // In plugin mode the plugin manager's original image name is shown instead of the
            // model's own file name; the placeholder text is used only when no image is selected.
            var name = imageModel != null
                           ? (_pluginManager.IsPluginMode
                               ? _pluginManager.OriginalImageName
                               : imageModel?.GetFileName())
                           : TranslatorExtension.Translate("No Image Selected");

            return name;
        }

        /// <summary>
        /// Method set fields empty
        /// </summary>
        private void SetIsAttributesEmpty(IDAMImageModel imageModel)
        {
            // The lifted comparison with a null image yields false, so with no image the flags
            // stay false and the formatters show zeros, e.g. "ISO 0", rather than dashes.
            ISOIsEmpty = imageModel?.ImageAttributesModel.ISO <= 0;
            ApertureIsEmpty = imageModel?.ImageAttributesModel.Aperture <= 0;
            // Exposure value is never flagged as empty, so a value of 0 displays as "0 EV" instead
            // of a dash.
            ExposureValueIsEmpty = false;
            FocalLengthIsEmpty = imageModel?.ImageAttributesModel.FocalLength <= 0;
            ShutterSpeedIsEmpty = imageModel?.ImageAttributesModel.ShutterSpeed <= 0;
        }

        /// <summary>
        /// Get iso as string
        /// </summary>
        private string GetISOAsString(IDAMImageModel imageModel)
        {
            // A non-positive ISO shows as "ISO -"; otherwise the raw number is kept, e.g. 400
            // becomes "ISO 400".
            var iso = ISOIsEmpty ? "-" : $"{imageModel?.ImageAttributesModel.ISO ?? 0}";

            return $"ISO {iso}";
        }

        /// <summary>
        /// Get Aperture as string
        /// </summary>
        private string GetApertureAsString(IDAMImageModel imageModel)
        {
            var value = imageModel?.ImageAttributesModel.Aperture ?? 0;
            // The format keeps at most two decimals and drops trailing zeros, so 2.8 gives
            // "f/2.8", 4.0 gives "f/4" and an empty value gives "f -".
            var res = ApertureIsEmpty ? " -" : string.Format("/{0:0.##}", value);

            return $"f{res}";
        }

        /// <summary>
        /// Get ExposureValue as string
        /// </summary>
        private string GetExposureValueAsString(IDAMImageModel imageModel)
        {
            // Rounded to one decimal before display, e.g. 0.333 becomes "0.3 EV".
            var ev = ExposureValueIsEmpty ? "-" : $"{Math.Round(imageModel?.ImageAttributesModel.ExposureValue ?? 0, 1)}";

            return $"{ev} EV";
        }

        /// <summary>
        /// Get FocalLength as string
        /// </summary>
        private string GetFocalLengthAsString(IDAMImageModel imageModel)
        {
            var focalLength = imageModel?.ImageAttributesModel.FocalLength ?? 0;
            // Same trimming format as aperture, e.g. 50.0 gives "50 mm" and 18.555 rounds to
            // "18.56 mm".
            var res = FocalLengthIsEmpty ? "-" : string.Format("{0:0.##}", focalLength);

            return $"{res} mm";
        }

        /// <summary>
        /// Get ShutterSpeed as string
        /// </summary>
        private string GetShutterSpeedAsString(IDAMImageModel imageModel)
        {
            // The non-empty value is turned into a fraction string by ValueConverterHelper and
            // then followed by " s"; an empty value gives "- s".
            var res = ShutterSpeedIsEmpty ? "-" : ValueConverterHelper.ConvertDoubleToFractionString(imageModel?.ImageAttributesModel.ShutterSpeed ?? 0);

            return $"{res} s";
        }

        /// <summary>
        /// Method execute click on button info
        /// </summary>
        private void InfoButtonCommandExecute(bool? isChecked)
        {
            // Settings are saved before the analytics event is sent, and a null state is skipped
            // by the save step.
            SavePanelStateToSettings(isChecked);

            // Only an explicit true counts as opening; false and null both report the close event.
            AnalyticsEventsEnum evt = isChecked == true
                                          ? AnalyticsEventsEnum.InfoPanelMeta
                                          : AnalyticsEventsEnum.InfoPanelMetaClose;
            Analytics.Send(evt, null, "");
        }

        /// <summary>
        /// Method save is show panel to settings
        /// </summary>
        private void SavePanelStateToSettings(bool? isChecked)
        {
            // Writes only when the state is known and differs from the stored value, so repeated
            // clicks with the same state don't reassign the setting.
            if (isChecked != null && _commonSettings.ShowImageInfo != isChecked.Value)
            {
                _commonSettings.ShowImageInfo = isChecked.Value;
            }
        }

        #endregion //Private Methods
    }
}
