// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: whether a mask is empty.
namespace MiplWrapper
{
    public class MiplMaskEmptyParameters
    {
    }
}
