/*
 * Shows the mask display by calling ShowMask(true); because Execute is replaced, the null
 * operation is never invoked here.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Models.Mask
{
    public abstract class MaskShowModel : MaskBaseModel
    {
        public override void Execute()
        {
            GetCurrentDocument().MasksService.ShowMask(true);
        }

        protected override Action<IImageDocument, uint> GetMaskOperation()
        {
            return null;
        }
    }
}
