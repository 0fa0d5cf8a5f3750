/*
 * Holds one catalog image as stored in the catalog file, with settable properties behind the
 * read-only IDAMImageModel view.
 */
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// A catalog image as stored in the catalog file.
    /// </summary>
    public class DAMImageModel : IDAMImageModel
    {
        /// <summary>
        /// Each new instance gets a fresh guid string; a value set afterwards, such as one read
        /// from the catalog file, replaces it.
        /// </summary>
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();
        public string FilePath { get; set; }
        public string FolderGuid { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public long Size { get; set; }
        public bool IsRaw { get; set; }
        public ImageAttributesModel ImageAttributesModel { get; set; } = new ImageAttributesModel();
        public ImageStateModel CurrentState { get; set; }
        public int Rating { get; set; }
        public ImageColorType ColorType { get; set; }
        public ImageFlagType FlagType { get; set; }

        /// <summary>
        /// Returns only the name part of FilePath; a null path gives null.
        /// </summary>
        public string GetFileName() => System.IO.Path.GetFileName(FilePath);
    }
}
