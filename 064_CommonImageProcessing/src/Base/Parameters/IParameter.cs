/*
 * A marker interface with no members, so any class can implement it.
 */
namespace Common.ImageProcessing.Base.Parameters
{
    public interface IParameter
    {
    }
}
