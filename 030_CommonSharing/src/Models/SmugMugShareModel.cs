/*
 * Shares to SmugMug: it exports to a temporary JPEG, signs in through OAuth 1.0a, loads the user's
 * albums and uploads the file into a chosen album with an optional title, caption and keywords.
 * Signed-in state is three fields: credentials, API client and user. ProcessAuthResponseAsync sets
 * all three, ClearCredentials clears all three, and ShareImageAsync treats any missing one as
 * signed out. Albums reach the UI through the UpdateAlbums delegate together with the AuthComplete
 * and ShowImageUploadForm events. The temp path stored by ShareImageAsync is the file that
 * UploadImageAsync sends, so an upload must follow a share.
 */
using Common.Sharing.Helpers;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.Logics.Loggers;
using Common.Sharing.DataModels;
using Common.Sharing.Resources;
using Common.Web.Helpers;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Threading.Tasks;
using SmugMug.NET;

namespace Common.Sharing.Models
{
    public class SmugMugShareModel : BaseServiceShareModel
    {
        #region Props

        protected override string RequestUrl => "https://api.smugmug.com/services/oauth/1.0a/getRequestToken";
        protected override string AuthorizeUrl => "https://api.smugmug.com/services/oauth/1.0a/authorize";
        protected override string AccessUrl => "https://api.smugmug.com/services/oauth/1.0a/getAccessToken";
        protected override string ConsumerKey => "YOUR_SMUGMUG_CONSUMER_KEY";
        protected override string ConsumerSecret => "YOUR_SMUGMUG_CONSUMER_SECRET";

        #endregion

        #region Fields

        private OAuthCredentials _authCredentials;
        private User _smugMugUser;
        private ISmugMugAPI _smugMugAPI;
        private List<Album> _smugMugAlbums;
        private string _tempFilePath;

        #endregion

        #region Events

        /// <summary>
        /// A settable delegate property rather than an event, so assigning it replaces every
        /// handler, while += still combines them. It is invoked with the full album list after
        /// sign-in or after a refresh.
        /// </summary>
        public Action<List<Album>> UpdateAlbums { get; set; }

        #endregion

        #region Constructors

        public SmugMugShareModel() { }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false on a missing temp path, a failed export or a failed album load. The last
        /// two are also reported through UploadFinished; a missing path is not. It returns true
        /// once sign-in has started or the upload form is shown.
        /// </summary>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public override async Task<bool> ShareImageAsync(IImageDocument document, IExportInformationProvider provider)
        {
            _tempFilePath = document != null ? GetTempAttachmentPath(document.Name) : GetTempAttachmentPath(provider.ExportFileName);
            if (string.IsNullOrEmpty(_tempFilePath))
            {
                return false;
            }

            bool exportResult = await ShareImageJpgAsync(_tempFilePath, document, provider);
            if (!exportResult)
            {
                UploadResultDataModel operationResult = new UploadResultDataModel(false, ShareStrings.ImageExportingError);
                RaiseUploadFinished(operationResult);
                return false;
            }

            // If any of the three sign-in fields is missing, sign-in starts and the method returns
            // true at once. The albums are then loaded later in ProcessAuthResponseAsync.
            if (_smugMugAPI == null || _smugMugUser == null || _authCredentials == null)
            {
                string authUrl = await GenerateAuthUrlAsync();
                RaiseStartAuth(authUrl);
                return true;
            }

            // When already signed in, the album list is reloaded on every share, so albums created
            // since the last call also appear.
            bool isSuccessful = await UpdateAlbumsAsync();
            if (!isSuccessful)
            {
                UploadResultDataModel operationResult = new UploadResultDataModel(false, ShareStrings.AlbumsLoadingError);
                RaiseUploadFinished(operationResult);
                return false;
            }

            // AuthComplete is raised again with the stored user name, so the dialog shows it even
            // though no new sign-in took place.
            RaiseAuthComplete(_smugMugUser.Name);
            UpdateAlbums?.Invoke(_smugMugAlbums);
            RaiseShowImageUploadForm();
            return true;
        }

        /// <summary>
        /// Progress is shown during the upload and hidden on both paths. Success means
        /// UploadImageToServerAsync finished without throwing; the returned ImagePostResponse is
        /// not inspected.
        /// </summary>
        public async void UploadImageAsync(SmugMugUploadParameters uploadParams)
        {
            try
            {
                ShowProgress(ShareStrings.ProgresUploadingImage);
                await UploadImageToServerAsync(uploadParams);
                HideProgress();
                UploadResultDataModel uploadResult = new UploadResultDataModel(true, ShareStrings.ImageUploadingComplete);
                RaiseUploadFinished(uploadResult);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                HideProgress();
                UploadResultDataModel uploadResult = new UploadResultDataModel(false, ShareStrings.ImageUploadingError);
                RaiseUploadFinished(uploadResult);
            }
        }

        protected override void ClearCredentials()
        {
            _smugMugUser = null;
            _smugMugAPI = null;
            _authCredentials = null;
        }

        #region Private

        /// <summary>
        /// Steps run in order: access token, API client, authenticated user, albums, then events.
        /// An exception at any step leaves earlier fields set. For example, after a log-out, a
        /// failure in GetAuthenticatedUser leaves the credentials and API client set but the user
        /// null, so the next ShareImageAsync starts sign-in again.
        /// </summary>
        public override async void ProcessAuthResponseAsync(string response)
        {
            try
            {
                string verifier = OAuthHelper.GetVerifier(response);

                if (!string.IsNullOrEmpty(verifier))
                {
                    OAuthCredentials authCredentials = await GenerateOAuthAccessTokenAsync(verifier).ConfigureAwait(true);
                    _authCredentials = authCredentials;
                    _smugMugAPI = new SmugMugAPI(LoginType.OAuth, _authCredentials);
                    _smugMugUser = await _smugMugAPI.GetAuthenticatedUser();
                    _smugMugAlbums = await _smugMugAPI.GetAlbums(_smugMugUser, int.MaxValue);
                    RaiseAuthComplete(_smugMugUser.Name);
                    UpdateAlbums?.Invoke(_smugMugAlbums);
                    RaiseShowImageUploadForm();
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                UploadResultDataModel uploadResult = new UploadResultDataModel(false, ShareStrings.AuthorizationError);
                RaiseUploadFinished(uploadResult);
            }
        }

        /// <summary>
        /// On success it replaces _smugMugAlbums. On an exception it logs, keeps the previous list
        /// and returns false.
        /// </summary>
        private async Task<bool> UpdateAlbumsAsync()
        {
            try
            {
                _smugMugAlbums = await _smugMugAPI.GetAlbums(_smugMugUser, int.MaxValue);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }
        }

        /// <summary>
        /// Only non-empty fields become X-Smug-* entries. For example, title "Beach" with an empty
        /// caption and empty keywords yields a single entry. uploadParams.SmugMugAlbum must be
        /// non-null; the dialog's upload command returns early when no album is selected.
        /// </summary>
        private Task<ImagePostResponse> UploadImageToServerAsync(SmugMugUploadParameters uploadParams)
        {
            Dictionary<string, string> imageParams = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(uploadParams.ImageTitle))
            {
                imageParams.Add("X-Smug-Title", uploadParams.ImageTitle);
            }

            if (!string.IsNullOrEmpty(uploadParams.ImageCaption))
            {
                imageParams.Add("X-Smug-Caption", uploadParams.ImageCaption);
            }

            if (!string.IsNullOrEmpty(uploadParams.ImageKeywords))
            {
                imageParams.Add("X-Smug-Keywords", uploadParams.ImageKeywords);
            }

            return _smugMugAPI.UploadImage(uploadParams.SmugMugAlbum.Album, _tempFilePath, imageParams);
        }

        #endregion

        #endregion
    }
}
