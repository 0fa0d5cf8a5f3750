/*
 * Holds the title, caption, keywords and target album chosen for a SmugMug image upload.
 */
namespace Common.Sharing.DataModels
{
    public class SmugMugUploadParameters
    {
        public string ImageTitle { get; set; }
        public string ImageCaption { get; set; }
        public string ImageKeywords { get; set; }
        public SmugMugAlbum SmugMugAlbum { get; set; }
    }
}
