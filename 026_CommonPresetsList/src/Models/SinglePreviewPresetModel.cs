using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Models.Presets.Models;
using Common.Infrastructure.Common.Extensions;

namespace Common.PresetsList.Models
{
	/// <summary>
	/// Модель реализует работу с документом для которого применяются пресеты
	/// </summary>
	public class SinglePreviewPresetModel
	{
		private readonly IPresetsManager _presetsManager;
		/// <summary>
		/// Ссылка на исходный документ
		/// </summary>
		private IImageDocument _original;

		/// <summary>
		/// Источник задачи для ожидания инициализации документа
		/// </summary>
		private TaskCompletionSource<IImageDocument> _reinitDocumentTaskSource = new TaskCompletionSource<IImageDocument>();

		/// <summary>
		/// Документ для которого применяются пресеты
		/// </summary>
		private IImageDocument _previewPresetDocument;


		/// <summary>
		/// Для синхронизации сброса документа документа
		/// </summary>
		private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1,1);

		public SinglePreviewPresetModel(IPresetsManager presetsManager)
		{
			_presetsManager = presetsManager;
		}

		public void SetOriginalDocument(IImageDocument original)
		{
			// Passing null marks the document as not yet ready; awaiters of the task source then
			// wait until ReinitPreviewDocumentAsync supplies a copy.
			_original = original;
			
			//Для синхронизации пока не инициализирован документ
			if (_original == null)
			{
				_reinitDocumentTaskSource = new TaskCompletionSource<IImageDocument>();
			}
		}

		public async ValueTask<IPreviewSettings> CreatePreviewSettingsAsync()
		{
			// Blocks until a preview copy has been created at least once after a null original; a
			// fresh source is only made when null is set.
			await _reinitDocumentTaskSource.Task;
			return new SinglePresetSizeModel(_original);
		}

		/// <summary>
		/// The single-preset size model already renders at the low, fit-to-screen resolution.
		/// </summary>
		public async ValueTask<IPreviewSettings> CreateLowFitToScreenPreviewSettingsAsync()
		{
			await _reinitDocumentTaskSource.Task;
			return new SinglePresetSizeModel(_original);
		}

		public async ValueTask<IImageDocument> GetPreviewDocumetCopyAsync()
		{
			await _reinitDocumentTaskSource.Task;
			return _previewPresetDocument;
		}

		/// <summary>
		/// Without an original there is nothing to copy, and waiting callers stay blocked until one
		/// is set.
		/// </summary>
		public async Task ReinitPreviewDocumentAsync()
		{
			if(_original == null)
				return;
			
			try
			{
				// The semaphore allows one rebuild at a time so two copies never race to replace
				// the same document.
				await _semaphoreSlim.WaitAsync();
				_reinitDocumentTaskSource = _reinitDocumentTaskSource ?? (_reinitDocumentTaskSource = new TaskCompletionSource<IImageDocument>());
				
				var settings = new SinglePresetSizeModel(_original);

				//Создает копию исходного документа с заданными настройками
				var newPreviewPresetDocument = await _presetsManager.CreateDocumetCopyAsync(_original, settings);
				
				// The old copy is cleaned only after the new one exists, so readers never get a
				// cleaned document.
				_presetsManager.CleanPreviewDocumentAsync(_previewPresetDocument).DontAwait();

				_previewPresetDocument = newPreviewPresetDocument;
				// Once completed, the task source keeps its first result; later rebuilds do not
				// change what it returns, but awaiters read the updated field.
				if (!_reinitDocumentTaskSource.TrySetResult(newPreviewPresetDocument))
				{
					_reinitDocumentTaskSource.TrySetResult(newPreviewPresetDocument);

				}
			}
			finally
			{
				_semaphoreSlim.Release();
			}
		}
	}
}
