/*
 * Kinds of processing run: preset, preview, full-size and flip-rotate.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum ProcessingType
    {
        ProcessingPreset,
        PreviewProcessing,
        FullSizeProcessing,
        FlipRotateProcessing,
    }
}
