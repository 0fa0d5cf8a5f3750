/*
 * Export resize modes, numbered 0 to 10 in declared order. No two members share a value.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
    public enum ResizeTypes
    {
        ActualSize,
        LongEdge,
        ShortEdge,
        ExplicitDimensions,
        Dimensions,
        Fit,
        Original,
        None,
        Native,
        Relative,
        Absolute,
    }
}
