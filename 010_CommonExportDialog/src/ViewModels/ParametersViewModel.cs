/*
 * Backs an export dialog's settings panel: it exposes the option lists, the current choices, and a
 * file path, name and folder for binding. Building the view model creates the resize and
 * visibility helpers first, then fills the option lists and loads defaults from CommonSettings
 * through the public setters, so the setters' side effects run from the start. The file path, name
 * and folder are stored in a shared ExportParameters object, while the other choices stay in
 * fields. GetExportParameters and both AsExportParameters overloads copy all choices into new
 * ExportParameters objects, one overall or one per image.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using Common.Core.Interfaces;
using Common.ExportDialog.DataModels;
using Common.Files.Export;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;
using Common.Settings;

namespace Common.ExportDialog.ViewModels
{
    public class ParametersViewModel : ObservableItem
    {
        /// <summary>
        /// Created before InitProperties runs, because SelectedResizeType calls SetResize on it and
        /// SetExportParameters reads its Width and Height.
        /// </summary>
        private ResizeParametersViewModel _resizeParameters;
        /// <summary>
        /// Also created before InitProperties runs, because the SelectedFormat setter calls
        /// SetFormat on it during default loading.
        /// </summary>
        private ParametersVisibilityViewModel _parametersVisibility;

        private ObservableCollection<KeyValuePair<FileFormats, string>> _formats;
        private ObservableCollection<KeyValuePair<ResizeTypes, string>> _resizeTypes;
        private ObservableCollection<KeyValuePair<ColorSpaces, string>> _colorSpaces;
        private ObservableCollection<KeyValuePair<SharpenTypes, string>> _sharpenTypes;
        private ObservableCollection<KeyValuePair<ColorDepths, string>> _colorDepths;
        private ObservableCollection<KeyValuePair<CompressionTypes, string>> _compressionTypes;
        private ObservableCollection<KeyValuePair<ResolutionUnits, string>> _resolutionUnits;

        private FileFormats _selectedFormat;
        private ResizeTypes _selectedResizeType;
        private ColorSpaces _selectedColorSpace;
        private ColorDepths _selectedColorDepth;
        private SharpenTypes _selectedSharpenType;
        private CompressionTypes _selectedCompressionType;
        private ResolutionUnits _selectedResolutionUnit;

        private double _quality;
        private int _resolution;

        /// <summary>
        /// Holds the file path, name and folder that FilePath, FileName and FileLocationPath read
        /// and write, plus the file format written by SelectedFormat. It is null until
        /// SetExportParameters runs, and the parameterless AsExportParameters replaces it with a
        /// fresh copy.
        /// </summary>
        private Common.Files.Export.ExportParameters _exportParameters;
        /// <summary>
        /// Used for more than one image: no original size is given and the single-image parameters
        /// are hidden. A call with no arguments binds here rather than to the optional-argument
        /// constructor, because C# prefers the overload that needs no default values.
        /// </summary>
        public ParametersViewModel()
        {
            Init();
        }

        /// <summary>
        /// Used for one image: its original size seeds the resize helper and the single-image
        /// parameters are shown.
        /// </summary>
        public ParametersViewModel(int originalWidth = 0, int originalHeight = 0)
        {
            Init(originalWidth, originalHeight);
        }

        public ResizeParametersViewModel ResizeParameters
        {
            get => _resizeParameters;
            set
            {
                _resizeParameters = value;
                RaisePropertyChanged(nameof(ResizeParameters));
            }
        }

        public ParametersVisibilityViewModel ParametersVisibility
        {
            get => _parametersVisibility;
            set
            {
                _parametersVisibility = value;
                RaisePropertyChanged(nameof(ParametersVisibility));
            }
        }

        /// <summary>
        /// Reads and writes through _exportParameters, so it throws if used before initialization
        /// has set that object.
        /// </summary>
        public string FilePath
        {
            get => _exportParameters.ExportFilePath;

            set
            {
                _exportParameters.ExportFilePath = value;
                RaisePropertyChanged(nameof(FilePath));
            }
        }

        public string FileName
        {
            get => _exportParameters.ExportFileName;

            set
            {
                _exportParameters.ExportFileName = value;
                RaisePropertyChanged(nameof(FileName));
            }
        }

        public string FileLocationPath
        {
            get => _exportParameters.ExportFileDirectoryPath;
            set
            {
                _exportParameters.ExportFileDirectoryPath = value;
                RaisePropertyChanged(nameof(FileLocationPath));
            }
        }

        public ObservableCollection<KeyValuePair<FileFormats, string>> Formats
        {
            get => _formats;
            set
            {
                _formats = value;
                RaisePropertyChanged(nameof(Formats));
            }
        }

        /// <summary>
        /// Unlike the other Selected* setters, this one also writes the format into
        /// _exportParameters and updates which parameters are visible. It then raises FilePath and
        /// FileName so bound views read them again after a format change.
        /// </summary>
        public FileFormats SelectedFormat
        {
            get => _selectedFormat;
            set
            {
                _selectedFormat = value;
                _exportParameters.FileFormat = _selectedFormat;
                _parametersVisibility.SetFormat(_selectedFormat);
                RaisePropertyChanged(nameof(SelectedFormat));
                RaisePropertyChanged(nameof(FilePath));
                RaisePropertyChanged(nameof(FileName));
            }
        }

        public SharpenTypes SelectedSharpenType
        {
            get => _selectedSharpenType;
            set
            {
                _selectedSharpenType = value;
                RaisePropertyChanged(nameof(SelectedSharpenType));
            }
        }

        public ObservableCollection<KeyValuePair<ResizeTypes, string>> ResizeTypes
        {
            get => _resizeTypes;
            set
            {
                _resizeTypes = value;
                RaisePropertyChanged(nameof(ResizeTypes));
            }
        }

        /// <summary>
        /// Passes the new mode to the resize helper, so its Width and Height follow the selected
        /// mode.
        /// </summary>
        public ResizeTypes SelectedResizeType
        {
            get => _selectedResizeType;
            set
            {
                _selectedResizeType = value;
                _resizeParameters.SetResize(_selectedResizeType);
                RaisePropertyChanged(nameof(SelectedResizeType));
            }
        }

        public ObservableCollection<KeyValuePair<SharpenTypes, string>> SharpenTypes
        {
            get => _sharpenTypes;
            set
            {
                _sharpenTypes = value;
                RaisePropertyChanged(nameof(SharpenTypes));
            }
        }

        public ObservableCollection<KeyValuePair<ColorSpaces, string>> ColorSpaces
        {
            get => _colorSpaces;
            set
            {
                _colorSpaces = value;
                RaisePropertyChanged(nameof(ColorSpaces));
            }
        }

        public ColorSpaces SelectedColorSpace
        {
            get => _selectedColorSpace;
            set
            {
                _selectedColorSpace = value;
                RaisePropertyChanged(nameof(SelectedColorSpace));
            }
        }

        public ObservableCollection<KeyValuePair<ColorDepths, string>> ColorDepths
        {
            get => _colorDepths;
            set
            {
                _colorDepths = value;
                RaisePropertyChanged(nameof(ColorDepths));
            }
        }

        public ColorDepths SelectedColorDepth
        {
            get => _selectedColorDepth;
            set
            {
                _selectedColorDepth = value;
                RaisePropertyChanged(nameof(SelectedColorDepth));
            }
        }

        public ObservableCollection<KeyValuePair<CompressionTypes, string>> CompressionTypes
        {
            get => _compressionTypes;
            set
            {
                _compressionTypes = value;
                RaisePropertyChanged(nameof(CompressionTypes));
            }
        }

        public CompressionTypes SelectedCompressionType
        {
            get => _selectedCompressionType;
            set
            {
                _selectedCompressionType = value;
                RaisePropertyChanged(nameof(SelectedCompressionType));
            }
        }

        public ObservableCollection<KeyValuePair<ResolutionUnits, string>> ResolutionUnits
        {
            get => _resolutionUnits;
            set
            {
                _resolutionUnits = value;
                RaisePropertyChanged(nameof(ResolutionUnits));
            }
        }

        public ResolutionUnits SelectedResolutionUnit
        {
            get => _selectedResolutionUnit;
            set
            {
                _selectedResolutionUnit = value;
                RaisePropertyChanged(nameof(SelectedResolutionUnit));
            }
        }

        public double Quality
        {
            get => _quality;
            set
            {
                _quality = value;
                RaisePropertyChanged(nameof(Quality));
            }
        }

        /// <summary>
        /// Clamped to the range 1 to 10000 before it is stored, so a bound view shows the clamped
        /// value after the change notification.
        /// </summary>
        public int Resolution
        {
            get => _resolution;
            set
            {
                ValidateResolutionValue(ref value);
                _resolution = value;
                RaisePropertyChanged(nameof(Resolution));
            }
        }

        /// <summary>
        /// Builds one FileExportParameters per provider and returns an empty list for an empty
        /// sequence. Each entry starts from a fresh GetExportParameters copy and then takes its
        /// per-image source file, name and size, so entries never share state with each other or
        /// with the dialog.
        /// </summary>
        public List<FileExportParameters> AsExportParameters(IEnumerable<IExportInformationProvider> infoProviders)
        {
            var exportParameters = new List<FileExportParameters>();
            foreach (var infoProvider in infoProviders)
            {
                // Only the extension is dropped. For example, "photo.jpg" becomes "photo" and
                // "a.b.tif" becomes "a.b".
                var fileName = System.IO.Path.GetFileNameWithoutExtension(infoProvider.ExportFileName);
                var originalFile = infoProvider.OriginalImagePath;
                var currentOriginalWidth = infoProvider.OriginalImageWidth;
                var currentOriginalHeight = infoProvider.OriginalImageHeight;
                var exportParameter = GetExportParameters();
                exportParameter.FilePathOriginalMiddle = originalFile;
                exportParameter.ExportFileName = fileName;
                exportParameter.ExportFileDirectoryPath = FileLocationPath;
                // A separate resize helper is built from this image's own original size, so the
                // dialog's helper, sized for a single image, is never reused across images.
                var resizeParameters = new ResizeParametersViewModel(currentOriginalWidth, currentOriginalHeight);
                // The dialog's edge size is copied only for Absolute and Relative modes, after the
                // mode is set on the new helper. For other modes, the width and height come from
                // the new helper exactly as it was constructed.
                if (SelectedResizeType == Infrastructure.DataModels.Export.Enums.ResizeTypes.Absolute || SelectedResizeType == Infrastructure.DataModels.Export.Enums.ResizeTypes.Relative)
                {
                    resizeParameters.SetResize(SelectedResizeType);
                    resizeParameters.EdgeSize = ResizeParameters.EdgeSize;
                }

                exportParameter.Width = resizeParameters.Width;
                exportParameter.Height = resizeParameters.Height;
                var exportInfoPack = new FileExportParameters(infoProvider, exportParameter);
                exportParameters.Add(exportInfoPack);
            }

            return exportParameters;
        }

        /// <summary>
        /// Replaces the stored _exportParameters with a new copy of the current choices and returns
        /// it. Path, name and folder changes made after this call go to the new object. No change
        /// notification is raised here.
        /// </summary>
        public Common.Files.Export.ExportParameters AsExportParameters()
        {
            _exportParameters = GetExportParameters();
            return _exportParameters;
        }

        /// <summary>
        /// Returns a new object on every call, so a caller's edits do not reach the dialog's state.
        /// Width and Height fall back to 0 when there is no resize helper.
        /// </summary>
        public Common.Files.Export.ExportParameters GetExportParameters()
        {
            return new Common.Files.Export.ExportParameters()
            {
                ExportFileDirectoryPath = FileLocationPath,
                ExportFileName = FileName,
                FileFormat = SelectedFormat,
                ColorDepth = SelectedColorDepth,
                ColorSpace = SelectedColorSpace,
                CompressionType = SelectedCompressionType,
                Quality = Quality,
                ResolutionUnit = SelectedResolutionUnit,
                Resolution = Resolution,
                ResizeType = SelectedResizeType,
                Width = _resizeParameters?.Width ?? 0,
                Height = _resizeParameters?.Height ?? 0,
                SharpenType = SelectedSharpenType
            };
        }

        /// <summary>
        /// The name is derived by ExportParameters.SetFileName. Only FilePath is announced as
        /// changed, so a view bound to FileName or FileLocationPath does not refresh from this
        /// call.
        /// </summary>
        public void SetOriginalFileName(string path)
        {
            _exportParameters.SetFileName(path);
            RaisePropertyChanged(nameof(FilePath));
        }

        /// <summary>
        /// Limits the value to 1 through 10000. For example, 0 becomes 1, 300 stays 300, and 25000
        /// becomes 10000.
        /// </summary>
        private void ValidateResolutionValue(ref int resolution)
        {
            if (resolution < 1)
            {
                resolution = 1;
            }

            if (resolution > 10000)
            {
                resolution = 10000;
            }
        }

        /// <summary>
        /// The helpers must exist before InitProperties, because the default-loading setters call
        /// into them.
        /// </summary>
        private void Init()
        {
            _resizeParameters = new ResizeParametersViewModel();
            _parametersVisibility = new ParametersVisibilityViewModel();
            _parametersVisibility.IsSingleImageParametersVisible = false;
            InitProperties();
        }

        private void Init(int originalWidth, int originalHeight)
        {
            _resizeParameters = new ResizeParametersViewModel(originalWidth, originalHeight);
            _parametersVisibility = new ParametersVisibilityViewModel();
            _parametersVisibility.IsSingleImageParametersVisible = true;
            InitProperties();
        }

        /// <summary>
        /// Fills every option list, then loads defaults last, so the lists are already in place
        /// when the selected values are set.
        /// </summary>
        private void InitProperties()
        {
            Formats = DataModelsToObservables.GetFileFormats();
            ResizeTypes = DataModelsToObservables.GetResizeTypes();
            // Replaces each entry with a pair built from the same key and value. Each assignment
            // raises a replace notification on the collection. The same pattern repeats for the
            // lists below, except the format list.
            for (var index = 0; index < ResizeTypes.Count; index++)
            {
                var keyPair = ResizeTypes[index];
                ResizeTypes[index] = new KeyValuePair<Infrastructure.DataModels.Export.Enums.ResizeTypes, string>(keyPair.Key, keyPair.Value);
            }

            ColorSpaces = DataModelsToObservables.GetColorSpaces();
            for (var index = 0; index < ColorSpaces.Count; index++)
            {
                var keyPair = ColorSpaces[index];
                ColorSpaces[index] = new KeyValuePair<Infrastructure.DataModels.Export.Enums.ColorSpaces, string>(keyPair.Key, keyPair.Value);
            }

            ColorDepths = DataModelsToObservables.GetColorDepths();
            for (var index = 0; index < ColorDepths.Count; index++)
            {
                var keyPair = ColorDepths[index];
                ColorDepths[index] = new KeyValuePair<Infrastructure.DataModels.Export.Enums.ColorDepths, string>(keyPair.Key, keyPair.Value);
            }

            CompressionTypes = DataModelsToObservables.GetCompressionTypes();
            for (var index = 0; index < CompressionTypes.Count; index++)
            {
                var keyPair = CompressionTypes[index];
                CompressionTypes[index] = new KeyValuePair<Infrastructure.DataModels.Export.Enums.CompressionTypes, string>(keyPair.Key, keyPair.Value);
            }

            ResolutionUnits = DataModelsToObservables.GetResolutionUnits();
            for (var index = 0; index < ResolutionUnits.Count; index++)
            {
                var keyPair = ResolutionUnits[index];
                ResolutionUnits[index] = new KeyValuePair<Infrastructure.DataModels.Export.Enums.ResolutionUnits, string>(keyPair.Key, keyPair.Value);
            }

            SharpenTypes = DataModelsToObservables.GetSharpenTypes();
            for (var index = 0; index < SharpenTypes.Count; index++)
            {
                var keyPair = SharpenTypes[index];
                SharpenTypes[index] = new KeyValuePair<Infrastructure.DataModels.Export.Enums.SharpenTypes, string>(keyPair.Key, keyPair.Value);
            }

            SetExportParameters();
        }

        /// <summary>
        /// Defaults come from the shared settings together with the resize helper's current size: 0
        /// by 0 in the multi-image case unless the helper sets other values. Each default is
        /// applied through its property setter, so the visibility update, the resize mode call and
        /// the resolution clamp all run here.
        /// </summary>
        private void SetExportParameters()
        {
            _exportParameters = Common.Files.Export.ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters, new Size(_resizeParameters.Width, _resizeParameters.Height));
            // Must follow the assignment above, because this setter writes back into
            // _exportParameters and would throw on null.
            SelectedFormat = _exportParameters.FileFormat;
            // The resize mode always starts as Native, whatever the stored defaults hold.
            SelectedResizeType = Infrastructure.DataModels.Export.Enums.ResizeTypes.Native;
            SelectedColorSpace = _exportParameters.ColorSpace;
            SelectedColorDepth = _exportParameters.ColorDepth;
            SelectedCompressionType = _exportParameters.CompressionType;
            // Values outside 1 to 10000 in the stored settings are clamped by the Resolution
            // setter.
            Resolution = _exportParameters.Resolution;
            SelectedResolutionUnit = _exportParameters.ResolutionUnit;
            SelectedSharpenType = _exportParameters.SharpenType;
            Quality = _exportParameters.Quality;
        }
    }
}
