// Stand-in for the Cropping control library (a small working replacement, written for this project from the crop view model's calls): the crop surface the view model drives.
using System.Drawing;
using System.Windows.Media.Imaging;
using Cropping.Enums;

namespace Cropping.Interfaces
{
    public interface ICrop
    {
        void SetImage(BitmapSource image, Size fullImageSize);

        void UpdateImage(BitmapSource image);

        BitmapSource GetSourceImage();

        void SetImageData(Size fullImageSize, Size cropSize, double cropAngle, Point cropCenter);

        void SetImageAndImageData(BitmapSource image, Size fullImageSize, Size cropSize, double cropAngle, Point cropCenter);

        void ResetImageData();

        void SetCropRatio(CropRatioEnum cropRatio, double customWidth, double customHeight);

        void SetImageAngle(double angle);

        void SetImageAngleProcessing(double angle);

        void SetIsRotating(bool isRotating);

        void SetCropPixelWidth(int width);

        void SetCropPixelHeight(int height);

        void SetGoldenRatio(bool isGoldenRatio);
    }
}
