using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.Core.DTO
{
    /// <summary>
    /// Contains common logic for mask info
    /// </summary>
    public abstract class BaseMaskInfo : IMaskInfo
    {
        /// <summary>
        /// The identifier which determines in which state mask is now.
        /// Reset in opening image, set after History manipulation operations
        /// </summary>
        public virtual Guid MaskState { get; protected set; }

        /// <summary>
        /// Determines whether mask exists in current state
        /// </summary>
        public bool IsMaskExists => Mask.HasItems();

        /// <summary>
        /// Mask data
        /// </summary>
        public IReadOnlyCollection<byte> Mask { get; set; }

        /// <summary>
        /// Identifier under which mask is stored in History files
        /// </summary>
        public Guid HistoryMaskName { get; set; }

        /// <summary>
        /// Actually historyInfo in current mask state (<see cref="BaseMaskInfo.MaskState"/>)
        /// </summary>
        public MaskHistoryInfo MaskHistoryInfo { get; set; }
    }
}
