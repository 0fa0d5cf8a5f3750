/*
 * Renders preset previews for one image identified by ImageId and ImageGuid, with
 * GenerationStarted and GenerationFinished calls around generation. It adjusts a preset file into
 * another file for an image id, returning a bool result, and disposes its composer asynchronously.
 */
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.ImageProcessing;

public interface IPresetPreviewGenerator
{
    public string ImageId { get; }
    public string ImageGuid { get; }

    public ICommonImageInfo GeneratePreview(PresetSettings presetSettings, int maxPresetPreviewSide);
    public void GenerationStarted();
    public void GenerationFinished();

    public bool AdjustPresetToInternalReference(string initialPresetFile, string adjustedPresetFile, string imageId);
    public Task DisposeComposerAsync();
}
