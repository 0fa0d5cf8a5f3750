// Stand-in for the MiplWrapper image engine library, written for this project: the engine's clone and stamp tool on one layer.
namespace MiplWrapper
{
    public class MiplCloneAndStampController
    {
    }
}
