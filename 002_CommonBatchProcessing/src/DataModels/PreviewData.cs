/*
 * Pairs a preview bitmap with a flag telling whether its source is raw.
 */
using System.Windows.Media.Imaging;

namespace Common.BatchProcessing.DataModels
{
    public class PreviewData
    {
        public BitmapSource Image { get; set; }

        public bool IsRaw { get; set; }
    }
}
