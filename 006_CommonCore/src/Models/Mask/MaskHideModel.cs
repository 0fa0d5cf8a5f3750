/*
 * Hides the mask display by calling ShowMask(false); because Execute is replaced, the null
 * operation is never invoked here.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Models.Mask
{
    public abstract class MaskHideModel : MaskBaseModel
    {
        public override void Execute()
        {
            GetCurrentDocument().MasksService.ShowMask(false);
        }

        protected override Action<IImageDocument, uint> GetMaskOperation()
        {
            return null;
        }
    }
}
