/*
 * Freemium access states; the explicit values fix the integers at 0 to 3.
 */
namespace Common.Web.DataModels.Freemium
{
    public enum FreemiumStatus
    {
        FreemiumIsNotAvailable = 0,
        FirstFreemiumAccess = 1,
        ContinueWork = 2,
        FreemiumBlockedByServerTimeout = 3
    }
}
