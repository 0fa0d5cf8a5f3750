/*
 * Wraps preset preview generation with timing. Both GetPresetPreviewAsync overloads restart one
 * stopwatch before delegating to the base class. UpdatePreview stops that stopwatch after the base
 * update and logs the elapsed milliseconds together with the preset name.
 */
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Logics.Loggers;
using System.Diagnostics;
using Common.Core.DataModels;
using Common.PresetsList.Models.Interfaces;

namespace Common.PresetsList.Models.Logs
{
	/// <summary>
	/// Модель отображения пресетов с логами
	/// </summary>
	public class PresetItemModelWithLog : PresetItemModel
	{
		#region Fields

		/// <summary>
		/// There is one timer per item, shared by both overloads. If a new request starts before
		/// the previous result arrives, it resets the start point.
		/// </summary>
		private readonly Stopwatch _stopwatchCommon;

		#endregion

		#region Ctor

		/// <summary>
		/// Создает экземпляр класса PresetItemModelWithLog
		/// </summary>
		/// <param name="parent">Ссылка на модель списка пресетов</param>
		/// <param name="presetsService">Сервис пресетов</param>
		/// <param name="imageSizeCalculator">Вычислитель</param>
		/// <param name="dto">Группа фильтров</param>
		public PresetItemModelWithLog(IPresetsListModel parent, IPresetsService presetsService, IImageSizeCalculator imageSizeCalculator, IFiltersGroupDTO dto)
			:base(parent, presetsService, imageSizeCalculator, dto)
		{
			_stopwatchCommon = new Stopwatch();
		}

		#endregion

		#region Private methods
		
		/// <inheritdoc/>
		protected override void UpdatePreview(PresetUpdateResult result)
		{
			// The base update runs first, so the logged time also includes applying the preview.
			base.UpdatePreview(result);
			_stopwatchCommon.Stop();
			// The time is taken as fractional milliseconds, so 1.5 seconds is logged as 1500.
			var timeSpan = _stopwatchCommon.Elapsed.TotalMilliseconds;
			Log.PreviewPresetPerformance($"Request preset:  \t{timeSpan} \t{GetName()} ");
		}

		/// <inheritdoc/>
		protected override Task<BitmapSource> GetPresetPreviewAsync(PresetUpdateDTO updateDTO, IImageDocument imageDocument)
		{
			// Restart sets the elapsed time to zero and starts counting, so only the latest
			// request is measured.
			_stopwatchCommon.Restart();
			return base.GetPresetPreviewAsync(updateDTO, imageDocument);
		}

		/// <inheritdoc/>
		protected override Task<PresetUpdateResult> GetPresetPreviewAsync(PresetUpdateDTO updateDTO)
		{
			_stopwatchCommon.Restart();
			return base.GetPresetPreviewAsync(updateDTO);
		}
		#endregion
	}
}
