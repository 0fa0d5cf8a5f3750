namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// The edit state of a catalog image: a hash that changes with every edit and its crop.
    /// </summary>
    public class ImageStateModel
    {
        public string Hash { get; set; }

        public string CropInfo { get; set; }
    }
}
