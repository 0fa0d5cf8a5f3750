using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// What the render view shows for a look preview: the image it belongs to, whether a look is
    /// selected, whether the view must redraw, and the preview image (null for the photo itself).
    /// </summary>
    public class RenderPreviewPresetArgs
    {
        public RenderPreviewPresetArgs(string imageGuid, bool isPresetSelected, bool isNeedUpdateImage, ICommonImageInfo image)
        {
            ImageGuid = imageGuid;
            IsPresetSelected = isPresetSelected;
            IsNeedUpdateImage = isNeedUpdateImage;
            Image = image;
        }

        public string ImageGuid { get; }

        public bool IsPresetSelected { get; }

        public bool IsNeedUpdateImage { get; }

        public ICommonImageInfo Image { get; }
    }
}
