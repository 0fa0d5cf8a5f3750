/*
 * Mirrors the current document vertically through its flip-rotate service. The command is enabled
 * only when a document exists and the service reports that flipping is allowed; Execute
 * dereferences the document without a check.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class FlipVerticalModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute()
        {
            var document = GetCurrentDocument();
            document.FlipRotateImageService.FlipVertical(document);
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            return document != null && document.FlipRotateImageService.GetCanFlip();
        }
    }
}
