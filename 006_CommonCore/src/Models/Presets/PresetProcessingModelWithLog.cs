/*
 * Extends preset preview processing with render timing. It overrides only GetBitmapSource,
 * wrapping the base render in a stopwatch and logging the elapsed milliseconds, while every other
 * step behaves as in the base class.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Processing;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using Unity;

namespace Common.Core.Models.Presets
{
    public class PresetProcessingModelWithLog : PresetProcessingModel
    {
        #region Fields

        /// <summary>
        /// The stopwatch belongs to this instance and every render call restarts and reuses it.
        /// </summary>
        private readonly Stopwatch _stopwatch;

        #endregion // Fields

        #region Constructors

        [InjectionConstructor]
        public PresetProcessingModelWithLog(IFiltersInfo filtersInfo, IResultFactory factory, IRenderManager renderManager) : base(filtersInfo, factory)
        {
            _stopwatch = new Stopwatch();
        }

        #endregion // Constructors

        #region Methods

        protected override BitmapSource GetBitmapSource(IProcessingExtended processing, RenderSetting renderSetting)
        {
            _stopwatch.Restart();
            var result = base.GetBitmapSource(processing, renderSetting);
            _stopwatch.Stop();

            // The time is logged even when the base render failed, since it logs the error and
            // returns null instead of throwing.
            Log.PreviewPresetPerformance($"Render preset: \t{_stopwatch.Elapsed.TotalMilliseconds} ");

            return result;
        }

        #endregion // Methods
    }
}
