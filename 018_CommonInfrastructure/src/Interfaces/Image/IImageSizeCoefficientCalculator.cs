/*
 * Exposes a single double, LowImageCoefficient.
 */
namespace Common.Infrastructure.Interfaces.Image
{
	public interface IImageSizeCoefficientCalculator
	{
		double LowImageCoefficient { get; }
	}
}
