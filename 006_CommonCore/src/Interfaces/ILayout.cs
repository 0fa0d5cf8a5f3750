/*
 * Declares what every layout exposes, which ILayer also inherits: a uint ID, a name, a byte-list
 * mask with existence and caching flags, opacity, blend mode, enabled state, state and history
 * guids, and hidden and image flags. Mask is the only settable property.
 */
using Common.Infrastructure.Enums;
using MiplWrapper;
using System;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    public interface ILayout : IMaskInfo
    {
        uint ID { get; }
        string Name { get; }
        List<byte> Mask { get; set; }
        bool IsMaskExists { get; }
        double Opacity { get; }
        MiplBlendMode BlendMode { get; }
        bool IsBlendModeChanged { get; }
        LayerEnabledEnum LayerEnabled { get; }
        Guid State { get; }
        bool IsMaskCached { get; }
        Guid HistoryId {get;}
        bool IsHidden { get; }
        bool HasImage { get; }
        /// <summary>
        /// Takes two guids, a mask state and a cached mask name.
        /// </summary>
        void SetMaskStateFromHistory(Guid maskState, Guid cachedMaskName);
    }
}
