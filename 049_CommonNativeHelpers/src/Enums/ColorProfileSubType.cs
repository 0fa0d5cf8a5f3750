/*
 * Color profile subtypes numbered from zero in declaration order; reordering members changes their
 * values.
 */
namespace Common.Native.Helpers.Enums
{
    internal enum ColorProfileSubType : uint
    {
        CPST_PERCEPTUAL,
        CPST_RELATIVE_COLORIMETRIC,
        CPST_SATURATION,
        CPST_ABSOLUTE_COLORIMETRIC,
        CPST_NONE,
        CPST_RGB_WORKING_SPACE,
        CPST_CUSTOM_WORKING_SPACE,
    }
}
