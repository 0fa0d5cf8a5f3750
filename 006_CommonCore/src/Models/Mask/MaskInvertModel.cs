/*
 * Mask invert command that passes the current layout's ID to the mask service's InvertMask.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Models.Mask
{
    public abstract class MaskInvertModel : MaskBaseModel
    {
        protected override Action<IImageDocument, uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.InvertMask;
        }
    }
}
