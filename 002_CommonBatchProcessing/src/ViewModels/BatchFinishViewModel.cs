/*
 * Backs the headerless completion panel shown after a batch run, sized 291 by 125. It offers two
 * actions: opening the export directory taken from the current batch settings, and closing the
 * batch through the shared command mediator. OnNavigateTo swaps the held data, so the folder
 * opened is the one configured in the most recently received batch.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.ViewModels.Base;
using Common.Files.Helpers;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels
{
    public class BatchFinishViewModel : BatchBaseViewModel
    {
        private DelegateCommand _showInFolderCommand;
        private DelegateCommand _backToAppCommand;

        private string _backButtonText;

        private BatchData _data;

        private ICommonCommandMediatorContainer _mediatorContainer;
        
        public BatchFinishViewModel(BatchData data)
        {
            Width = 291;
            Height = 125;
            IsShowHeader = false;

            _data = data;

            _backButtonText = "Back to <AppName>".Translate();
            // Resolved once here; the back command relies on this mediator to close the batch.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        public DelegateCommand ShowInFolderCommand => _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInFolder));

        public DelegateCommand BackToAppCommand => _backToAppCommand ?? (_backToAppCommand = new DelegateCommand(BackToApp));

        public string BackButtonText => _backButtonText;

        public override bool IsRawDevelopApply => true;

        private void ShowInFolder()
        {
            // Reads the directory through Settings and NamingSettings of the current data, so both
            // must be set.
            FileSystemHelper.DirectoryOpen(_data.Settings.NamingSettings.ExportDirectory);
        }

        private void BackToApp()
        {
            _mediatorContainer.BatchCommands.CloseBatch.Execute();
        }

        public override void OnNavigateTo(BatchData data)
        {
            _data = data;
        }

        public override void OnClose()
        {
        }
    }
}
