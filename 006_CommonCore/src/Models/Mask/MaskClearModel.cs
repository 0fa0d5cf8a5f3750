using System;
using Common.Core.Interfaces;

namespace Common.Core.Models.Mask
{
    public abstract class MaskClearModel : MaskBaseModel
    {
        protected override Action<IImageDocument, uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.ClearMask;
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            // There is nothing to clear without a mask on the current layout.
            if (document?.CurrentLayout?.Mask == null)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
