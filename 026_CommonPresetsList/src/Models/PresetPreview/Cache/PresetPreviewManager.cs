/*
 * Sets up the preview manager for ordinary presets with a maximum preview side of 1000 and no
 * cache capacity, so entries leave only through ClearCache.
 */
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview.Cache;

public class PresetPreviewManager : BasePresetPreviewManager, IPresetPreviewManager
{
    private const int MaxPresetPreviewSide = 1000;

    public PresetPreviewManager(IImageComposerStorage composerStorage, IRenderManager renderManager,
        IPreviewImageFactory previewImageFactory) : base(composerStorage, renderManager, previewImageFactory, MaxPresetPreviewSide)
    {
    }
}
