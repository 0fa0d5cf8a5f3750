/*
 * Plain snapshot of an image document's width, height and color depth.
 */
namespace Common.ShortInfoPanel.DataModels
{
    public class DocumentShortInfo
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int ColorDepth { get; set; }
    }
}
