using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;

namespace Common.Transform.Models
{
    /// <summary>
    /// Free transform of the image layer under the current layer: PrepareTransformAsync takes the
    /// layer out as the texture over the rest of the image, the frame is moved, scaled, turned and
    /// mirrored in the move-texture state, and ApplyLastMatrixAsync sets the last matrix on the layer
    /// as one history step. Sizes are in image pixels, angles in degrees.
    /// </summary>
    public class TransformModel : ITransformModel
    {
        private readonly MoveTextureModel _state;
        private IImageDocument _document;
        private uint _layerId;
        private Matrix _lastMatrix = Matrix.Identity;
        private Matrix _layerMatrix = Matrix.Identity;
        private bool _isLocked;

        public TransformModel(MoveTextureModel state)
        {
            _state = state;
        }

        public Size ViewboxSize { get; private set; }

        public System.Drawing.Size TextureSize { get; private set; }

        public event Action<Size> SizeChanged;
        public event Action<double> AngleChanged;
        public event Action<bool> AngleIsChanging;
        public event Action<bool> IsLockChanged;
        public event Action Reset;
        public event Action<BitmapSource> ForegroundImageUpdated;
        public event Action<BitmapSource> BackgroundImageUpdated;
        public event Action<Matrix> TransformMatrixUpdated;
        public event Action FlipHorizontal;
        public event Action FlipVertical;

        public void NavigateTo(IImageDocument document)
        {
            _document = document;
        }

        public void SetAngle(double angle)
        {
            _state.Angle = angle;
            AngleChanged?.Invoke(angle);
            UpdateMatrix();
        }

        /// <summary>
        /// While the size is locked, the frame keeps the texture's proportions: the height follows
        /// the width.
        /// </summary>
        public void SetSize(Size size)
        {
            if (_isLocked && TextureSize.Width > 0)
            {
                size.Height = size.Width * TextureSize.Height / TextureSize.Width;
            }

            _state.Size = size;
            SizeChanged?.Invoke(size);
            UpdateMatrix();
        }

        /// <summary>
        /// The matrix the frame shows after a move: the frame's position follows from where the
        /// texture's centre lands.
        /// </summary>
        public void StoreTransformMatrix(Matrix matrix)
        {
            var center = matrix.Transform(new Point(TextureSize.Width / 2d, TextureSize.Height / 2d));
            _state.Position = center - new Vector(_state.Size.Width / 2, _state.Size.Height / 2);
            _lastMatrix = matrix;
        }

        public void SetHorizontalFlip()
        {
            _state.Flip = new FlipInfo(!_state.Flip.IsHorizontalFlip, _state.Flip.IsVerticalFlip);
            FlipHorizontal?.Invoke();
            UpdateMatrix();
        }

        public void SetVerticalFlip()
        {
            _state.Flip = new FlipInfo(_state.Flip.IsHorizontalFlip, !_state.Flip.IsVerticalFlip);
            FlipVertical?.Invoke();
            UpdateMatrix();
        }

        /// <summary>
        /// Without a document or an image layer there is nothing to transform.
        /// </summary>
        public async Task PrepareTransformAsync()
        {
            var document = _document;
            var images = document?.CurrentLayer == null
                ? null
                : await document.LayersService.PrepareTransformAsync(document, document.CurrentLayer.ID);
            if (images == null)
            {
                return;
            }

            _layerId = images.ForegroundImageLayer.ID;
            TextureSize = images.ForegroundImageLayer.GetImageSize();
            var imageSize = document.ImageStorage.ImageInfo.CurrentImageSize;
            ViewboxSize = new Size(imageSize.Width, imageSize.Height);
            _state.Reset(new Size(TextureSize.Width, TextureSize.Height));
            _lastMatrix = _layerMatrix = images.ForegroundImageLayer.TransformMatrix;

            ForegroundImageUpdated?.Invoke(images.ForegroundImage);
            BackgroundImageUpdated?.Invoke(images.BackgroundImage);
            SizeChanged?.Invoke(_state.Size);
            TransformMatrixUpdated?.Invoke(_lastMatrix);
        }

        /// <summary>
        /// A matrix the layer already has makes no history step.
        /// </summary>
        public Task ApplyLastMatrixAsync()
        {
            var document = _document;
            if (document == null || TextureSize.IsEmpty || _lastMatrix == _layerMatrix)
            {
                return Task.CompletedTask;
            }

            _layerMatrix = _lastMatrix;
            return document.LayersService.SetTransformMatrixAsync(document, _layerId, _lastMatrix, document.CancellationToken);
        }

        public Task ResetTransformAsync()
        {
            _state.Reset(new Size(TextureSize.Width, TextureSize.Height));
            Reset?.Invoke();
            UpdateMatrix();
            return ApplyLastMatrixAsync();
        }

        public void SetLockCropSize(bool isLocked)
        {
            _isLocked = isLocked;
            IsLockChanged?.Invoke(isLocked);
        }

        /// <summary>
        /// Compare is off while the frame is on the image.
        /// </summary>
        public IControlSettings GetControlSettings()
        {
            return new ControlSettings
            {
                ControlType = NavigationToViewEnum.Transform,
                IsCanQuickCompare = false,
                IsCanCompare = false
            };
        }

        private void UpdateMatrix()
        {
            if (TextureSize.IsEmpty)
            {
                return;
            }

            _lastMatrix = _state.GetMatrix(new Size(TextureSize.Width, TextureSize.Height));
            TransformMatrixUpdated?.Invoke(_lastMatrix);
        }
    }
}
