// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project.
namespace MiplWrapper
{
    public enum MiplInitErrorCode
    {
        Ok
    }
}
