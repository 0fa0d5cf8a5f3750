// Stand-in for SmugMug.NET (client of the SmugMug web service): plain, it reaches no service; calls that would fail.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SmugMug.NET
{
    /// <summary>
    /// Every call would need the service, so each returns a faulted task.
    /// </summary>
    public class SmugMugAPI : ISmugMugAPI
    {
        private readonly LoginType _loginType;
        private readonly OAuthCredentials _credentials;

        public SmugMugAPI(LoginType loginType, OAuthCredentials credentials)
        {
            _loginType = loginType;
            _credentials = credentials;
        }

        public Task<User> GetAuthenticatedUser() => Task.FromException<User>(Unreachable());

        public Task<List<Album>> GetAlbums(User user, int maxAlbumCount) => Task.FromException<List<Album>>(Unreachable());

        public Task<ImagePostResponse> UploadImage(Album album, string filePath, Dictionary<string, string> imageParams) => Task.FromException<ImagePostResponse>(Unreachable());

        private static HttpRequestException Unreachable() => new("The SmugMug service cannot be reached: this build holds no SmugMug client.");
    }
}
