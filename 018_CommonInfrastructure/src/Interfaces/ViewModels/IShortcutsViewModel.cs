/*
 * Declares a view model whose shortcuts are set up through one call.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IShortcutsViewModel
    {
        void InitShortcuts();
    }
}
