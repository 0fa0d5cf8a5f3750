/*
 * Describes the preview manager used by ordinary preset items. Besides generating, reading and
 * clearing cached previews, it can push a cached preset preview, or the plain current image with
 * no preview, to the render manager.
 */
using System.Threading;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.PresetPreview.Cache;

using IPresetPreviewGenerator = Common.Infrastructure.ImageProcessing.IPresetPreviewGenerator;

public interface IPresetPreviewManager
{
    IPreviewImage GetPresetPreviewImage(Common.ImageProcessing.Primitives.PresetSettings presetSettings, bool isAssistantPreset = false);
    void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, Common.ImageProcessing.Primitives.PresetSettings presetSettings, CancellationToken token,
        bool isNeedUpdateInCache = false);
    void ShowPreview(Common.ImageProcessing.Primitives.PresetSettings presetSettings, bool isPresetSelected, CancellationToken token);
    void ShowCurrentImage(bool isPresetSelected, bool isNeedUpdateImage);
    void ClearCache();
}
