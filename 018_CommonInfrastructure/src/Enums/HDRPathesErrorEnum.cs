/*
 * Path check results. Ok is 0 and so the default value, while None comes last as 16.
 */
namespace Common.Infrastructure.Enums
{
	public enum HDRPathesErrorEnum
	{
		Ok,
		NoFilesToOpen,
		Permission3Images,
		PermissionNoRaw,
		NotRecognizedFileFormat,
		DifferentExtensions,
		DifferentSize,
		DifferentOrientation,
		DifferentDepth,
		CannotOpenFile,
		NotSameColorDepth,
		NotSameExtension,
		WrongOrientation,
		UnsupportedSize,
		RawFormat,
		WrongFilesCount,
		None,
	}
}
