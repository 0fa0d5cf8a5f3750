namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// New portfolio album data.
    /// </summary>
    public class PortfolioNewAlbum
    {
        /// <summary>
        /// Album Id.
        /// </summary>
        public string AlbumId { get; set; }

        /// <summary>
        /// Album status.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// How many images left to upload without errors.
        /// </summary>
        public int ImagesLeft { get; set; }
    }
}
