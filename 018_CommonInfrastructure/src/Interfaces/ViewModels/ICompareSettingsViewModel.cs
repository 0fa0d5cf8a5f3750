/*
 * Exposes only whether compare mode is split, as a read-only flag.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface ICompareSettingsViewModel
    {
        bool IsSplitCompare { get; }
    }
}
