/*
 * Stages of a share dialog, from authentication through the upload status.
 */
namespace Common.Sharing.Enums
{
    public enum ShareDialogStateEnum
    {
        Authentification,
        ShareParameters,
        UploadInProgress,
        UploadStatus,
    }
}
