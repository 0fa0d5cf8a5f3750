/*
 * Contract for the state behind the transform view. It exposes the viewbox and texture sizes and
 * takes angle, size, flip, lock and matrix changes through setters. Events announce those changes,
 * new foreground and background images, and resets. The asynchronous methods prepare the
 * transform, apply the last stored matrix and reset it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;

namespace Common.Transform.Models
{
    public interface ITransformModel
    {
        Size ViewboxSize { get; }
        /// <summary>
        /// Uses System.Drawing.Size, unlike the WPF Size of ViewboxSize.
        /// </summary>
        System.Drawing.Size TextureSize { get; }
        event Action<Size> SizeChanged;
        event Action<double> AngleChanged;
        event Action<bool> AngleIsChanging;
        event Action<bool> IsLockChanged;
        event Action Reset;
        event Action<BitmapSource> ForegroundImageUpdated;
        event Action<BitmapSource> BackgroundImageUpdated;
        event Action<Matrix> TransformMatrixUpdated;
        event Action FlipHorizontal;
        event Action FlipVertical;
        void NavigateTo(IImageDocument document);
        void SetAngle(double angle);
        void SetSize(Size size);
        void StoreTransformMatrix(Matrix matrix);
        void SetHorizontalFlip();
        void SetVerticalFlip();
        Task PrepareTransformAsync();
        Task ApplyLastMatrixAsync();
        Task ResetTransformAsync();
        void SetLockCropSize(bool isLocked);
        IControlSettings GetControlSettings();
    }
}
