/*
 * Fetches a layer mask thumbnail, and optionally the full mask bytes, on the processing queue,
 * then hands them to a callback. Update queues a paused operation on the processing manager's zoom
 * queue. When that operation runs, it reads the layout from MaskUpdateParameters and invokes
 * MaskChanged with the document, the parameters, the thumbnail and the mask. The constructor
 * rejects a null document or null parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Infrastructure.Extensions;

namespace Common.Core.Models.Mask
{
    public class MaskUpdateModel
    {
        private readonly IImageDocument _document;
        public MaskUpdateParameters MaskUpdateParameters { get; }

        public Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>> MaskChanged { get; }

        public MaskUpdateModel(IImageDocument document, MaskUpdateParameters maskUpdateParameters, Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>> maskChanged)
        {
            _document = document.OrThrowIfNull(nameof(document));
            MaskUpdateParameters = maskUpdateParameters.OrThrowIfNull(nameof(maskUpdateParameters));
            MaskChanged = maskChanged;
        }

        public void Update()
        {
            var getMaskOperation = new PauseOperation<bool>(GetLayerMaskProccessing);
            MaskUpdateParameters.ProcessingManager.EnqueueOperationZoomAsync(getMaskOperation);
        }

        private bool GetLayerMaskProccessing(IProcessingExtended processing)
        {
            // Returns false without calling MaskChanged when no layout is set, so the callback
            // sees only complete results.
            if (_document == null || MaskUpdateParameters == null || MaskUpdateParameters.Layout == null)
            {
                return false;
            }

            // The thumbnail is built with the document's current flip-rotate info, so it matches
            // the displayed orientation.
            var thumbnail = processing.GetMaskThumbnail(MaskUpdateParameters.Layout.ID, _document.FlipRotateImageManager.FlipRotateInfo);
            List<byte> mask = null;
            // Preview-only updates skip the full mask, so MaskChanged receives null in its last
            // argument.
            if (!MaskUpdateParameters.IsUpdateOnlyPreview)
            {
                mask = processing.GetMask(MaskUpdateParameters.Layout.ID);
            }

            MaskChanged?.Invoke(_document, MaskUpdateParameters, thumbnail, mask);
            return true;
        }
    }
}
