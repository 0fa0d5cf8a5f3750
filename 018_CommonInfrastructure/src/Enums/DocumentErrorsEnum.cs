/*
 * Document open results. An implicit value follows the member before it, so after the OK aliases,
 * OpenFailed and CommonError are both 1.
 */
namespace Common.Infrastructure.Enums
{
	public enum DocumentErrorsEnum
	{
		OK,
		ParsingError,
		PermissionRawError,
		VersionError,
		NoError = OK,
		Success = OK,
		OpenFailed,
		Unknown,
		NoErrors = OK,
		CommonError,
		DocumentRawLayerWarning,
		NoHistoryStateFile,
		FailedValidateRaw,
		DocumentIsEmpty,
		FileNotSupportError,
	}
}
