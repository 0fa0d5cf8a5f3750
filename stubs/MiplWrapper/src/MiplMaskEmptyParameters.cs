// Stand-in for the MiplWrapper image engine library, written for this project: whether a mask is empty.
namespace MiplWrapper
{
    public class MiplMaskEmptyParameters
    {
    }
}
