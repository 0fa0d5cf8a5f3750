/*
 * Names the overlay grids a crop composition suggestion can show.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum CompositionGridEnum
    {
        Thirds,
        GoldenSection,
        GoldenSectionSpiral,
        GoldenTriangle,
        Center,
    }
}
