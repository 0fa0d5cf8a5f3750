/*
 * Creates histogram generators from either a WPF bitmap frame or an IMiplImage.
 */
using MiplWrapper;
using System.Windows.Media.Imaging;

namespace Common.Core.Images.Base
{
	public interface IHistogramGeneratorFactory
	{
		IHistogramGenerator CreateHistogramGenerator(BitmapFrame result);

		IHistogramGenerator CreateHistogramGenerator(IMiplImage miplImage);
	}
}
