using CefSharp;
using Common.MVVM;
using Common.Sharing.DataModels;
using Common.Sharing.Enums;
using Common.Sharing.Views;
using Prism.Commands;

namespace Common.Sharing.ViewModels
{
    /// <summary>
    /// What every share dialog shows: the current page, the sign-in address, the signed-in user and
    /// the upload result. Closing the dialog unsubscribes the view model from its model.
    /// </summary>
    public abstract class BaseShareViewModel : ObservableItem
    {
        protected ShareDialogWindow _shareDialogWindow;

        private ShareDialogStateEnum _dialogState;
        private string _authUrl;
        private string _userName;
        private UploadResultDataModel _uploadResult;

        public abstract DelegateCommand CancelCommand { get; }

        public abstract DelegateCommand UploadImageCommand { get; }

        public abstract DelegateCommand<FrameLoadStartEventArgs> FrameLoadStart { get; }

        public ShareDialogStateEnum DialogState
        {
            get => _dialogState;
            set
            {
                _dialogState = value;
                RaisePropertyChanged();
            }
        }

        public string AuthUrl
        {
            get => _authUrl;
            set
            {
                _authUrl = value;
                RaisePropertyChanged();
            }
        }

        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Setting a result switches the dialog to the upload status page.
        /// </summary>
        public UploadResultDataModel UploadResult
        {
            get => _uploadResult;
            set
            {
                _uploadResult = value;
                RaisePropertyChanged();
                DialogState = ShareDialogStateEnum.UploadStatus;
            }
        }

        protected void ShowShareDialog()
        {
            _shareDialogWindow?.Show();
        }

        protected void CloseShareDialog()
        {
            UnsubscribeEvents();
            _shareDialogWindow?.Close();
        }

        protected abstract void UnsubscribeEvents();
    }
}
