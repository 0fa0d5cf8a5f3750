/*
 * An empty class with no fields, properties or methods to set.
 */
namespace Common.ImageProcessing.Base.Edits
{
    public class ToolDescription
    {
    }
}
