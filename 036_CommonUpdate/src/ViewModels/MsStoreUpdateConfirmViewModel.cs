/*
 * Exposes the three choices of the MS Store update prompt as commands over its model: remind later
 * and install invoke the model's callbacks, and show in store opens the store page through the
 * model.
 */
using Common.MVVM;
using Common.Update.Models;
using Prism.Commands;

namespace Common.Update.ViewModels;

internal class MsStoreUpdateConfirmViewModel : ObservableItem
{
    private DelegateCommand? _remindCommand;
    private DelegateCommand? _installCommand;
    private DelegateCommand? _showMsStoreCommand;
    private readonly MsStoreUpdateConfirmModel _model;

    /// <summary>
    /// Each command is created on first access and then cached, so every binding gets the same
    /// instance.
    /// </summary>
    public DelegateCommand RemindCommand
        => _remindCommand ??= new DelegateCommand(RemindCommandExecute);

    public DelegateCommand ShowInStoreCommand
        => _showMsStoreCommand ??= new DelegateCommand(ShowInStoreCommandExecute);

    public DelegateCommand InstallCommand
        => _installCommand ??= new DelegateCommand(InstallCommandExecute);

    public MsStoreUpdateConfirmViewModel(MsStoreUpdateConfirmModel model)
    {
        _model = model;
    }

    private void RemindCommandExecute()
    {
        _model.UpdateFinished?.Invoke();
    }

    private void InstallCommandExecute()
    {
        _model.DownloadUpdate?.Invoke();
    }

    private void ShowInStoreCommandExecute()
    {
        _model.OpenMsStore();
    }
}
