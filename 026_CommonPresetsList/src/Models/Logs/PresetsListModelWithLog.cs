using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Image;
using Common.PresetsList.Models.Interfaces;
using Prism.Events;

namespace Common.PresetsList.Models.Logs
{
	/// <summary>
	/// Модель списка пресетов с логами
	/// </summary>
	public class PresetsListModelWithLog : PresetsListModel
	{
		#region Fields
		/// <summary>
		/// Kept here because the base class does not expose them, yet each created item needs them.
		/// </summary>
		private readonly IImageSizeCalculator _imageSizeCalculator;
		private readonly IPresetsService _presetsService;
		#endregion

		#region Ctor
		/// <summary>
		/// Создает экземпляр класса PresetsListModelWithLog
		/// </summary>
		/// <param name="cacheManager">Менеджер кэшей</param>
		/// <param name="presetsService">Сервис пресетов</param>
		/// <param name="presetsManager">Менеджер пресетов</param>
		/// <param name="layersManager">Менеджер слоёв</param>
		/// <param name="imageSizeCalculator">Вычислитель</param>
		/// <param name="applicationInfo">Информация о приложении</param>
		/// <param name="eventAggregator">Аггрегатор событий</param>
		public PresetsListModelWithLog(ICacheManager cacheManager, IPresetsService presetsService, IPresetsManager presetsManager, ILayersManager layersManager, IImageSizeCalculator imageSizeCalculator, IApplicationInfo applicationInfo, IEventAggregator eventAggregator)
			: base(cacheManager, presetsService, presetsManager, layersManager, imageSizeCalculator, applicationInfo, eventAggregator)
		{
			_imageSizeCalculator = imageSizeCalculator;
			// Null is rejected here even though the base receives the same argument, so the
			// failure names this parameter.
			_presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Overrides the factory so every item in the list gets the timing-and-logging variant.
		/// </summary>
		protected override IPresetItemModel CreatePresetItemModel(IFiltersGroupDTO dto)
		{
			// The item holds this model as its parent, so logged items report to the logging list
			// model.
			return new PresetItemModelWithLog(this, _presetsService, _imageSizeCalculator, dto);
		}
		#endregion
	}
}
