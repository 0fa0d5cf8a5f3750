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
            // Unlike the copy check, this dereferences the document and layout before the base
            // null checks run.
            if (document.CurrentLayout.Mask == null)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
