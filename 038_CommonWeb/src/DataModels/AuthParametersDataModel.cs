/*
 * Immutable holder for the endpoints, consumer credentials and OAuth version that an authorization
 * flow needs. The constructor fixes every value without checks, so null or empty arguments pass
 * through unchanged.
 */
namespace Common.Web.DataModels
{
    public class AuthParametersDataModel
    {
        public string AuthorizeUrl { get; }

        public string RequestUrl { get; }

        public string ConsumerKey { get; }

        public string ConsumerSecret { get; }

        public string OAuthVersion { get; }

        public AuthParametersDataModel(string authorizeUrl, string requestUrl, string consumerKey, string consumerSecret, string oAuthVersion)
        {
            AuthorizeUrl = authorizeUrl;
            RequestUrl = requestUrl;
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
            OAuthVersion = oAuthVersion;
        }
    }
}
