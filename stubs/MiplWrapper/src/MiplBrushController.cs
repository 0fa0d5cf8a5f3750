// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the engine's brush on one layer's mask.
namespace MiplWrapper
{
    public class MiplBrushController
    {
    }
}
