/*
 * Identifier strings for extensions. HDRMerge and FocusStacking equal their own names through
 * nameof, while the others differ from their constant names; for example, GenExpand is
 * "SceneExpand".
 */
namespace Common.Infrastructure.Consts;

public static class ExtensionNameConsts
{
    public const string HDRMerge = nameof(HDRMerge);
    public const string FocusStacking = nameof(FocusStacking);
    public const string Upscale = "UpscaleAI";
    public const string Panorama = "PanoramaStitching";
    public const string PhotoRestoration = "PhotoRestoration";
    public const string BackgroundRemoval = "AIBgRemoval";
    public const string GenErase = "GenErase";
    public const string GenExpand = "SceneExpand";
    public const string GenSwap = "SceneSwap";
}
