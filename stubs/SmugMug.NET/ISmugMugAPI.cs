// Stand-in for SmugMug.NET (client of the SmugMug web service), written for this project: plain, it reaches no service, so every call that would need it fails.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SmugMug.NET
{
    public interface ISmugMugAPI
    {
        Task<User> GetAuthenticatedUser();

        Task<List<Album>> GetAlbums(User user, int maxAlbumCount);

        Task<ImagePostResponse> UploadImage(Album album, string filePath, Dictionary<string, string> imageParams);
    }
}
