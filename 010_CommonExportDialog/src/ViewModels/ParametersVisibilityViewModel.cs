/*
 * Holds which export dialog sections are visible. Quality, TIFF properties and resolution follow
 * the chosen file format through SetFormat, while colour space, resize and sharpen follow
 * application permissions. The settable flags raise PropertyChanged only when their value changes.
 */
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.MVVM;

namespace Common.ExportDialog.ViewModels;

public class ParametersVisibilityViewModel : ObservableItem
{
    #region private

    private bool _isQualityVisible;
    private bool _isPropertiesForTiffFormatVisible;
    private bool _isResolutionVisible;
    /// <summary>
    /// Set only from outside; SetFormat and SetValues leave it unchanged.
    /// </summary>
    private bool _isSingleImageParametersVisible;

    #endregion

    #region public

    public bool IsQualityVisible
    {
        get => _isQualityVisible;
        set
        {
            if (_isQualityVisible != value)
            {
                _isQualityVisible = value;
                RaisePropertyChanged(nameof(IsQualityVisible));
            }
        }
    }

    public bool IsPropertiesForTiffFormatVisible
    {
        get => _isPropertiesForTiffFormatVisible;
        set
        {
            if (_isPropertiesForTiffFormatVisible != value)
            {
                _isPropertiesForTiffFormatVisible = value;
                RaisePropertyChanged(nameof(IsPropertiesForTiffFormatVisible));
            }
        }
    }

    public bool IsResolutionVisible
    {
        get => _isResolutionVisible;
        set
        {
            if (_isResolutionVisible != value)
            {
                _isResolutionVisible = value;
                RaisePropertyChanged(nameof(IsResolutionVisible));
            }
        }
    }

    public bool IsSingleImageParametersVisible
    {
        get => _isSingleImageParametersVisible;
        set
        {
            if (_isSingleImageParametersVisible != value)
            {
                _isSingleImageParametersVisible = value;
                RaisePropertyChanged(nameof(IsSingleImageParametersVisible));
            }
        }
    }

    /// <summary>
    /// These three are read fresh from ApplicationHelper on each access and never raise
    /// PropertyChanged, so a permission change shows only when the binding reads again.
    /// </summary>
    public bool IsColorSpaceVisible => ApplicationHelper.IsEnabled(PermissionEnum.Common_ExportDialog_ColourProfile);
    
    public bool IsResizeVisible => ApplicationHelper.IsEnabled(PermissionEnum.Common_ExportDialog_Resize);
    
    public bool IsSharpenVisible => ApplicationHelper.IsEnabled(PermissionEnum.Common_ExportDialog_Sharpen);

    /// <summary>
    /// Jpg and Webp show quality and resolution, and Tif shows TIFF properties and resolution. Bmp
    /// and every other format hide all three. IsSingleImageParametersVisible is not touched.
    /// </summary>
    public void SetFormat(FileFormats fileFormat)
    {
        switch (fileFormat)
        {
            case FileFormats.Jpg:
            case FileFormats.Webp:
                SetValues(true, false, true);
                break;
            case FileFormats.Bmp:
                SetValues(false, false, false);
                break;
            case FileFormats.Tif:
                SetValues(false, true, true);
                break;
            default:
                SetValues(false, false, false);
                break;
        }
    }

    /// <summary>
    /// Applies the three flags in order through their setters, so only flags whose value actually
    /// changes raise notifications.
    /// </summary>
    public void SetValues(bool isQualityVisible, bool isPropertiesForTiffFormatVisible, bool isResolutionVisible)
    {
        IsQualityVisible = isQualityVisible;
        IsPropertiesForTiffFormatVisible = isPropertiesForTiffFormatVisible;
        IsResolutionVisible = isResolutionVisible;
    }

    #endregion
}
