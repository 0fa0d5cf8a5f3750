/*
 * Color profile types, implicitly numbered 0 to 3 in order.
 */
namespace Common.Native.Helpers.Enums
{
    internal enum ColorProfileType : uint
    {
        CPT_ICC,
        CPT_DMP,
        CPT_CAMP,
        CPT_GMMP,
    }
}
