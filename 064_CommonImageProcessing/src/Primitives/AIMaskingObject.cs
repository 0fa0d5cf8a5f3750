/*
 * An empty class in the primitives namespace that declares no members.
 */
namespace Common.ImageProcessing.Primitives
{
    public class AIMaskingObject
    {
    }
}
