/*
 * Declares what the main window's view model must provide: the DAM container, the shortcut and
 * top-menu view models, swappable window content, and an async initialization that takes the
 * migration result.
 */
using Sydalin.DAM.AppBase.ViewModels;
using Sydalin.DAM.TopMenu.ViewModels;
using Common.Infrastructure.DataModels.Migration;
using System.Windows;
using System.Threading.Tasks;
using Sydalin.DAM.Core.Containers;

namespace Sydalin.DAM.AppBase.Interfaces
{
    public interface IMainWindowViewModelBase
    {
        DAMContainer Container { get; }
        ShortcutsViewModel ShortcutsViewModel { get; }
        FrameworkElement MainWindowContent { get; set; }
        TopMenuViewModel TopMenuViewModel { get; set; }
        Task InitializeAsync(MigrationResult migrationResult);
    }
}
