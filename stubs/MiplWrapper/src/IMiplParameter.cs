// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: an effect parameter.
namespace MiplWrapper
{
    public interface IMiplParameter
    {
    }
}
