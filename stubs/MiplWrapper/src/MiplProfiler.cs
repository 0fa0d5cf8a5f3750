// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: timing marks.
namespace MiplWrapper
{
    public static class MiplProfiler
    {
        public static void ProfileBegin(string name)
        {
        }

        public static void ProfileEnd()
        {
        }
    }
}
