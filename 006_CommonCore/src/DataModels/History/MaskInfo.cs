using System;
using Common.Core.DTO;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// Stores mask info changes
    /// </summary>
    public class MaskInfo : BaseMaskInfo
    {
        /// <summary>
        /// Set mask state to be oa specified value
        /// </summary>
        public void SetMaskState(Guid maskState)
        {
            // This is the only way to change MaskState on this type, because the base setter is
            // protected.
            MaskState = maskState;
        }
    }
}
