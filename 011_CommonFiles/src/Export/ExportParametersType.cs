/*
 * Enumerates the export parameter options; Default is the zero value.
 */
namespace Common.Files.Export;

public enum ExportParametersType
{
    Default,
    Previous,
    JPEG100,
    JPEG80,
    TIFF16,
    TIFF8
}
