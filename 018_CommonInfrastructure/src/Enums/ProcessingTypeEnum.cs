/*
 * Processing types with no Flags attribute. The first eight members are single bits from 0x01 to
 * 0x80. Export and the members after it count on as 129 to 138, and the remaining names alias
 * earlier members.
 */
namespace Common.Infrastructure.Enums
{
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
        Picker,
        ViewResult,
        MergedImage,
        LayerEffect,
        ShowImageBar,
        SurfaceML,
        SizeInputsRecalculation,
        CropCustomRender,
        CloneStamp = CloneAndStamp,
        LowQuality = Low,
        LowSettings = Low,
        ZoomSettings = Zoom,
        LowRtPreview = FitToScreen,
        CLONE_AND_STAMP = CloneAndStamp,
        MAIN = Main,
    }
}
