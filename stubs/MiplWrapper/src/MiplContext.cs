// Stand-in for the MiplWrapper image engine library, written for this project.
namespace MiplWrapper
{
    public enum MiplContext
    {
        SydalinDAM,
        Sydalin4
    }
}
