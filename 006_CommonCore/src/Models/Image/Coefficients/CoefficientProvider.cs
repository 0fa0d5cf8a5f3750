/*
 * Answers each ICoefficientProvider query by returning one private constant; nothing is read,
 * computed or stored, so every call gives the same number and the getters may be called in any
 * order.
 */
namespace Common.Core.Models.Image.Coefficients
{
    /// <summary>
    /// Coefficient source used when no debug settings file exists: fixed values.
    /// </summary>
    public class CoefficientProvider : ICoefficientProvider
    {
        private const double DefaultLowImageCoefficient = 0.5;
        private const double OptimalCpuMark = 5000;
        private const double OptimalMonitorPixelPerInch = 96;
        /// <summary>
        /// The two weights are separate constants and add up to 0.5, not 1; changing one alters
        /// only what its own getter returns.
        /// </summary>
        private const double PixelPerInchWeight = 0.2;
        private const double CpuMarkWeight = 0.3;

        public double GetDefaultLowImageCoefficient()
        {
            return DefaultLowImageCoefficient;
        }

        public double GetOptimalCpuMark()
        {
            return OptimalCpuMark;
        }

        public double GetOptimalMonitorPixelPerInch()
        {
            return OptimalMonitorPixelPerInch;
        }

        public double GetPixelPerInchWeight()
        {
            return PixelPerInchWeight;
        }

        public double GetCPUMarkWeight()
        {
            return CpuMarkWeight;
        }
    }
}
