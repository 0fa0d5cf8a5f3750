/*
 * Empty interface implemented by MainWindowViewModelBase.
 */
namespace Sydalin.DAM.AppBase.Interfaces
{
    public interface IMainWindowViewModelBase
    {
    }
}
