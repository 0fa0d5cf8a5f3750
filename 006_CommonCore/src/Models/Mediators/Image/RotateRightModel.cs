/*
 * Rotates the current document clockwise. CanExecute replaces the base plugin check: it returns
 * false with no document or no service, and otherwise returns whatever GetCanRotateCW reports.
 */
using Common.Core.Interfaces;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class RotateRightModel : BaseRotateModel
    {
        public override void Execute()
        {
            var document = GetDocument();
            document.FlipRotateImageService.RotateCW(document);
        }

        public override bool CanExecute()
        {
            var document = GetDocument();
            if (document == null)
            {
                return false;
            }

            return document.FlipRotateImageService?.GetCanRotateCW() ?? false;
        }
    }
}
