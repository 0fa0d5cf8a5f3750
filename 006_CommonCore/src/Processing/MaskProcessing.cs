/*
 * Sends a compressed mask to the processor wrapper, addressing it either by filter and effect ids
 * or by the layout's own id.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing;

public class MaskProcessing
{
    private readonly ProcessorWrapper _processorWrapper;

    public MaskProcessing(ProcessorWrapper processorWrapper)
    {
        _processorWrapper = processorWrapper;
    }

    public void SetMask(ILayout layout, List<byte> compressedMask)
    {
        if (TryGetExtendedMaskParameters(layout, out var filterId, out var effectId))
        {
            _processorWrapper.SetMask(filterId, effectId, compressedMask);
            return;
        }
        // Reached for any layout that is not a FusionEffectsFilter, and for a fusion filter whose
        // Effects hold no EffectDTO.
        _processorWrapper.SetMask(layout.ID, compressedMask);
    }

    /// <summary>
    /// Succeeds only for a FusionEffectsFilter with at least one EffectDTO, and takes both ids from
    /// the first such effect. On failure both ids stay 0.
    /// </summary>
    private static bool TryGetExtendedMaskParameters(ILayout layout, out uint filterId, out uint effectId)
    {
        filterId = 0;
        effectId = 0;
        if (layout is FilterDTO { FilterType: FilterType.FusionEffectsFilter } filter)
        {
            EffectDTO? effect = filter.Effects.OfType<EffectDTO>().FirstOrDefault();
            if (effect != null)
            {
                filterId = effect.FilterID;
                effectId = effect.EffectID;
                return true;
            }
        }

        return false;
    }
}
