/*
 * Refinement modes; Remove is the only member, so it is the default.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum RefinementMode
    {
        Remove,
    }
}
