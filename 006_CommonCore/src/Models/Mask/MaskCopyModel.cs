/*
 * Mask copy command that runs CopyMask on the current layout's ID; it is enabled only when that
 * layout has a mask and the base rules allow it.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Models.Mask
{
    public abstract class MaskCopyModel : MaskBaseModel
    {
        protected override Action<IImageDocument, uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.CopyMask;
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            if (document?.CurrentLayout?.Mask == null)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
