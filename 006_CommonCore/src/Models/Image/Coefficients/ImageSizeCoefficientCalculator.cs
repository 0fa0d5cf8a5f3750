/*
 * Keeps LowImageCoefficient, which is recalculated on each monitor-settings change and then
 * clamped to the range 0.4 to 1. The constructor picks a coefficient provider once (the debug one
 * when the debug settings file exists) and starts from that provider's default coefficient. On
 * each MonitorSettingsChanged event, the monitor's pixels per inch and a CPU benchmark mark are
 * each compared with the provider's optimal values, weighted, and added to the default. The CPU
 * mark is cached after its first nonzero result.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Interfaces;
using IHardwareHelper = Common.Infrastructure.Interfaces.IHardwareHelper;
using Common.Core.Helpers;
using Common.Infrastructure.Common;

namespace Common.Core.Models.Image.Coefficients
{
    public class ImageSizeCoefficientCalculator : IImageSizeCoefficientCalculator
    {
        /// <summary>
        /// These are the clamp bounds for the computed coefficient.
        /// </summary>
        private const double MinimumValue = 0.4;

        private const int MaximumValue = 1;

        private readonly IHardwareHelper _hardwareHelper;

        private readonly ICoefficientProvider _coefficientProvider;

        private readonly string _debugSettingFilePath;

        private readonly Settings.Trace.IDebugSettingsProvider _debugSettingsProvider;

        /// <summary>
        /// Zero means the mark has not been obtained yet; see GetCpuMarkAsync.
        /// </summary>
        private double _cpuMark;

        public double LowImageCoefficient { get; private set; }

        public ImageSizeCoefficientCalculator(IWindowHelper windowHelper, IHardwareHelper hardwareHelper,
            IPathsProvider pathsProvider, Settings.Trace.IDebugSettingsProvider debugSettingsProvider)
        {
            _hardwareHelper = hardwareHelper;

            // This path must be set before CreateCoefficientProvider runs, because that method
            // checks whether the file exists.
            _debugSettingFilePath = pathsProvider.GetDebugSettingFilePath();
            _debugSettingsProvider = debugSettingsProvider;

            _coefficientProvider = CreateCoefficientProvider();
            // This starting value is the provider's default without clamping, and it stays until
            // the first monitor change.
            LowImageCoefficient = _coefficientProvider.GetDefaultLowImageCoefficient();

            // Subscribed only after the provider exists, because the handler uses it.
            windowHelper.MonitorSettingsChanged += OnMonitorChanged;
        }

        private async void OnMonitorChanged(IMonitorSettings monitorSettings)
        {
            Log.Info($"Monitor changed to: {monitorSettings}");

            double pixelPerInch = monitorSettings.PixelPerInch;

            LowImageCoefficient = await CalculateLowImageCoefficientAsync(pixelPerInch);
        }

        /// <summary>
        /// Подсчитывает коэффициент Lowqual на котором производится расчет параметров слоя во время ускоренного сохранения
        /// </summary>
        /// <param name="pixelPerInch">Разрешение монитора</param>
        /// <returns>Коэффициент Lowqual</returns>
        private async Task<double> CalculateLowImageCoefficientAsync(double pixelPerInch)
        {
            double cpuMark = await GetCpuMarkAsync();

            double lowImageCoefficient = _coefficientProvider.GetDefaultLowImageCoefficient();

            double optimalCpuMark = _coefficientProvider.GetOptimalCpuMark();
            double optimalMonitorPixelPerInch = _coefficientProvider.GetOptimalMonitorPixelPerInch();

            double pixelPerInchWeight = _coefficientProvider.GetPixelPerInchWeight();
            double cpuMarkWeight = _coefficientProvider.GetCPUMarkWeight();

            // The PPI term is skipped when either value is non-positive. For example, with an
            // optimal PPI of 100, an actual PPI of 200 and a weight of 0.2, the delta is (1 - 0.5)
            // * 0.2 = 0.1. It is subtracted because the monitor is denser than the optimum.
            if (pixelPerInch > 0d && optimalMonitorPixelPerInch > 0d)
            {
                double min = Math.Min(optimalMonitorPixelPerInch, pixelPerInch);
                double max = Math.Max(optimalMonitorPixelPerInch, pixelPerInch);

                double absoluteDelta = (1d - (min / max)) * pixelPerInchWeight;

                double pixelPerInchDelta = optimalMonitorPixelPerInch > pixelPerInch ? absoluteDelta : -absoluteDelta;

                lowImageCoefficient += pixelPerInchDelta;
            }

            // A faster CPU than the optimum raises the coefficient. For example, an optimal mark
            // of 10000, a measured mark of 5000 and a weight of 0.3 give (1 - 0.5) * 0.3 = 0.15,
            // which is subtracted.
            if (cpuMark > 0d && optimalCpuMark > 0d)
            {
                double min = Math.Min(optimalCpuMark, cpuMark);
                double max = Math.Max(optimalCpuMark, cpuMark);

                double absoluteDelta = (1d - (min / max)) * cpuMarkWeight;

                double cpuMarkDelta = optimalCpuMark < cpuMark ? absoluteDelta : -absoluteDelta;

                lowImageCoefficient += cpuMarkDelta;
            }

            // With the examples above and a default of 0.5, the sum 0.5 - 0.1 - 0.15 = 0.25 is
            // raised to 0.4.
            lowImageCoefficient = Math.Max(lowImageCoefficient, MinimumValue);
            lowImageCoefficient = Math.Min(lowImageCoefficient, MaximumValue);

            Log.Info("Low_Image_Coefficient: " +
                $"Default={_coefficientProvider.GetDefaultLowImageCoefficient()} | " +
                $"CPUMark={cpuMark} | " +
                $"PPI={pixelPerInch} | " +
                $"PPIWeight={pixelPerInchWeight} | " +
                $"OptimalPPI={optimalMonitorPixelPerInch} | " +
                $"CPUMarkWeight={cpuMarkWeight} | " +
                $"OptimalCpuMark={optimalCpuMark} | " +
                $"Coefficient={lowImageCoefficient}");

            return lowImageCoefficient;
        }

        /// <summary>
        /// Создает обработчик для вычисления коэффициента сжатия
        /// При наличии отладочного конфигурационного файла отладочный обработчик
        /// В противном случае основной
        /// </summary>
        /// <returns>Обработчик для вычисления коэффициента сжатия</returns>
        private ICoefficientProvider CreateCoefficientProvider()
        {
            // The choice depends only on whether the debug settings file exists when this runs.
            return FileOperationsHelper.IsFileExist(_debugSettingFilePath)
                ? new DebugCoefficientProvider(_debugSettingsProvider)
                : new CoefficientProvider();
        }

        /// <summary>
        /// Получает индекс производительности CPU
        /// </summary>
        /// <returns>Индекс производительности CPU</returns>
        private async Task<double> GetCpuMarkAsync()
        {
            // The hardware helper is queried again on each call until it returns a nonzero mark.
            // While the mark stays zero, the CPU term is skipped.
            if (_cpuMark.IsCloseTo(0d))
            {
                _cpuMark = await _hardwareHelper.GetCPUMarkAsync();
            }

            return _cpuMark;
        }
    }
}
