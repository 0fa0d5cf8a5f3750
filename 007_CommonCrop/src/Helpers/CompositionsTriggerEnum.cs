/*
 * Lists what caused composition suggestions to appear, reported as "open" or "aspect_ratio".
 */
namespace Common.Crop.Helpers
{
    public enum CompositionsTriggerEnum
    {
        Open,
        AspectRatio
    }
}
