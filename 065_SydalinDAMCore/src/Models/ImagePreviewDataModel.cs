/*
 * An immutable preview record: the constructor stores all five values, and the get-only properties
 * return them unchanged.
 */
using System.Drawing;
using Common.Core.Images.Base;
using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Models
{
    public class ImagePreviewDataModel : IImagePreviewDataModel
    {
        /// <summary>
        /// No argument is checked, so a null guid, hash or preview passes through as given.
        /// </summary>
        public ImagePreviewDataModel(string imageGuid, string stateHash, PreviewSizeEnum previewSize, IPreviewImage preview,
            Size currentImageSize)
        {
            ImageGuid = imageGuid;
            StateHash = stateHash;
            PreviewSize = previewSize;
            Preview = preview;
            CurrentImageSize = currentImageSize;
        }

        public string ImageGuid { get; }
        public string StateHash { get; }
        public PreviewSizeEnum PreviewSize { get; }
        public IPreviewImage Preview { get; }
        public Size CurrentImageSize { get; }
    }
}
