/*
 * Supplies preview-quality coefficients from the debug settings. Every method calls GetSettings()
 * afresh rather than caching a value. ImageSizeCoefficientCalculator uses this provider instead of
 * CoefficientProvider when the debug settings file exists.
 */
using Common.Settings.Trace;

namespace Common.Core.Models.Image.Coefficients
{
    public class DebugCoefficientProvider : ICoefficientProvider
    {
        private readonly IDebugSettingsProvider _debugSettingProvider;

        public DebugCoefficientProvider(IDebugSettingsProvider debugSettingsProvider)
        {
            _debugSettingProvider = debugSettingsProvider;
        }

        /// <summary>
        /// Used as the reference CPU mark that the measured mark is compared with.
        /// </summary>
        public double GetOptimalCpuMark()
        {
            return _debugSettingProvider.GetSettings().PreviewQualitySettings.OptimalCpuMark;
        }

        public double GetOptimalMonitorPixelPerInch()
        {
            return _debugSettingProvider.GetSettings().PreviewQualitySettings.OptimalMonitorPixelPerInch;
        }

        public double GetPixelPerInchWeight()
        {
            return _debugSettingProvider.GetSettings().PreviewQualitySettings.PixelPerInchWeight;
        }

        public double GetCPUMarkWeight()
        {
            return _debugSettingProvider.GetSettings().PreviewQualitySettings.CPUMarkWeight;
        }

        public double GetDefaultLowImageCoefficient()
        {
            return _debugSettingProvider.GetSettings().PreviewQualitySettings.DefaultLowImageCoefficient;
        }
    }
}
