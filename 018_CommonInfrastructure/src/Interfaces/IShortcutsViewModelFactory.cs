/*
 * Supplies an IShortcutsViewModel through a single factory method.
 */
using Common.Infrastructure.Interfaces.ViewModels;

namespace Common.Infrastructure.Interfaces
{
    public interface IShortcutsViewModelFactory
    {
        IShortcutsViewModel GetShortcutsViewModel();
    }
}
