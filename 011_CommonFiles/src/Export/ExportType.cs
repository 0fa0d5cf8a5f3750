/*
 * Lists the export kinds; None is zero, so it is what an unset value holds.
 */
namespace Common.Files.Export;

public enum ExportType
{
    None,
    Folder,
    Email
}
