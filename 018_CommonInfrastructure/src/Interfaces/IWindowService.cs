/*
 * Closes a window that is identified by its view model object rather than by the window itself.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IWindowService
    {
        void CloseWindow(object viewModel);
    }
}
