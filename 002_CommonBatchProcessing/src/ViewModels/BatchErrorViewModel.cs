/*
 * Backs a small, headerless batch error panel whose back button carries a translated label and
 * leads on to the error list. The constructor fixes a 291 by 125 size. OnNavigateTo replaces the
 * held batch data, so the back command forwards the most recently received BatchData.
 */
using System.Windows;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.ViewModels.Base;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels
{
    public class BatchErrorViewModel : BatchBaseViewModel
    {
        private DelegateCommand _backToAppCommand;
        private string _backButtonText;

        private BatchData _data;

        public BatchErrorViewModel(BatchData data)
        {
            Width = 291;
            Height = 125;
            IsShowHeader = false;

            _data = data;

            _backButtonText = "Back to <AppName>".Translate();
        }

        public DelegateCommand BackToAppCommand => _backToAppCommand ?? (_backToAppCommand = new DelegateCommand(BackToApp));

        public string BackButtonText => _backButtonText;

        public override bool IsRawDevelopApply => false;

        public override void OnClose()
        {
        }

        public override void OnNavigateTo(BatchData data)
        {
            _data = data;
        }

        private void BackToApp()
        {
            // Null-conditional call: when no navigation handler is attached, the command does
            // nothing.
            NavgateTo?.Invoke(BatchNavigationEnum.ErrorList, _data);
        }
    }
}
