/*
 * Drives the SmugMug share dialog. It forwards a share request to SmugMugShareModel and reacts to
 * the model's events by switching the dialog between the authentication page and the upload form.
 * It also fills the album list and builds upload parameters from the bound fields. The embedded
 * browser's frame-load command spots the OAuth callback URL, closes the browser and passes the URL
 * to the model for the token exchange. Model events are subscribed in the constructor and removed
 * in UnsubscribeEvents. A finished upload closes the dialog after a four-second delay.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CefSharp;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Sharing.DataModels;
using Common.Sharing.Enums;
using Common.Sharing.Models;
using Common.Sharing.Views;
using Prism.Commands;
using SmugMug.NET;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;

namespace Common.Sharing.ViewModels
{
    public class SmugMugShareDialogViewModel : BaseShareViewModel
    {
        #region Fields

        private readonly SmugMugShareModel _model;
        /// <summary>
        /// Captured at construction so the delayed close in OnUploadFinished can get back to the UI
        /// thread from a thread-pool task. It is null when no WPF Application exists, in which case
        /// the close never happens.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;

        private string _imageTitle;
        private string _imageCaption;
        private string _imageKeywords;
        private ObservableCollection<SmugMugAlbum> _smugMugAlbums;
        private SmugMugAlbum _selectedAlbum;
        private DelegateCommand _cancel;
        private DelegateCommand _logOut;
        private DelegateCommand _uploadImage;
        private DelegateCommand<FrameLoadStartEventArgs> _frameLoadStart;

        #endregion

        #region Properties

        /// <summary>
        /// The commands are created lazily on first access and then reused.
        /// </summary>
        public override DelegateCommand CancelCommand => _cancel ?? (_cancel = new DelegateCommand(CancelExecute));
        public override DelegateCommand UploadImageCommand => _uploadImage ?? (_uploadImage = new DelegateCommand(UploadImageExecute));

        public override DelegateCommand<FrameLoadStartEventArgs> FrameLoadStart =>
            _frameLoadStart ?? (_frameLoadStart = new DelegateCommand<FrameLoadStartEventArgs>(FrameLoadStartExecute));

        public DelegateCommand LogOutCommand => _logOut ?? (_logOut = new DelegateCommand(LogOutExecute));

        public string ImageTitle
        {
            get => _imageTitle;
            set
            {
                _imageTitle = value;
                RaisePropertyChanged();
            }
        }

        public string ImageCaption
        {
            get => _imageCaption;
            set
            {
                _imageCaption = value;
                RaisePropertyChanged();
            }
        }

        public string ImageKeywords
        {
            get => _imageKeywords;
            set
            {
                _imageKeywords = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<SmugMugAlbum> SmugMugAlbums
        {
            get => _smugMugAlbums;
            set
            {
                _smugMugAlbums = value;
                RaisePropertyChanged();
            }
        }

        public SmugMugAlbum SelectedAlbum
        {
            get => _selectedAlbum;
            set
            {
                _selectedAlbum = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to all five model notifications. The dialog window is created here with this
        /// view model, but it is shown only when the model raises StartAuth or ShowImageUploadForm.
        /// </summary>
        public SmugMugShareDialogViewModel(SmugMugShareModel smugMugShareModel)
        {
            _uiDispatcher = Application.Current?.Dispatcher;
            _smugMugAlbums = new ObservableCollection<SmugMugAlbum>();
            _model = smugMugShareModel.OrThrowIfNull(nameof(smugMugShareModel));
            _model.StartAuth += OnStartAuth;
            _model.AuthComplete += OnAuthComplete;
            _model.ShowImageUploadForm += OnShowImageUploadForm;
            _model.UpdateAlbums += OnUpdateAlbums;
            _model.UploadFinished += OnUploadFinished;
            _shareDialogWindow = new ShareDialogWindow(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Any exception from the model is logged and shown to the user as a generic translated
        /// message box.
        /// </summary>
        public async void ShareImage(IImageDocument document, IExportInformationProvider provider = null)
        {
            try
            {
                await _model.ShareImageAsync(document, provider);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                MessageBox.Show(TranslatorExtension.Translate("Oops. Something went wrong."));
            }
        }

        protected override void UnsubscribeEvents()
        {
            _model.StartAuth -= OnStartAuth;
            _model.AuthComplete -= OnAuthComplete;
            _model.ShowImageUploadForm -= OnShowImageUploadForm;
            _model.UpdateAlbums -= OnUpdateAlbums;
            _model.UploadFinished -= OnUploadFinished;
        }

        private void CancelExecute()
        {
            CloseShareDialog();
        }

        private void LogOutExecute()
        {
            // Log-out clears the model's sign-in and starts a new one. The task is not awaited, so
            // the command returns immediately.
            _model.LogOutAsync().DontAwait();
        }

        /// <summary>
        /// Does nothing until an album is selected. Title, caption and keywords are copied from the
        /// bound properties at the moment of the click.
        /// </summary>
        private void UploadImageExecute()
        {
            if (SelectedAlbum == null)
            {
                return;
            }

            SmugMugUploadParameters uploadParams = new SmugMugUploadParameters
            {
                ImageCaption = ImageCaption,
                ImageTitle = ImageTitle,
                ImageKeywords = ImageKeywords,
                SmugMugAlbum = SelectedAlbum
            };
            _model.UploadImageAsync(uploadParams);
        }

        #region Model event handling        

        /// <summary>
        /// An empty URL is ignored, leaving the dialog in its previous state.
        /// </summary>
        private void OnStartAuth(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            DialogState = ShareDialogStateEnum.Authentification;
            AuthUrl = url;
            ShowShareDialog();
        }

        private void OnAuthComplete(string userName)
        {
            UserName = userName;
        }

        private void OnShowImageUploadForm()
        {
            DialogState = ShareDialogStateEnum.ShareParameters;
            ShowShareDialog();
        }

        /// <summary>
        /// Each Album is wrapped in a SmugMugAlbum. The first becomes the selection, or null for an
        /// empty list, which keeps uploads disabled in effect until an album is selected.
        /// </summary>
        private void OnUpdateAlbums(System.Collections.Generic.List<Album> albums)
        {
            SmugMugAlbums.Clear();
            foreach (var album in albums.Select(x => new SmugMugAlbum(x))) SmugMugAlbums.Add(album);
            SelectedAlbum = SmugMugAlbums.FirstOrDefault();
        }

        /// <summary>
        /// The result is shown immediately. After 4000 ms on a pool thread, CancelExecute is posted
        /// to the UI dispatcher and closes the dialog, whether the upload succeeded or not.
        /// </summary>
        private void OnUploadFinished(UploadResultDataModel uploadResult)
        {
            UploadResult = uploadResult;
            Task.Run(async () =>
            {
                await Task.Delay(4000);
                _uiDispatcher?.BeginInvoke(new Action(CancelExecute));
            });
        }

        #endregion

        /// <summary>
        /// Any frame whose URL contains "OAuthCallback", matched case-sensitively, is treated as
        /// the sign-in redirect. The browser is closed before the full URL is passed to the model,
        /// which extracts the verifier from it.
        /// </summary>
        private void FrameLoadStartExecute(FrameLoadStartEventArgs args)
        {
            if (args.Url.Contains("OAuthCallback"))
            {
                args.Browser.CloseBrowser(true);
                _model?.ProcessAuthResponseAsync(args.Url);
            }
        }

        #endregion
    }
}
