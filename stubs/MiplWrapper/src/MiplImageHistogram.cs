// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: histogram pictures.
// Nothing is counted or drawn: the pictures are blank bitmaps of the size asked for.
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplImageHistogram
    {
        private readonly IResultFactory _resultFactory;

        public MiplImageHistogram(IResultFactory resultFactory, IConvertImageHelper helper)
        {
            _resultFactory = resultFactory;
        }

        public void setRed(Color color) { }
        public void setGreen(Color color) { }
        public void setBlue(Color color) { }
        public void setLuminance(Color color) { }
        public void setCurves(Color color) { }
        public void setBackground(Color color) { }
        public void setCurvesBackground(Color color) { }

        public void CalculateHistogram(IMiplImage image) { }

        public void CalculateHistogram(BitmapSource image) { }

        public IResult<BitmapSource> GetImageHistogram(int histogramType, Size size)
        {
            return BlankImage.Result(_resultFactory, BlankImage.Create(size));
        }

        public IResult<BitmapSource> GetImageHistogramCurves(int histogramType, Size size)
        {
            return BlankImage.Result(_resultFactory, BlankImage.Create(size));
        }
    }
}
