using System;
using Common.Core.Interfaces;

namespace Common.Core.Models.Mask
{
    public abstract class MaskPasteModel : MaskBaseModel
    {
        protected override Action<IImageDocument, uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.PasteMask;
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            // Paste needs something already copied; with no document open there is nothing to paste into.
            if (document == null || !document.MasksService.CanCopy)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
