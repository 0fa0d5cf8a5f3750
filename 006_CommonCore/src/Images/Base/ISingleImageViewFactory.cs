using Common.Core.Interfaces.ImageView;

namespace Common.Core.Images.Base
{
    /// <summary>
    /// Interface for SingleImageView factory
    /// </summary>
    public interface ISingleImageViewFactory
    {
        /// <summary>
        /// Return single image view instance.
        /// </summary>
        /// <returns>SingleImageView instance.</returns>
        IImageView GetSingleImageView();
    }
}
