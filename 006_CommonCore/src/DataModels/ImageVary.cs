/*
 * Holds one rendered result for display: a mask-only result, a ready bitmap, or a deferred result
 * whose bitmap is built on first use from MiplImage at ResultSize. The Image property returns the
 * cached bitmap or builds it through GetImage, which applies any pending flip/rotate before
 * caching. FlipRotateImage either records a transform for that later build or, once a bitmap
 * exists, transforms it at once. The processed and update rectangles are fixed by the constructor.
 */
using System.Drawing;
using System.Windows.Media.Imaging;

using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using Common.Core.Models;
using MiplWrapper;

namespace Common.Core.DataModels
{
    public class ImageVary
    {
        protected BitmapSource _image;

        protected float[][] _imageMask;

        protected bool _isMaskRender;

        protected Rectangle _processedRect;

        protected Rectangle _updateRect;

        /// <summary>
        /// Settable only inside the assembly; the two bitmap constructors leave it null.
        /// </summary>
        public float[][] ImageMask
        {
            get { return _imageMask; }
            internal set { _imageMask = value; }
        }

        public bool IsMaskRender
        {
            get { return _isMaskRender; }
            internal set { _isMaskRender = value; }
        }

        public Rectangle ProcessedRect { get { return _processedRect; } }

        public Rectangle UpdateRect { get { return _updateRect; } }

        public Size ResultSize { get; set; }

        public MiplGLImage GLImage { get; set; }

        public MiplGLImageMask GLImageMask { get; set; }

        public MiplImageData MiplImage { get; set; }
        /// <summary>
        /// Flip/rotate settings from the constructor or FlipRotateImage; GetImage applies them only
        /// when it builds the bitmap from MiplImage.
        /// </summary>
        protected FlipRotateInfo _flipRotateInfo { get; private set; }

        public RotationAngle GetRotationAngle()
        {
            return _flipRotateInfo.Angle;
        }

        public bool IsLowResolution {  get; private set; }

        /// <summary>
        /// Writes the angle and both flip flags from the stored settings into the caller's
        /// variables.
        /// </summary>
        public void GetFlipRotate(ref RotationAngle angle, ref bool hFlip, ref bool vFlip)
        {
            angle = _flipRotateInfo.Angle;
            hFlip = _flipRotateInfo.FlipHorizontal;
            vFlip = _flipRotateInfo.FlipVertical;
        }

        /// <summary>
        /// Bitmap that ready to show in UI
        /// </summary>
        public BitmapSource Image => _image ?? GetImage();

        /// <summary>
        /// Creates an instance holding only a mask, without an image.
        /// </summary>
        /// <param name="maskSource"></param>
        /// <param name="isMaskRender"></param>
        /// <param name="processedRect"></param>
        /// <param name="updateRect"></param>
        public ImageVary(float[][] maskSource, bool isMaskRender, Rectangle processedRect, Rectangle updateRect)
        {
            _imageMask = null;
            _imageMask = maskSource;
            _isMaskRender = isMaskRender;
            _processedRect = processedRect;
            _updateRect = updateRect;
            IsLowResolution = false;
        }

        /// <summary>
        /// Creates an instance from a ready bitmap.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="processedRect"></param>
        /// <param name="updateRect"></param>
        /// <param name="flipRotateInfo"></param>
        public ImageVary(BitmapSource source, Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo = null)
        {
            _image = source;
            _imageMask = null;
            _isMaskRender = false;
            _processedRect = processedRect;
            _updateRect = updateRect;
            _flipRotateInfo = flipRotateInfo;
            IsLowResolution = false;
        }

        /// <summary>
        /// Used in create image and mask ftom mipl data
        /// </summary>
        /// <param name="processedRect"></param>
        /// <param name="updateRect"></param>
        /// <param name="flipRotateInfo"></param>
        public ImageVary(Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo = null, bool isLowResolution = false)
        {
            _imageMask = null;
            _isMaskRender = false;
            _processedRect = processedRect;
            _updateRect = updateRect;
            _flipRotateInfo = flipRotateInfo;
            IsLowResolution = isLowResolution;
        }

        /// <summary>
        /// Forces the lazy build now, so a later read of Image finds the bitmap already cached.
        /// </summary>
        public void CreateBitmap()
        {
            GetImage();
        }

        /// <summary>
        /// Before a bitmap exists, the given settings replace the stored ones and wait for
        /// GetImage; afterwards the cached bitmap is transformed directly and the stored settings
        /// are left as they were.
        /// </summary>
        public void FlipRotateImage(FlipRotateInfo flipRotateInfo)
        {
            if (_image == null)
            {
                _flipRotateInfo = flipRotateInfo;
                return;
            }

            _image = FlipRotateHelper.ApplyFlipRotateTransform(_image, flipRotateInfo);
        }

        private BitmapSource GetImage()
        {
            if (_image != null)
            {
                return _image;
            }

            // A missing MiplImage gives null here, and null is not cached, so a later call tries
            // again, for example once MiplImage or ResultSize has been set.
            BitmapSource image = MiplImage?.GetImage(ResultSize).GetData();
            if (image == null)
            {
                return null;
            }

            // The transform is applied once, since the result is cached below and later calls
            // return it at the top.
            if (_flipRotateInfo != null)
            {
                image = Common.Core.Models.FlipRotateHelper.ApplyFlipRotateTransform(image, _flipRotateInfo);
            }

            _image = image;

            return _image;
        }
    }
}
