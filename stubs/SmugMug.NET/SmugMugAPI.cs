// Stand-in for SmugMug.NET (client of the SmugMug web service), written for this project: plain, it reaches no service, so every call that would need it fails.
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
        public SmugMugAPI(LoginType loginType, OAuthCredentials credentials)
        {
        }

        public Task<User> GetAuthenticatedUser() => Task.FromException<User>(Unreachable());

        public Task<List<Album>> GetAlbums(User user, int maxAlbumCount) => Task.FromException<List<Album>>(Unreachable());

        public Task<ImagePostResponse> UploadImage(Album album, string filePath, Dictionary<string, string> imageParams) => Task.FromException<ImagePostResponse>(Unreachable());

        private static HttpRequestException Unreachable() => new("The SmugMug service cannot be reached: this build holds no SmugMug client.");
    }
}
