namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// The values are powers of two, but the enum has no Flags attribute.
    /// </summary>
    public enum ProcessingTypeEnum
    {
        FitToScreen = 0x01,
        Low = 0x02,
        Zoom = 0x04,
        Preset = 0x08,
        CopyMain = 0x10,
        Main = 0x20,
        CloneAndStamp = 0x40,
        Erase = 0x80,
        Export,
        Preview,
        CloneStamp,
        LowQuality,
        LowSettings,
        ZoomSettings,
        LowRtPreview,
        CLONE_AND_STAMP,
        MAIN,
        Picker,
        ViewResult,
        MergedImage,
        LayerEffect,
        ShowImageBar,
        SurfaceML,
        SizeInputsRecalculation,
        CropCustomRender,
    }
}
