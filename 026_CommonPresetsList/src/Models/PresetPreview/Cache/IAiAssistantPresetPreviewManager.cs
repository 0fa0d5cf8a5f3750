/*
 * Exposes the preview operations AI assistant items use: generating a preview into the cache,
 * reading it back and clearing the cache. Unlike the general manager, it has no methods for
 * pushing previews to the renderer.
 */
using System.Threading;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview.Cache;

using IPresetPreviewGenerator = Common.Infrastructure.ImageProcessing.IPresetPreviewGenerator;

public interface IAiAssistantPresetPreviewManager
{
    IPreviewImage GetPresetPreviewImage(Common.ImageProcessing.Primitives.PresetSettings presetSettings, bool isAssistantPreset = false);
    void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, Common.ImageProcessing.Primitives.PresetSettings presetSettings, CancellationToken token,
        bool isNeedUpdateInCache = false);

    void ClearCache();
}
