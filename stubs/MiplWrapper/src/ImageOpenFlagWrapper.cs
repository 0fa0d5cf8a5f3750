// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: image open flags.
namespace MiplWrapper
{
    [System.Flags]
    public enum ImageOpenFlagWrapper
    {
        None = 0,
        Thumbnail = 1 << 0,
        HighOpenPriority = 1 << 1,
        AutoRotate = 1 << 2,
        SupportLayersAndPages = 1 << 3,
        TryReadRasterOnly = 1 << 4,
        RandomAccess = 1 << 5,
        ApplyDevelopSettings = 1 << 6,
        CVIMAGE_OPEN_PREVIEW = 1 << 7,
        CVIMAGE_OPEN_APPLY_RAW = 1 << 8,
        CVIMAGE_OPEN_RAW_FAST_PREVIEW = 1 << 9,
        CVIMAGE_POST_CONVERTER_DOWNSIZING = 1 << 10,
        CVIMAGE_POST_CONVERTER_ORIENTATION = 1 << 11,
        CVIMAGE_POST_CONVERTER_COLORCURVE = 1 << 12,
        CVIMAGE_POST_CONVERTER_COLORSPACE = 1 << 13
    }
}
