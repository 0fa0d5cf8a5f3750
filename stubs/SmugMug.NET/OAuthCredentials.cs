// Stand-in for SmugMug.NET (client of the SmugMug web service), written for this project: plain, it reaches no service, so every call that would need it fails.

namespace SmugMug.NET
{
    public class OAuthCredentials
    {
        public OAuthCredentials(string consumerKey, string consumerSecret, string accessToken, string accessTokenSecret)
        {
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
            AccessToken = accessToken;
            AccessTokenSecret = accessTokenSecret;
        }

        public string ConsumerKey { get; }

        public string ConsumerSecret { get; }

        public string AccessToken { get; }

        public string AccessTokenSecret { get; }
    }
}
