/*
 * Checks whether a version string is actual and returns the application's version as a string.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IVersionHelper
    {
        bool IsVersionActual(string version);
        string GetApplicationVersion();
    }
}
