using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces.Filters;

namespace Common.PresetsList.Models.Interfaces
{
	/// <summary>
	/// Интерфейс модели пресета при отображении в списке пресетов
	/// </summary>
	public interface IPresetItemModel
	{
		/// <summary>
		/// Получить или задать индекс пресета
		/// </summary>
		int Position { get; set; }

		/// <summary>
		/// Получить группу фильтров 
		/// </summary>
		IFiltersGroupDTO DTO { get; }

		/// <summary>
		/// Определяет что это пользовательский пресет
		/// </summary>
		bool IsUserPreset { get; }

		/// <summary>
		/// Событие - изменение источника отображения
		/// </summary>
		event Action<BitmapSource> ImageSourceChanged;

		/// <summary>
		/// Определяет фильтр диалогового окна
		/// </summary>
		/// <returns></returns>
		string GetPresetDialogFilter();

		/// <summary>
		/// Задать количество пресета
		/// </summary>
		/// <param name="value"></param>
		void SetAmount(int value);

		/// <summary>
		/// Открыть пресет в проводнике
		/// </summary>
		void ShowInFolder();

		/// <summary>
		/// Обновление документа при переключении пресетов
		/// </summary>
		/// <param name="token">Токен для отмены операции обновления документа</param>
		/// <returns></returns>
		Task UpdateDocumentAsync(CancellationTokenSource token);

		/// <summary>
		/// Обновить группу фильтров
		/// </summary>
		/// <param name="filtersGroupDTO"></param>
		void UpdateFiltersGroup(IFiltersGroupDTO filtersGroupDTO);

		/// <summary>
		/// Обновить миниатюру
		/// </summary>
		/// <param name="image">Источник изображения</param>
		void ForceUpdatedPreview(BitmapSource image);

		/// <summary>
		/// Обновить изображение пресета
		/// </summary>
		/// <param name="token">Токен для отмены операции обновления документа</param>
		/// <returns></returns>
		Task UpdatePreviewPresetAsync(CancellationTokenSource token);

		/// <summary>
		/// Создать превью
		/// </summary>
		/// <param name="tokenSource">Токен отмены</param>
		/// <returns></returns>
		Task<BitmapSource> GeneratePreviewAsync(CancellationTokenSource tokenSource);
	}
}
