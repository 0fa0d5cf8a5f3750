/*
 * Rotates the current document counterclockwise. CanExecute replaces the base plugin check: it
 * returns false with no document or no service, and otherwise returns whatever GetCanRotateCCW
 * reports.
 */
using Common.Core.Interfaces;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class RotateLeftModel : BaseRotateModel
    {
        public override void Execute()
        {
            var document = GetDocument();
            document.FlipRotateImageService.RotateCCW(document);
        }

        public override bool CanExecute()
        {
            var document = GetDocument();
            if (document == null)
            {
                return false;
            }

            return document.FlipRotateImageService?.GetCanRotateCCW() ?? false;
        }
    }
}
