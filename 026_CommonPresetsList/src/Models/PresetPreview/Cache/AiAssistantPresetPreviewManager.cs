/*
 * Sets up the preview manager for AI assistant presets with a maximum preview side of 240 and a
 * cache of at most 51 entries, evicting the earliest-added entry first.
 */
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.ImageProcessing;


namespace Common.PresetsList.Models.PresetPreview.Cache;

public class AiAssistantPresetPreviewManager : BasePresetPreviewManager, IAiAssistantPresetPreviewManager
{
    private const int MaxPresetPreviewSide = 240;
    public AiAssistantPresetPreviewManager(IImageComposerStorage composerStorage, IRenderManager renderManager,
        IPreviewImageFactory previewImageFactory) : base(composerStorage, renderManager, previewImageFactory, MaxPresetPreviewSide, 51)
    {
    }
}
