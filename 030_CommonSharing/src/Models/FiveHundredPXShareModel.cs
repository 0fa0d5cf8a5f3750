/*
 * Shares an image to 500px. It exports the image to a temporary JPEG, ensures OAuth credentials
 * through the base sign-in flow, then uploads with FiveHundredPxAPIHelper. ShareImageAsync stores
 * the temp path in a field that UploadImageAsync later reads, so an upload must follow a
 * successful share call. Without credentials, StartAuth is raised, and ProcessAuthResponseAsync
 * later stores the credentials and shows the upload form. With credentials already held, the form
 * is shown directly.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Sharing.DataModels;
using Common.Sharing.Helpers;
using Common.Sharing.Resources;
using Common.Web.Helpers;
using System;
using System.Threading.Tasks;
using SmugMug.NET;

namespace Common.Sharing.Models
{
    public class FiveHundredPXShareModel : BaseServiceShareModel
    {
        #region Props

        /// <summary>
        /// The endpoints and OAuth version are taken from FiveHundredPxAPIHelper instead of being
        /// fixed here.
        /// </summary>
        protected override string OAuthVersion => FiveHundredPxAPIHelper.OAuthVersion;
        protected override string RequestUrl => FiveHundredPxAPIHelper.RequestUrl;
        protected override string AuthorizeUrl => FiveHundredPxAPIHelper.AuthorizeUrl;
        protected override string AccessUrl => FiveHundredPxAPIHelper.AccessUrl;
        protected override string ConsumerKey => "YOUR_500PX_CONSUMER_KEY";
        protected override string ConsumerSecret => "YOUR_500PX_CONSUMER_SECRET";

        #endregion

        #region Fields

        /// <summary>
        /// Null means signed out. It is set by ProcessAuthResponseAsync and cleared by
        /// ClearCredentials, which LogOutAsync calls.
        /// </summary>
        private OAuthCredentials _authCredentials;
        /// <summary>
        /// Path of the JPEG exported by the last ShareImageAsync call; this is the file
        /// UploadImageAsync sends.
        /// </summary>
        private string _tempFilePath;

        #endregion

        #region Constructors

        public FiveHundredPXShareModel() { }

        #endregion

        #region Methods

        /// <summary>
        /// Uses the document's name when a document is given; otherwise it uses the provider's
        /// ExportFileName, so the provider must then be non-null. It returns false when no temp
        /// path is available or the export fails, and raises no UploadFinished in those cases.
        /// Exceptions from GenerateAuthUrlAsync reach the caller.
        /// </summary>
        public override async Task<bool> ShareImageAsync(IImageDocument document, IExportInformationProvider provider)
        {
            _tempFilePath = document != null ? GetTempAttachmentPath(document.Name) : GetTempAttachmentPath(provider.ExportFileName);
            bool result = !string.IsNullOrEmpty(_tempFilePath);
            if (result)
            {
                result = await ShareImageJpgAsync(_tempFilePath, document, provider);
            }

            if (result)
            {
                if (_authCredentials == null)
                {
                    string authUrl = await GenerateAuthUrlAsync();
                    RaiseStartAuth(authUrl);
                }
                else
                {
                    RaiseShowImageUploadForm();
                }
            }
            return result;
        }

        protected override void ClearCredentials()
        {
            _authCredentials = null;
        }

        /// <summary>
        /// A response without a verifier is ignored, leaving the dialog as it was. Any exception
        /// during the token exchange is logged and reported as an authorization error through
        /// UploadFinished. ConfigureAwait(true) resumes on the captured context, so the form event
        /// is raised there.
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
        /// Both a false return from the helper and an exception end as an error result. Every path
        /// finishes by raising UploadFinished.
        /// </summary>
        public async Task UploadImageAsync(FiveHundredPxUploadParameters parameters)
        {
            RaiseUploadStarted();
            RaiseUploadStarted();
            UploadResultDataModel uploadResult;
            try
            {
                bool isSuccessful = await FiveHundredPxAPIHelper.TryUploadImageToServer(parameters, _tempFilePath, _authCredentials);
                if (isSuccessful)
                {
                    uploadResult = new UploadResultDataModel(true, ShareStrings.ImageUploadingComplete);
                }
                else
                {
                    uploadResult = new UploadResultDataModel(false, ShareStrings.ImageUploadingError);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                uploadResult = new UploadResultDataModel(false, ShareStrings.ImageUploadingError);
            }

            RaiseUploadFinished(uploadResult);
        }

        #endregion
    }
}
