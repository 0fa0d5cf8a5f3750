/*
 * Immutable result of a request-token step: the authorize URL plus the request token and its
 * secret, set once by the constructor and never validated.
 */
namespace Common.Web.DataModels
{
    public class AuthResultDataModel
    {
        public string AuthorizeUrl { get; }

        public string RequestToken { get; }

        public string RequestTokenSecret { get; }

        public AuthResultDataModel(string authorizeUrl, string requestToken, string requestTokenSecret)
        {
            AuthorizeUrl = authorizeUrl;
            RequestToken = requestToken;
            RequestTokenSecret = requestTokenSecret;
        }
    }
}
