/*
 * Localized progress and result messages for sharing. Each is translated once through
 * TranslatorExtension.Translate when the class is first used. Because the fields are static
 * readonly, they keep that first translation for the rest of the process.
 */
using Common.Localizer.Helpers;

namespace Common.Sharing.Resources
{
    public static class ShareStrings
    {
        #region Fields

        public static readonly string ProgressExportImage = TranslatorExtension.Translate("Exporting image...");
        public static readonly string ProgresUploadingImage = TranslatorExtension.Translate("Uploading image...");

        public static readonly string AuthorizationError = TranslatorExtension.Translate("Authorization error!");
        public static readonly string ImageUploadingComplete = TranslatorExtension.Translate("Image uploading complete!");
        public static readonly string ImageUploadingError = TranslatorExtension.Translate("Image uploading error!");
        public static readonly string ImageExportingError = TranslatorExtension.Translate("Image exporting error!");
        public static readonly string AlbumsLoadingError = TranslatorExtension.Translate("Albums list loading error!");

        #endregion
    }
}
