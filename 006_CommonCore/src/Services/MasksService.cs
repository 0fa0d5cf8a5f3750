/*
 * Applies mask edits to a layout through MaskManager, then asks the layers manager to refresh that
 * layout's mask. Most edits also record a history step named after the document's current layout,
 * using the document's own CancellationToken. Clear and remove have twins that skip history. Copy
 * only sets CanCopy, with no refresh or step.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    public class MasksService : IMasksService
    {
        private readonly IHistoryService _historyService;
        private readonly MaskManager _maskManager;
        private readonly ILayersManager _layersManager;

        /// <summary>
        /// Set true by CopyMask and never reset in this class. PasteMask does not check it.
        /// </summary>
        public bool CanCopy { get; private set; }

        public MasksService(IHistoryService historyService, MaskManager maskManager, ILayersManager layersManager)
        {
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _maskManager= maskManager.OrThrowIfNull(nameof(maskManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public void ClearMask(IImageDocument document, uint idLayout)
        {
            // The mask is changed before MaskUpdate so the refresh sees the new state. If there is
            // no current layout, the name in the label formats as empty.
            _maskManager.ClearMask(idLayout);
            MaskUpdate(document, idLayout);

            var label = string.Format(TranslatorExtension.Translate("{0}: Mask Cleared"), document.CurrentLayout?.Name);
            _historyService.AddStep(label, document.CancellationToken);
        }

        public void ClearMaskWithoutHistory(IImageDocument document, uint idLayout)
        {
            _maskManager.ClearMask(idLayout);
            MaskUpdate(document, idLayout);
        }

        public void RemoveMask(IImageDocument document, uint idLayout)
        {
            // Records the same "Mask Cleared" label text as ClearMask.
            _maskManager.RemoveMask(idLayout);
            MaskUpdate(document, idLayout);

            var label = string.Format(TranslatorExtension.Translate("{0}: Mask Cleared"), document.CurrentLayout?.Name);
            _historyService.AddStep(label, document.CancellationToken);
        }

        public void RemoveMaskWithoutHistory(IImageDocument document, uint idLayout)
        {
            _maskManager.RemoveMask(idLayout);
            MaskUpdate(document, idLayout);
        }

        public void InvertMask(IImageDocument document, uint idLayout)
        {
            _maskManager.InvertMask(idLayout);
            MaskUpdate(document, idLayout);

            var label = string.Format(TranslatorExtension.Translate("{0}: Mask Inverted"), document.CurrentLayout?.Name);
            _historyService.AddStep(label, document.CancellationToken);
        }

        public void FillMask(IImageDocument document, uint idLayout)
        {
            _maskManager.FillMask(idLayout);
            MaskUpdate(document, idLayout);

            var label = string.Format(TranslatorExtension.Translate("{0}: Mask Filled"), document.CurrentLayout?.Name);
            _historyService.AddStep(label, document.CancellationToken);
        }

        public void CopyMask(IImageDocument document, uint idLayout)
        {
            // Copying changes no image, so there is no refresh and no history step.
            _maskManager.CopyMask(idLayout);
            CanCopy = true;
        }

        public void PasteMask(IImageDocument document, uint idLayout)
        {
            _maskManager.PasteMask(idLayout);
            MaskUpdate(document, idLayout);

            var label = string.Format(TranslatorExtension.Translate("{0}: Mask Pasted"), document.CurrentLayout?.Name);
            _historyService.AddStep(label, document.CancellationToken);
        }

        public void ShowMask(bool isShow)
        {
            _maskManager.ShowMask(isShow);
        }

        /// <summary>
        /// Each of the three update methods forwards to a different layers manager call. MaskUpdate
        /// is the one the edits above use.
        /// </summary>
        public void MaskCacheUpdate(IImageDocument document, uint idLayout)
        {
            _layersManager.LayoutMaskCacheUpdate(document, idLayout);
        }

        public void MaskUpdate(IImageDocument document, uint idLayout)
        {
            _layersManager.LayoutMaskUpdate(document, idLayout);
        }
        
        public void MaskUpdateOnlyPreview(IImageDocument document, uint idLayout)
        {
            _layersManager.LayoutMaskUpdateOnlyPreview(document, idLayout);
        }
    }
}
