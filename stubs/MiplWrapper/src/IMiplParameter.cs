// Stand-in for the MiplWrapper image engine library, written for this project: an effect parameter.
namespace MiplWrapper
{
    public interface IMiplParameter
    {
    }
}
