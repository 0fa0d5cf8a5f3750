using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Presets.Models.SizeModels
{
    /// <summary>
    /// Interface for model which can return image preview size.
    /// </summary>
    public interface IPreviewPresetSizeModel
    {
        /// <summary>
        /// Gets the preview size.
        /// </summary>
        /// <returns>Preview size.</returns>
        IntSize GetPreviewSize();
    }
}
