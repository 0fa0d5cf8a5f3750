using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets.Models;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Models.Interfaces
{
	/// <summary>
	/// Интерфейс модели управления списком пресетов
	/// </summary>
	public interface IPresetsListModel
	{
		/// <summary>
		/// Events raised by the model for the view model; the names Canged are part of the contract
		/// and must match subscribers.
		/// </summary>
		event Action RequestPreviewForceUpdate;
		event Action<IImageDocument> DocumentLoaded;
		event Action<IImageDocument> DocumentUnloaded;
		event Action<BitmapSource> PreviewUpdateWithoutRequestPreset;
		event Action RequestPreviewForceUpdateWithoutUI;
		event Action RequestPreviewUpdate;
		event Action PresetAdded;
		event Action<BitmapSource> PreviewLookChanged;
		event Action<ILayer> CurrentLayerCanged;
		event Action<ILayer> FiltersInLayerCanged;
		event Action<FiltersAmountChangedParameters> FiltersAmountChanged;
		event Action<PresetsGroupChangedParameters> GroupPresetChanged;
		event Action<bool> HistoryStepChanged;

		/// <summary>
		/// Получить отображение миниатюры пресета
		/// </summary>
		BitmapSource PreviewImage { get; }

		/// <summary>
		/// Получить документ относительно которого создаются миниатюры пресетов
		/// </summary>
		IImageDocument ImageDocument { get; }

		#region Methods

		/// <summary>
		/// Group selected in the list, as opposed to the next method which reads the group recorded
		/// in the open document.
		/// </summary>
		int GetSelectedPresetGroup();
		int GetSelectedPresetGroupFromDocument();

		/// <summary>
		/// Для плагина ищет пресет по данному пути до него в кэше
		/// </summary>
		/// <param name="preset">ссылка на найденый пресет</param>
		/// <returns></returns>
		bool TryGetPresetIfPluginMode(out IFiltersGroupDTO preset);

		/// <summary>
		/// Создать или обновить список пресетов для определённой группы пресетов
		/// </summary>
		/// <param name="idGroup">идентификатор группы</param>
		/// <returns></returns>
		IEnumerable<IPresetItemModel> CreateOrUpdateGroupPreset(int idGroup);

		/// <summary>
		/// Создать новый пресет
		/// </summary>
		/// <param name="presetName">Имя пресета</param>
		/// <param name="isSaveDcp">Определении, сохранять ли пресет в Dcp</param>
		/// <param name="presetModels">Модели пресетов</param>
		/// <returns></returns>
		IPresetItemModel CreatePreset(string presetName, bool isSaveDcp, IEnumerable<IPresetItemModel> presetModels);

		/// <summary>
		/// Обновить пресет
		/// </summary>
		/// <param name="name">Имя обновлённого пресета</param>
		/// <returns></returns>
		IPresetItemModel UpdatePreset(string name);

		/// <summary>
		/// Удалить пользовательский пресет
		/// </summary>
		/// <param name="preset"></param>
		void DeleteCustomPreset(IFiltersGroupDTO preset);

		/// <summary>
		/// Удалить группу с пользовательскими пресетами
		/// </summary>
		/// <param name="group">Группа, которую нужно удалить</param>
		void DeleteCustomPresetsGroup(GroupPreset group);

		/// <summary>
		/// Скопировать пресет в другую директорию
		/// </summary>
		/// <param name="preset">Пресет для копирования</param>
		/// <param name="newPlacePath">Новый путь пресета</param>
		/// <returns></returns>
		bool CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath);

		/// <summary>
		/// Переименовать пресет
		/// </summary>
		/// <param name="itemModel">Пресет для переименования</param>
		/// <param name="newName">Новое имя пресета</param>
		/// <returns></returns>
		bool RenamePreset(IPresetItemModel itemModel, string newName);

		/// <summary>
		/// Обновить признак избранного пресета
		/// </summary>
		/// <param name="dto">Группа фильтров</param>
		/// <param name="isFavorite">Если закладка пресет добавляется в избранное, иначе - удаляется из избранного</param>
		void UpdateFavorite(IFiltersGroupDTO dto, bool isFavorite);

		/// <summary>
		/// Обновить количество пресета
		/// </summary>
		/// <param name="itemModel">Элемент управления пресетом</param>
		void UpdatePresetAmount(IPresetItemModel itemModel);

		/// <summary>
		/// Предпросмотр пресета
		/// </summary>
		/// <param name="itemModel">Элемент управления пресетом</param>
		void PreviewUpdateAmount(IPresetItemModel itemModel);

		/// <summary>
		/// Обновить значение количество пресета
		/// </summary>
		/// <param name="itemModel">Элемент управления пресетом</param>
		void UpdateLayerPresetAmount(IPresetItemModel itemModel);

		/// <summary>
		/// Выбор пресета
		/// </summary>
		/// <param name="selectedItem">Выбранный фильтр</param>
		/// <returns></returns>
		Task PresetSelectedAsync(IFiltersGroupDTO selectedItem);

		/// <summary>
		/// Нардоить пресеты
		/// </summary>
		void OverlayPreset();

		/// <summary>
		/// Получить все группы пресетов
		/// </summary>
		/// <returns></returns>
		IEnumerable<GroupPreset> GetGroups();

		/// <summary>
		/// Получить количество пресета, применённый к слою
		/// </summary>
		/// <returns></returns>
		int GetPresetAmountForLayer();

		/// <summary>
		/// Получить сервис пресетов
		/// </summary>
		/// <returns></returns>
		IPresetsService GetPresetService();

		/// <summary>
		/// Найти среди списка пресетов тот, который был применён к слою
		/// </summary>
		/// <param name="presetItems">Список пресетов</param>
		/// <returns></returns>
		PresetItemViewModel GetPresetForCurrentLayer(IEnumerable<PresetItemViewModel> presetItems);

		/// <summary>
		/// Создать новую копию документа
		/// </summary>
		/// <returns></returns>
		ValueTask<IImageDocument> GetPreviewDocumetCopyAsync();

		/// <summary>
		/// Создать параметры превью
		/// </summary>
		/// <returns></returns>
		ValueTask<IPreviewSettings> CreatePreviewSettingsAsync();

		/// <summary>
		/// Добавить новую группу пресетов
		/// </summary>
		/// <param name="filePath">Путь до пресета</param>
		void AddNewGroup(string filePath);

		/// <summary>
		/// Создать обёртку для DTO с превью
		/// </summary>
		/// <param name="filtersGroup">Набор фильтров</param>
		/// <param name="token">Токен отмены</param>
		/// <returns></returns>
		PresetUpdateDTO CreateNewUpdateDTO(IFiltersGroupDTO filtersGroup, CancellationTokenSource token);

		/// <summary>
		/// Перезапустить приложение с правами администратора
		/// </summary>
		public void RestartAppWithAdminRights();

		/// <summary>
		/// Обновить миниатюру без запроса обновления преста
		/// </summary>
		/// <param name="image">Источник изображения</param>
		/// <param name="presetModels">Пресеты, которые нужно обновить</param>
		void UpdatePreviewWithoutRequestPreset(BitmapSource image, IEnumerable<IPresetItemModel> presetModels);

		/// <summary>
		/// Обновить миниатюры без запроса обновления списка пресетов
		/// </summary>
		/// <param name="presetModels">Пресеты, которые нужно обновить</param>
		void UpdatePreviewPresets(IEnumerable<IPresetItemModel> presetModels);

		/// <summary>
		/// Принудительно обновить миниатюры пресетов
		/// </summary>
		/// <param name="presetModels">Пресеты, которые нужно обновить</param>
		void ForceUpdatePreviewPresets(IEnumerable<IPresetItemModel> presetModels);

		/// <summary>
		/// Задать новое отображение
		/// </summary>
		/// <param name="pictureSource">Источник превью</param>
		void SetImagePreviewLook(BitmapSource pictureSource);
		#endregion
	}
}
