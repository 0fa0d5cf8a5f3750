using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.PresetsList.Models
{
	internal class PreviewImageModel
	{
		private readonly IPresetsManager _presetsManager;

		/// <summary>
		/// Fixed delays in milliseconds; readonly fields rather than constants, so they are read
		/// per instance.
		/// </summary>
		public readonly int PreviewWithoutPresetDelayMilliseconds = 200;
		public readonly int PreviewGenerateDelayMilliseconds = 500;
		public readonly bool IsGeneratePresetsForPreview = true;

		/// <summary>
		/// Получить или задать документ которое будет используется для отображения маленьких превью
		/// </summary>
		public IImageDocument PreviewImageDocument { get; private set; }

		/// <summary>
		/// Получить или задать <see cref="IMiplImage"/> на котором рисуется превью
		/// </summary>
		public IMiplImage PreviewMiplImage { get; private set; }

		/// <summary>
		/// Получить или задать источник превью
		/// </summary>
		public BitmapSource PreviewImage { get; private set; }

		/// <summary>
		/// Получить или задать токен отмены
		/// </summary>
		public CancellationToken PreviewCancellationToken { get; private set; }

		/// <summary>
		/// Получить или задать Guid - уникальный идентификатор превью
		/// </summary>
		public string ImageModelGuid { get; private set; }

		/// <summary>
		/// Создаёт экземпляр класса PreviewImageModel
		/// </summary>
		/// <param name="presetsManager"></param>
		public PreviewImageModel(IPresetsManager presetsManager)
		{
			_presetsManager = presetsManager.OrThrowIfNull(nameof(presetsManager));
		}

		/// <summary>
		/// Задать превью 
		/// </summary>
		/// <param name="args"></param>
		public void SetPreviewImage(ImagePreviewLoadedArgs args)
		{
			// Image, token and guid are stored together so they always describe the same loaded
			// preview.
			PreviewMiplImage = args.MiplImage;
			PreviewCancellationToken = args.CancellationToken;
			ImageModelGuid = args.ImageModelGuid;

			// The base thumbnail is taken without any preset applied and becomes the source for
			// all preset thumbnails.
			PreviewImage = _presetsManager.GetPreviewWithoutPreset(args.MiplImage);
		}

		/// <summary>
		/// Задать документ для создания превью
		/// </summary>
		/// <remarks>
		/// Сбрасывает состояние документа и удаляет вложенный документ <see cref="PreviewImageDocument"/>
		/// </remarks>
		/// <param name="document"></param>
		public void SetPreviewImageDocument(IImageDocument document)
		{
			// The previous document is released before being replaced; the returned task is not
			// awaited, so cleanup may still run after the new document is set.
			_presetsManager.CleanPreviewDocumentAsync(PreviewImageDocument);
			PreviewImageDocument = document;
		}
	}
}
