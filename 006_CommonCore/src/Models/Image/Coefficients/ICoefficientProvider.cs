/*
 * Supplies coefficients and weights for CPU mark and monitor pixels per inch, as doubles.
 */
namespace Common.Core.Models.Image.Coefficients
{
	internal interface ICoefficientProvider
	{
		double GetDefaultLowImageCoefficient();
		double GetOptimalCpuMark();
		double GetOptimalMonitorPixelPerInch();
		double GetPixelPerInchWeight();
		double GetCPUMarkWeight();
	}
}
