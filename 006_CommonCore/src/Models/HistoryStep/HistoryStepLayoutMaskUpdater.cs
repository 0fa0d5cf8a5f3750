/*
 * Refreshes mask previews only, never mask content. For each layer with a mask, and for each
 * filter of that layer with a mask, the layers manager is asked to update the preview for that ID.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;

namespace Common.Core.Models.HistoryStep
{
    internal class HistoryStepLayoutMaskUpdater : ILayoutMaskUpdater
    {
        public void UpdateAllMask(IImageDocument document, ILayersManager layersManager)
        {
            document.Layers.ToList().ForEach(layer =>
            {
                UpdateMasksPreview(document, layersManager, layer);
            });
        }

        private void UpdateMasksPreview(IImageDocument document, ILayersManager layersManager, ILayer layer)
        {
            if (layer.Mask != null)
            {
                layersManager.LayoutMaskUpdateOnlyPreview(document, layer.ID);
            }
            layer.FiltersGroup.Filters.ToList().ForEach(filter =>
            {
                if (filter.Mask != null)
                {
                    layersManager.LayoutMaskUpdateOnlyPreview(document, filter.ID);
                }
            });
        }

        /// <summary>
        /// After an orientation change, every mask preview and all layer previews are rebuilt from
        /// the flip-rotate info. Otherwise only the given IDs are refreshed, in list order, and
        /// these may be layer or filter IDs.
        /// </summary>
        public void UpdateMaskAndLayersPreview(IImageDocument document, ILayersManager layersManager, FlipRotateImageManager flipRotateImageManager, List<uint> layoutIds, bool orientationChanged)
        {
            if (orientationChanged)
            {
                UpdateAllMask(document, layersManager);
                layersManager.UpdateLayersPreviewAfterFlipRotate(document, flipRotateImageManager.FlipRotateInfo);
            }
            else
            {
                layoutIds.ForEach(layout =>
                {
                    layersManager.LayoutMaskUpdateOnlyPreview(document, layout);
                });
            }
        }
    }
}
