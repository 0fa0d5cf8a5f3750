/*
 * Holds read-only camera data for one image, set once through the constructor and sent with a
 * 500px upload only when IncludeExif is on.
 */
using System;

namespace Common.Sharing.DataModels
{
    public class ImageExifDataModel
    {
        /// <summary>
        /// Converted to a fraction string before upload.
        /// </summary>
        public float ShutterSpeed { get; }
        public float FocalLength { get; }
        public float Aperture { get; }
        public float ISO { get; }
        /// <summary>
        /// Sent as taken_at in yyyy-MM-ddTHH:mm:sszzz form, which includes the UTC offset.
        /// </summary>
        public DateTime DateTimeCreated { get; }
        public string Camera { get; }
        public string Lens { get; }

        public ImageExifDataModel(
            float shutterSpeed,
            float focalLength,
            float aperture,
            float iSO,
            DateTime dateTimeCreated,
            string camera,
            string lens)
        {
            ShutterSpeed = shutterSpeed;
            FocalLength = focalLength;
            Aperture = aperture;
            ISO = iSO;
            DateTimeCreated = dateTimeCreated;
            Camera = camera;
            Lens = lens;
        }
    }
}
