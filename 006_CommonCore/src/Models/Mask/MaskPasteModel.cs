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
            // Paste needs something already copied; the document is dereferenced before the base
            // null checks.
            if (!document.MasksService.CanCopy)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
