// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the engine's clone and stamp tool on one layer.
namespace MiplWrapper
{
    public class MiplCloneAndStampController
    {
    }
}
