/*
 * Declares flip, rotate and reset operations on an image document, with separate queries for
 * whether flipping and each rotation direction are allowed.
 */
namespace Common.Core.Interfaces
{
    public interface IFlipRotateImageService
    {
        void FlipHorizontal(IImageDocument document);

        void FlipVertical(IImageDocument document);

        bool GetCanFlip();

        bool GetCanRotateCCW();

        bool GetCanRotateCW();

        void RotateCCW(IImageDocument document);

        void RotateCW(IImageDocument document);

        void ResetFlipRotate(IImageDocument document);
    }
}
