/*
 * Runs the OAuth 1 sign-in of the share services as three calls made in order.
 * GenerateAuthUrlAsync gets a request token and builds the address the user opens. GetVerifier
 * takes the verifier from what the browser returns. GenerateOAuthAccessTokenAsync trades the
 * request token, its secret and that verifier for credentials. Both network steps POST through
 * ExecuteAsync to the same RequestUrl and read the reply as a form-encoded query. No state is kept
 * between calls, so the caller carries the token and secret.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Common.Web.DataModels;
using RestSharp;
using RestSharp.Authenticators;
using SmugMug.NET;

namespace Common.Sharing.Helpers
{
    /// <summary>
    /// The three OAuth 1 steps of the share services: a request token with its authorize address,
    /// the verifier from the browser's answer, and the exchange for access credentials.
    /// </summary>
    public static class OAuthHelper
    {
        /// <summary>
        /// The out-of-band callback tells the server there is no address to redirect to.
        /// </summary>
        private const string OutOfBandCallback = "oob";
        private const string TokenName = "oauth_token";
        private const string TokenSecretName = "oauth_token_secret";
        private const string VerifierName = "oauth_verifier";

        public static async Task<AuthResultDataModel> GenerateAuthUrlAsync(AuthParametersDataModel authParams)
        {
            var authenticator = OAuth1Authenticator.ForRequestToken(authParams.ConsumerKey, authParams.ConsumerSecret, OutOfBandCallback);

            var response = await ExecuteAsync(authParams.RequestUrl, authenticator);
            // A null body is parsed as empty, so missing fields read as null and the check below
            // throws with the HTTP status instead.
            var values = HttpUtility.ParseQueryString(response.Content ?? string.Empty);
            string requestToken = values[TokenName];
            string requestTokenSecret = values[TokenSecretName];

            if (string.IsNullOrEmpty(requestToken))
            {
                throw new InvalidOperationException("No request token received: " + response.StatusCode);
            }

            // The token is escaped so characters such as + or / survive; the result is
            // AuthorizeUrl?oauth_token=<escaped token>.
            string authorizeUrl = authParams.AuthorizeUrl + "?" + TokenName + "=" + Uri.EscapeDataString(requestToken);

            return new AuthResultDataModel(authorizeUrl, requestToken, requestTokenSecret);
        }

        public static async Task<OAuthCredentials> GenerateOAuthAccessTokenAsync(AuthParametersDataModel authParams, string requestToken, string requestTokenSecret, string verifier)
        {
            // The request token, its secret and the verifier must all come from one sign-in run.
            var authenticator = OAuth1Authenticator.ForAccessToken(authParams.ConsumerKey, authParams.ConsumerSecret, requestToken, requestTokenSecret, verifier);

            var response = await ExecuteAsync(authParams.RequestUrl, authenticator);
            var values = HttpUtility.ParseQueryString(response.Content ?? string.Empty);
            string accessToken = values[TokenName];

            if (string.IsNullOrEmpty(accessToken))
            {
                throw new InvalidOperationException("No access token received: " + response.StatusCode);
            }

            // The secret is passed on as read, so it is null if the reply lacks it.
            return new OAuthCredentials(authParams.ConsumerKey, authParams.ConsumerSecret, accessToken, values[TokenSecretName]);
        }

        /// <summary>
        /// Reads oauth_verifier from the address or query the browser ended on; null when absent.
        /// </summary>
        public static string GetVerifier(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            int queryStart = response.IndexOf('?');
            // Both "a?oauth_verifier=9" and "oauth_verifier=9" give "9".
            string query = queryStart >= 0 ? response.Substring(queryStart + 1) : response;

            return HttpUtility.ParseQueryString(query)[VerifierName];
        }

        private static Task<IRestResponse> ExecuteAsync(string url, IAuthenticator authenticator)
        {
            // Each call builds a new client, and the authenticator signs its empty POST with the
            // OAuth parameters.
            var client = new RestClient(url) { Authenticator = authenticator };

            return client.ExecuteAsync(new RestRequest(Method.POST));
        }
    }
}
