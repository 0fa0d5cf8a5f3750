/*
 * Carries the choices for one 500px upload, read by FiveHundredPxAPIHelper when it builds the
 * metadata request.
 */
namespace Common.Sharing.DataModels
{
    public class FiveHundredPxUploadParameters
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
        public string Location { get; set; }
        public PrivacyDataModel Privacy { get; set; }
        public CategoryDataModel Category { get; set; }
        /// <summary>
        /// Sent as-is as nsfw; being an int it is always included, 0 when unset.
        /// </summary>
        public int NSFW { get; set; }
        public bool IncludeExif { get; set; }
        public ImageExifDataModel ExifData { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
