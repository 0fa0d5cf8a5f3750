/*
 * Histogram builder whose color setters each return a HistogramWrapper, so calls can be chained.
 * GenerateHistograms produces images from a WPF bitmap or a MIPL image. BackgroundColor takes an
 * optional curves color that defaults to null.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using MiplWrapper;

namespace Common.Core.MiplModels
{
	public interface IHistogramWrapper
	{
		HistogramWrapper BackgroundColor(Color color, Color? curvesBackgroundColor = null);
		HistogramWrapper BlueColor(Color color);
		HistogramWrapper CurvesColor(Color color);
        HistogramImages GenerateHistograms(BitmapSource image);
		HistogramImages GenerateHistograms(IMiplImage image);
		HistogramWrapper GreenColor(Color color);
		HistogramWrapper LuminanceColor(Color color);
		HistogramWrapper RedColor(Color color);
	}
}
