// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: starts and stops the engine.
namespace MiplWrapper
{
    public static class MiplInit
    {
        public static MiplInitErrorCode Initialize(MiplContext context, string settingsFolder)
        {
            return MiplInitErrorCode.Ok;
        }

        public static void TearDown()
        {
        }
    }
}
