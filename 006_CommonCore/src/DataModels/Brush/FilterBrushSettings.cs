/*
 * Settable implementation of the brush filter setting that says whether the mask is visible.
 */
namespace Common.Core.DataModels.Brush
{
    public class FilterBrushSettings : IFilterBrushSettings
    {
        public bool IsMaskVisible { get; set; }
    }
}
