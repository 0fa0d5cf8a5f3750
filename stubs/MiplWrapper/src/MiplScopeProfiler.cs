// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a timing mark for a scope.
namespace MiplWrapper
{
    public class MiplScopeProfiler : System.IDisposable
    {
        public MiplScopeProfiler(string name)
        {
            MiplProfiler.ProfileBegin(name);
        }

        public void Dispose()
        {
            MiplProfiler.ProfileEnd();
        }
    }
}
