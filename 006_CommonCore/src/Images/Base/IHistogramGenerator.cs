/*
 * Builds histogram controls of a chosen type, either plain or for the curves view.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Images.Base
{
	public interface IHistogramGenerator
	{
		IImageControl CreateHistogram(HistogramEnum histogramType);

		IImageControl CreateCurvesHistogram(HistogramEnum histogramType);
	}
}
