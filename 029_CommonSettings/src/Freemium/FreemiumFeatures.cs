/*
 * Names freemium features. None is first and so takes 0, the default value, and reordering members
 * changes their numeric values.
 */
namespace Common.Settings.Freemium
{
    public enum FreemiumFeatures
    {
        None,
        Tools,
        Presets,
        Images,
        GenSwap,
        GenExpand,
        GenErase,
        HDRMerge,
        FocusStacking,
        UpscaleAI,
        PanoramaStitching,
        PhotoRestoration,
        CompositionAI,
        PortraitBackground,
        BackgroundRemovalAI,
    }
}
