using System.Drawing;
using Common.Core.Images.Base;
using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// A preview of one state of a catalog image at one size.
    /// </summary>
    public interface IImagePreviewDataModel
    {
        string ImageGuid { get; }
        string StateHash { get; }
        PreviewSizeEnum PreviewSize { get; }
        IPreviewImage Preview { get; }
        Size CurrentImageSize { get; }
    }
}
