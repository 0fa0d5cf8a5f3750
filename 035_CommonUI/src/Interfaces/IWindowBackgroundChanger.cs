using Common.Infrastructure.Images;
using System.Windows.Media;

namespace Common.UI.Interfaces
{
    /// <summary>
    /// Responsible for setting Background on windows and removing it
    /// </summary>
    public interface IWindowBackgroundChanger
    {
        /// <summary>
        /// Set's background of the whole window to specified image, mostly used to show preview on selection
        /// </summary>
        void SetPreview(ImageSource preview);
        /// <summary>
        /// Set's background of the whole window to specified image, mostly used to show preview on selection
        /// </summary>
        void SetPreview(IImageControl preview);

        /// <summary>
        /// Removed window background preview
        /// </summary>
        void RemovePreview();
 
    }
}
