// Stand-in for the MiplWrapper image engine library, written for this project: the engine's brush on one layer's mask.
namespace MiplWrapper
{
    public class MiplBrushController
    {
    }
}
