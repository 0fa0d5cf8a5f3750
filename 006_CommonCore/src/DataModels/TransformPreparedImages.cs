using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
    /// <summary>
    /// The images a transform works on: the transformed layer, its image and the image below it.
    /// </summary>
    public class TransformPreparedImages
    {
        public Layer ForegroundImageLayer { get; set; }
        public BitmapSource ForegroundImage { get; set; }
        public BitmapSource BackgroundImage { get; set; }
    }
}
