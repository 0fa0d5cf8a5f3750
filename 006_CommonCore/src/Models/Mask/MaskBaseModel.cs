/*
 * Base command for mask actions: subclasses supply the document and the operation, and Execute
 * passes the current layout's ID to that operation, skipping the call when the operation is null.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mask
{
    public abstract class MaskBaseModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        protected abstract Action<IImageDocument, uint> GetMaskOperation();

        public override void Execute()
        {
            var document = GetCurrentDocument();
            GetMaskOperation()?.Invoke(document, document.CurrentLayout.ID);
        }

        /// <summary>
        /// The command is disabled when there is no current layer. It is enabled when the current
        /// layout is a different object from the current layer; otherwise it is disabled only on
        /// the base layer.
        /// </summary>
        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            if (document?.CurrentLayer == null)
            {
                return false;
            }

            if (IsCurrentLayoutFilter(document))
            {
                return true;
            }

            return document == null || !(document.CurrentLayer?.IsBaseLayer == true);
        }

        private static bool IsCurrentLayoutFilter(IImageDocument document)
        {
            return !ReferenceEquals(document.CurrentLayout, document.CurrentLayer);
        }
    }
}
