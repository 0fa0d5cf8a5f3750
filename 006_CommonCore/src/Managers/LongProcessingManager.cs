/*
 * Tracks whether a long-running background remove, portrait reshape or object reshape is active,
 * from status reports, and cancels it on request. Status for any other filter type is ignored,
 * leaving both the flag and the stored type unchanged. CancelProcessing uses the stored type to
 * choose how the current composer is rolled back.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;

namespace Common.Core.Managers;

public class LongProcessingManager : ILongProcessingManager
{
    private FilterType _filterType;
    private readonly IImageComposerStorage _imageComposerStorage;

    public bool IsProcessRunning { get; private set; }

    public LongProcessingManager(IImageComposerStorage imageComposerStorage, IProcessingStatusReporter processingStatusReporter)
    {
        _imageComposerStorage = imageComposerStorage;
        processingStatusReporter.StatusChanged += OnStatusChanged;
    }

    /// <summary>
    /// The reported message is not used.
    /// </summary>
    private void OnStatusChanged(bool isProcessRunning, string message, FilterType type)
    {
        SetProcessStatus(isProcessRunning, type);
    }

    public void SetProcessStatus(bool isProcessRunning, FilterType type)
    {
        if (type == FilterType.BackgroundRemove || type == FilterType.PortraitReshape || type == FilterType.ObjectReshape)
        {
            IsProcessRunning = isProcessRunning;
            // A stop report clears the stored type, so a later cancel does no composer work.
            _filterType = isProcessRunning ? type : FilterType.None;
        }
    }

    public void CancelProcessing()
    {
        // The flag is cleared first and is cleared even when no composer or layer exists.
        IsProcessRunning = false;

        var composer = _imageComposerStorage.CurrentImageComposer;

        switch (_filterType)
        {
            case FilterType.PortraitReshape:
                if (composer?.CurrentLayer != null)
                {
                    composer.CancelTiledRender(composer.CurrentLayer.Id);
                    // In raw mode the layer's edit is reset; otherwise it is removed. Object
                    // reshape below always removes it.
                    if (composer.CurrentLayer.IsRawMode)
                    {
                        composer.ResetCurrentEdit(composer.CurrentLayer.Id);
                    }
                    else
                    {
                        composer.RemoveCurrentEdit();
                    }
                    
                }
                break;

            case FilterType.ObjectReshape:
                if (composer?.CurrentLayer != null)
                {
                    composer.CancelTiledRender(composer.CurrentLayer.Id);
                    composer.RemoveCurrentEdit();
                }
                break;

            case FilterType.BackgroundRemove:
                composer?.CancelBackgroundRemove();
                break;
        }

        // Reset after every cancel, so a second cancel only clears the flag again.
        _filterType = FilterType.None;
    }
}
