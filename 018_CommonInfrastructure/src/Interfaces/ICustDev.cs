/*
 * Exposes a single check that reports whether the app may run.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface ICustDev
    {
        bool CanRunApp();
    }
}
