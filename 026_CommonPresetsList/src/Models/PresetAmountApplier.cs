/*
 * Applies a filters group's amount to a document's current layer through the document's layers
 * service, either as a preview or as a committed setting, and turns a layer's stored fractional
 * amount into a whole percentage. Both setters do nothing when the document, its layers service or
 * its current layer is null, or when the document's cancellation token is already cancelled.
 * SetPresetAmount commits the amount through the layers service and then calls
 * SetLayerPresetAmount.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.PresetsList.Models.Interfaces;

namespace Common.PresetsList.Models
{
    public class PresetAmountApplier : IPresetAmountApplier
    {
        public void SetPreviewPresetAmount(IFiltersGroupDTO filtersGroup, IImageDocument document)
        {
            if (document?.LayersService != null && document.CurrentLayer != null)
            {
                if (!document.CancellationToken.IsCancellationRequested)
                {
                    document.LayersService.PreviewUpdateFiltersAmount(document, document.CurrentLayer.ID, filtersGroup.Amount);
                }
            }
        }

        public void SetPresetAmount(IFiltersGroupDTO filtersGroup, IImageDocument document)
        {
            if (filtersGroup != null)
            {
                if (document?.LayersService != null && document.CurrentLayer != null)
                {
                    if (!document.CancellationToken.IsCancellationRequested)
                    {
                        document.LayersService.SetCurrentFiltersAmount(document, filtersGroup.Amount, document.CancellationToken);

                        SetLayerPresetAmount(filtersGroup, document);
                    }
                }
            }
        }

        public int GetLayerPresetAmount(ILayer layer)
        {
            var result = 1d; // 100%

            if (layer != null)
            {
                var layerGuid = layer.FiltersGroup.Uuid ?? string.Empty;
                // A per-preset entry keyed by the uuid of the layer's current filters group wins
                // over the layer's general FiltersAmount.
                if (layer.LayerPresetAmounts.TryGetValue(layerGuid, out var amount))
                {
                    result = amount;
                }
                else
                {
                    result = layer.FiltersAmount;
                }
            }

            // Amounts are stored as fractions, where 1 means 100. The cast truncates toward zero:
            // a stored 0.755 gives about 75.5 and returns 75, and a null layer returns 100.
            return (int)(result * 100);
        }

        public void SetLayerPresetAmount(IFiltersGroupDTO filtersGroup, IImageDocument document)
        {
        }
    }
}
