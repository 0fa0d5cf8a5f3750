/*
 * Kinds of effect info: normal, raw, image or none.
 */
namespace Common.Core.Models.Filters
{
    public enum EffectInfoTypeEnum
    {
        Normal,
        Raw,
        Img,
        None
    }
}
