/*
 * Resets the document's flips and rotations through its flip-rotate service. It is enabled on the
 * same GetCanFlip check the flip commands use, and Execute dereferences the document without a
 * check.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class ResetFlipRotateModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute()
        {
            var document = GetCurrentDocument();
            document.FlipRotateImageService.ResetFlipRotate(document);
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();
            return document != null && document.FlipRotateImageService.GetCanFlip();
        }
    }
}
