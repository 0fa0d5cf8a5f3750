/*
 * Backs an export-settings panel. It exposes four option lists for binding, plus Selected* and
 * Quality properties that read and write straight through to an ExportSettings object. The lists
 * are filled once in the constructor, but the settings object arrives later through
 * Init(ExportSettings). Init must run before any Selected* or Quality accessor is used, because
 * those accessors dereference _settings. A format change, made either through SelectedFormat or
 * through Init, goes to SetFormat, which switches three visibility flags so the view shows only
 * the controls that apply to that format.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.BatchProcessing.DataModels;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels.Settings;

public class ExportViewModel : ObservableItem
{
    /// <summary>
    /// Not owned here. The instance handed to Init is edited in place by every Selected* and
    /// Quality setter, so changes land in the caller's settings without any separate save step.
    /// </summary>
    private ExportSettings _settings;

    private ObservableCollection<KeyValuePair<FileFormats, string>> _formats;
    private ObservableCollection<KeyValuePair<ColorSpaces, string>> _colorSpaces;
    private ObservableCollection<KeyValuePair<ColorDepths, string>> _colorDepths;
    private ObservableCollection<KeyValuePair<CompressionTypes, string>> _compressionTypes;

    /// <summary>
    /// Within this class these flags are set only through SetValues, and their setters raise a
    /// notification only when the value actually changes.
    /// </summary>
    private bool _isQualityVisible;
    private bool _isColorDepthVisible;
    private bool _isCompressionVisible;

    #region Construction

    public ExportViewModel()
    {
        // Only the option lists are filled here; _settings stays null until Init(ExportSettings)
        // is called.
        Init();
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Список доступных форматов
    /// </summary>
    public ObservableCollection<KeyValuePair<FileFormats, string>> Formats
    {
        get { return _formats; }
        set
        {
            _formats = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Выбранный формат
    /// </summary>
    public FileFormats SelectedFormat
    {
        get
        {
            return _settings.FileFormat;
        }
        set
        {
            // The new format is stored first, then SetFormat updates the visibility flags, and
            // only after that is the change notification for the format itself raised.
            _settings.FileFormat = value;
            SetFormat(_settings.FileFormat);
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Список доступных цветовых пространств
    /// </summary>
    public ObservableCollection<KeyValuePair<ColorSpaces, string>> ColorSpaces
    {
        get
        {
            return _colorSpaces;
        }
        set
        {
            _colorSpaces = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Выбранное цветовое пространство
    /// </summary>
    public ColorSpaces SelectedColorSpace
    {
        get
        {
            return _settings.ColorSpace;
        }
        set
        {
            _settings.ColorSpace = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Список цветовых глубин
    /// </summary>
    public ObservableCollection<KeyValuePair<ColorDepths, string>> ColorDepths
    {
        get { return _colorDepths; }
        set
        {
            _colorDepths = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Выбранная цветовая глубина
    /// </summary>
    public ColorDepths SelectedColorDepth
    {
        get
        {
            return _settings.ColorDepth;
        }
        set
        {
            _settings.ColorDepth = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Список возможных типов компрессий
    /// </summary>
    public ObservableCollection<KeyValuePair<CompressionTypes, string>> CompressionTypes
    {
        get
        {
            return _compressionTypes;
        }
        set
        {
            _compressionTypes = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Выбранный тип компрессии
    /// </summary>
    public CompressionTypes SelectedCompressionType
    {
        get
        {
            return _settings.CompressionType;
        }
        set
        {
            _settings.CompressionType = value;
            RaisePropertyChanged();
        }
    }

    public int Quality
    {
        get
        {
            // The stored quality is cast to int for binding, and the setter assigns the int back
            // into the settings.
            return (int)_settings.Quality;
        }
        set
        {
            _settings.Quality = value;
            RaisePropertyChanged();
        }
    }

    public bool IsQualityVisible
    {
        get { return _isQualityVisible; }
        set
        {
            // The equality guard means repeated SetFormat calls with the same format raise no
            // notifications for flags that stay the same.
            if (_isQualityVisible != value)
            {
                _isQualityVisible = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool IsColorDepthVisible
    {
        get { return _isColorDepthVisible; }
        set
        {
            if (_isColorDepthVisible != value)
            {
                _isColorDepthVisible = value;
                RaisePropertyChanged();
            }
        }
    }

    public bool IsCompressionVisible
    {
        get { return _isCompressionVisible; }
        set
        {
            if (_isCompressionVisible != value)
            {
                _isCompressionVisible = value;
                RaisePropertyChanged();
            }
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Swaps in a new settings object and returns this so the call can be chained. No setters run
    /// here, so each read-through property is raised by hand to make bindings re-read it. SetFormat
    /// runs first so the visibility flags match the loaded format.
    /// </summary>
    public ExportViewModel Init(ExportSettings settings)
    {
        _settings = settings;
        SetFormat(_settings.FileFormat);
        RaisePropertyChanged(nameof(SelectedColorDepth));
        RaisePropertyChanged(nameof(SelectedColorSpace));
        RaisePropertyChanged(nameof(SelectedCompressionType));
        RaisePropertyChanged(nameof(SelectedFormat));
        RaisePropertyChanged(nameof(Quality));
        return this;
    }

    public void SetFormat(FileFormats fileFormat)
    {
        // For example, JPEG or TIFF shows only the quality control, and BMP shows colour depth and
        // compression but hides quality. PNG and every other format hide all three.
        switch (fileFormat)
        {
            case FileFormats.TIFF:
            case FileFormats.JPEG:
                SetValues(true, false, false);
                break;
            case FileFormats.PNG:
                SetValues(false, false, false);
                break;
            case FileFormats.BMP:
                SetValues(false, true, true);
                break;
            default:
                SetValues(false, false, false);
                break;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Инициализация свойств
    /// </summary>
    private void Init()
    {
        ColorSpaces = DataModelsToObservables.GetColorSpaces();
        for (var i = 0; i < ColorSpaces.Count; i++)
        {
            var colorSpace = ColorSpaces[i];
            ColorSpaces[i] = new KeyValuePair<ColorSpaces, string>(colorSpace.Key, colorSpace.Value);
        }

        ColorDepths = DataModelsToObservables.GetColorDepths();
        for (var i = 0; i < ColorDepths.Count; i++)
        {
            var colorDepth = ColorDepths[i];
            ColorDepths[i] = new KeyValuePair<ColorDepths, string>(colorDepth.Key, colorDepth.Value);
        }

        CompressionTypes = DataModelsToObservables.GetCompressionTypes();
        for (var i = 0; i < CompressionTypes.Count; i++)
        {
            var compressionType = CompressionTypes[i];
            CompressionTypes[i] = new KeyValuePair<CompressionTypes, string>(compressionType.Key, compressionType.Value);
        }

        Formats = DataModelsToObservables.GetFileFormats();
    }

    /// <summary>
    /// Each assignment goes through the guarded setters, so only the flags whose value changes
    /// raise notifications.
    /// </summary>
    private void SetValues(bool isQualityVisible, bool isColorDepthVisible, bool isCompressionVisible)
    {
        IsQualityVisible = isQualityVisible;
        IsColorDepthVisible = isColorDepthVisible;
        IsCompressionVisible = isCompressionVisible;
    }

    #endregion
}
