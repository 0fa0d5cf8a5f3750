/*
 * Read-only view of a brush filter setting: whether its mask is visible.
 */
namespace Common.Core.DataModels.Brush
{
    public interface IFilterBrushSettings
    {
        bool IsMaskVisible { get; }
    }
}
