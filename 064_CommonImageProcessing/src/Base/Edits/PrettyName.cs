/*
 * Declares an empty type that holds no data and has no behavior.
 */
namespace Common.ImageProcessing.Base.Edits
{
    public class PrettyName
    {
    }
}
