/*
 * Declares two mask updates for a document. One covers all masks. The other is limited to a list
 * of layout IDs and also takes the flip-rotate manager and an orientation-changed flag.
 */
using System.Collections.Generic;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Core.Interfaces.History
{
    internal interface ILayoutMaskUpdater
    {
        void UpdateAllMask(IImageDocument document, ILayersManager layersManager);
        void UpdateMaskAndLayersPreview(IImageDocument document, ILayersManager layersManager, FlipRotateImageManager flipRotateImageManager, List<uint> layoutIds, bool orientationChanged);
    }
}
