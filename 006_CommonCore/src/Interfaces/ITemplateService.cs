/*
 * Applies a filters-group preset to a document under a history description, builds preview images
 * for presets, and creates a document copy for a preview size model; all three run asynchronously.
 */
namespace Common.Core.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;

    using Core.DataModels;
    using Core.Models.Presets.Models.SizeModels;

    using Filters;

    public interface ITemplateService
    {
        Task<bool> SetTemplateAsync(IImageDocument document, IFiltersGroupDTO presetData, string historyDescription, CancellationToken token);

        Task<PresetUpdateResult> GetPreviewImageAsync(PresetUpdateDTO updateDTO, IImageDocument document);

        Task<IImageDocument> CreateDocumetCopyAsync(IImageDocument original, IPreviewPresetSizeModel sizeModel);
    }
}
