/*
 * Declares pushing a filters group's amount into a document as a preview, layer or full setting,
 * and reading a layer's amount back as an integer.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.PresetsList.Models.Interfaces
{
    public interface IPresetAmountApplier
    {
        void SetPreviewPresetAmount(IFiltersGroupDTO filtersGroup, IImageDocument document);
        void SetLayerPresetAmount(IFiltersGroupDTO filtersGroup, IImageDocument document);
        void SetPresetAmount(IFiltersGroupDTO filtersGroup, IImageDocument document);

        int GetLayerPresetAmount(ILayer layer);
    }
}
