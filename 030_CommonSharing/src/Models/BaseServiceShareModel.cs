/*
 * Adds an OAuth 1.0 sign-in flow on top of the shared export and upload base. A derived service
 * supplies the endpoint URLs and the consumer key and secret, and may override the OAuth version.
 * GenerateAuthUrlAsync obtains a request token, stores the token and secret in fields and returns
 * the authorize URL, which is raised through StartAuth so a view can show the sign-in page. After
 * the user approves, the derived ProcessAuthResponseAsync extracts a verifier and calls
 * GenerateOAuthAccessTokenAsync, which reuses the stored request token pair. GenerateAuthUrlAsync
 * must therefore run before any access-token exchange.
 */
using Common.Sharing.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Sharing.DataModels;
using Common.Sharing.Resources;
using Common.Web.DataModels;
using Common.Web.Helpers;
using System;
using System.Threading.Tasks;
using SmugMug.NET;

namespace Common.Sharing.Models
{
    public abstract class BaseServiceShareModel : BaseShareModel
    {
        #region Props

        protected abstract string RequestUrl { get; }
        protected abstract string AuthorizeUrl { get; }
        protected abstract string AccessUrl { get; }
        protected abstract string ConsumerKey { get; }
        protected abstract string ConsumerSecret { get; }
        /// <summary>
        /// Derived services may override this; the value is passed to OAuthHelper in both the
        /// request and access steps.
        /// </summary>
        protected virtual string OAuthVersion => "1.0a";

        #endregion

        #region Fields

        /// <summary>
        /// Request token pair written by GenerateAuthUrlAsync and read by
        /// GenerateOAuthAccessTokenAsync; both stay null until the first authorize URL is
        /// generated.
        /// </summary>
        private string _requestToken;
        private string _requestTokenSecret;

        #endregion

        #region Events

        public event Action<string> StartAuth;
        public event Action<string> AuthComplete;
        public event Action ShowImageUploadForm;

        #endregion

        #region Methods        

        /// <summary>
        /// Drops the derived class's credentials and immediately starts a fresh sign-in. A failure
        /// to obtain a new request token is logged and reported through UploadFinished as an
        /// authorization error rather than thrown to the caller.
        /// </summary>
        public async Task LogOutAsync()
        {
            ClearCredentials();
            try
            {
                string authUrl = await GenerateAuthUrlAsync();
                RaiseStartAuth(authUrl);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                UploadResultDataModel uploadResult = new UploadResultDataModel(false, ShareStrings.AuthorizationError);
                RaiseUploadFinished(uploadResult);
            }
        }

        public abstract void ProcessAuthResponseAsync(string response);

        protected async Task<OAuthCredentials> GenerateOAuthAccessTokenAsync(string verifier)
        {
            // The same parameter model is used for both steps, but here the second URL is
            // AccessUrl, whereas GenerateAuthUrlAsync passes RequestUrl in that slot.
            AuthParametersDataModel authParams =
                new AuthParametersDataModel(AuthorizeUrl, AccessUrl, ConsumerKey, ConsumerSecret, OAuthVersion);
            return await OAuthHelper.GenerateOAuthAccessTokenAsync(authParams, _requestToken, _requestTokenSecret, verifier);
        }

        protected async Task<string> GenerateAuthUrlAsync()
        {
            AuthParametersDataModel authParams =
                new AuthParametersDataModel(AuthorizeUrl, RequestUrl, ConsumerKey, ConsumerSecret, OAuthVersion);
            AuthResultDataModel authResult = await OAuthHelper.GenerateAuthUrlAsync(authParams);
            // Each call overwrites the previous pair, so a later access-token exchange always uses
            // the most recently issued request token.
            _requestToken = authResult.RequestToken;
            _requestTokenSecret = authResult.RequestTokenSecret;
            return authResult.AuthorizeUrl;
        }

        public abstract Task<bool> ShareImageAsync(IImageDocument document, IExportInformationProvider provider);

        #region Raising Events

        protected void RaiseStartAuth(string authURL)
        {
            StartAuth?.Invoke(authURL);
        }

        protected void RaiseAuthComplete(string userName)
        {
            AuthComplete?.Invoke(userName);
        }

        protected void RaiseShowImageUploadForm()
        {
            ShowImageUploadForm?.Invoke();
        }

        #endregion

        protected abstract void ClearCredentials();

        #endregion
    }
}
