/*
 * Copies metadata from one image file to another through the ExifToolWrapper, adding the export
 * resolution, the rating and the application name. When no paths are given, it uses the original
 * and export files from the parameters.
 */
using Common.Files.Export;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using MiplWrapper;

namespace Common.Core.Models.Export;

public class ExifTool
{
    public const string ExtensionOriginal = "_original";
    public const string ExtensionExifTool = "_exiftool_tmp";

    private ExifToolWrapper _exifToolWrapper;
    private IApplicationInfo _applicationInfo;

    public ExifTool(IApplicationInfo applicationInfo)
    {
        _applicationInfo = applicationInfo;
        _exifToolWrapper = new ExifToolWrapper();
    }

    public bool CopyExifData(ExportParameters parameters, string? srcPath = null, string? dstPath = null)
    {
        // The single export resolution feeds both the X and Y fields.
        ExportMetadataParameters p = new()
        {
            XResolution = parameters.Resolution,
            YResolution = parameters.Resolution,
            ResolutionUnit = parameters.ResolutionUnit.GetHashCode(),
            ToolName = _applicationInfo.AppName,
            Rating = parameters.Rating
        };

        // A null or empty srcPath falls back to FilePathOriginalMiddle, and a null or empty
        // dstPath falls back to ExportFilePath.
        string src = srcPath.IsNullOrEmpty()
            ? parameters.FilePathOriginalMiddle
            : srcPath;

        string dst = dstPath.IsNullOrEmpty()
            ? parameters.ExportFilePath
            : dstPath;
        
        return _exifToolWrapper.CopyMetadata(src, dst, p);
    }
}
