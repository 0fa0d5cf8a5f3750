/*
 * Declares preset work tied to documents. It creates a preset from a document and its layers and
 * writes it through a given IPresetsStorage. It clones documents for previews and builds, updates,
 * stops and cleans preset preview images and documents.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Models.Document;
using Common.Core.Models.History;
using Common.Core.Models.Presets;
using Common.Core.Models.Presets.Models;
using MiplWrapper;

namespace Common.Core.Interfaces {

    public interface IPresetsManager {
		/// <summary>
		/// saveDcp is optional and defaults to true.
		/// </summary>
		IFiltersGroupDTO AddNewPreset(IImageDocument document, ILayersManager layersManager, IPresetsStorage presetsStorage, string newPresetName, bool saveDcp = true);
		void CloneDocuments(ICreatePresetDocumentModel model, IImageDocument original, CancellationToken token);
		bool GetNeedCloneDocument(IImageDocument document);
		/// <summary>
		/// The two GetPreviewImageAsync overloads differ only in whether a document is passed with
		/// the update DTO.
		/// </summary>
		Task<PresetUpdateResult> GetPreviewImageAsync(PresetUpdateDTO updateDTO, IImageDocument document);
		Task<PresetUpdateResult> GetPreviewImageAsync(PresetUpdateDTO updateDTO);
		bool IsDcpPresentInCurrentFilters(IImageDocument document, ILayersManager layersManager);
		void StopUpdatePresetPreview();
		BitmapSource GetPreviewWithoutPreset(IMiplImage image);
		/// <summary>
		/// Builds the preview document synchronously from a given preview image, cache manager and
		/// guid, and honours the cancellation token.
		/// </summary>
		PreviewImageDocument CreatePreviewDocument(CreatePresetDocumentForPreviewModel model, IMiplImage preview, ICacheManager cacheManager, string guid, CancellationToken cancellationToken);
		Task CleanPreviewDocumentAsync(IImageDocument document);
		Task<IImageDocument> CreateDocumetCopyAsync(IImageDocument original, IPreviewPresetSizeModel sizeModel);
	}
}
