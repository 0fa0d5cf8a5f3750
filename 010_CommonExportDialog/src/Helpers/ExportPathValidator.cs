/*
 * Decides where an export may be written. It creates a missing target directory, and when the
 * target file already exists it resolves overwrite, keep-both or skip, either from a remembered
 * choice or by asking the user through an overwrite dialog. The last dialog answer is kept in the
 * instance, so a "for all" answer given once applies to every later file checked by the same
 * validator.
 */
using System.IO;
using Common.Core.Containers;
using Common.Core.Helpers;
using Common.Core.Models.Export;
using Common.Files.Export;
using Common.OverwriteDialog;
using Common.Infrastructure.Enums.Dialogs;

namespace Common.ExportDialog.Helpers;

public class ExportPathValidator
{
    #region private

    private readonly FileOverwriteDialog _dialogHelper;

    /// <summary>
    /// Seeded from the constructor and replaced by each dialog answer; values at or past
    /// OverwriteForAll in the enum's order skip the dialog.
    /// </summary>
    private FileOverwriteEnum _lastDialogResult;

    #endregion

    #region ctor

    public ExportPathValidator(FileOverwriteEnum defaultDialogResult)
    {
        var iconUri   = Common.Core.Containers.AppStorages.AppSettings.AppIconUri;
        _dialogHelper = new FileOverwriteDialog(iconUri);

        _lastDialogResult = defaultDialogResult;
    }

    #endregion

    #region public

    /// <summary>
    /// Returns false only when the resolved path is null. That happens for a null input path, or
    /// when an existing file resolves to neither keep-both nor overwrite. A bare file name with no
    /// directory part passes unchanged.
    /// </summary>
    public bool ValidateExportPath(string exportFilePath, out string validatedExportFilePath)
    {
        validatedExportFilePath = exportFilePath;

        string directory = Path.GetDirectoryName(exportFilePath);

        if (!string.IsNullOrEmpty(directory))
        {
            if (Directory.Exists(directory))
            {
                if (File.Exists(exportFilePath))
                {
                    if (_lastDialogResult >= FileOverwriteEnum.OverwriteForAll)
                    {
                        validatedExportFilePath = GetValidatedExportFilePath(exportFilePath);
                    }
                    else
                    {
                        string fileName = Path.GetFileName(exportFilePath);

                        _lastDialogResult       = _dialogHelper.ShowDialog(fileName, true);
                        validatedExportFilePath = GetValidatedExportFilePath(exportFilePath);
                    }
                }
            }
            else
            {
                // A missing directory means no file can clash, so the path is kept as given.
                Directory.CreateDirectory(directory);
            }
        }

        return validatedExportFilePath != null;
    }

    #endregion

    #region private

    /// <summary>
    /// Keep-both picks the next free name, overwrite keeps the path, and any other answer, such as
    /// skip or None, yields null.
    /// </summary>
    private string GetValidatedExportFilePath(string exportFilePath)
    {
        string validatedExportFilePath = null;

        if (IsKeepBoth())
        {
            validatedExportFilePath = GetNextFilePath(exportFilePath);
        }
        else if (IsOverwrite())
        {
            validatedExportFilePath = exportFilePath;
        }
        else
        {
            validatedExportFilePath = null;
        }

        return validatedExportFilePath;
    }

    private bool IsSkip() => _lastDialogResult == FileOverwriteEnum.Skip || _lastDialogResult == FileOverwriteEnum.SkipForAll;

    private bool IsOverwrite() => _lastDialogResult == FileOverwriteEnum.Overwrite || _lastDialogResult == FileOverwriteEnum.OverwriteForAll;

    private bool IsKeepBoth() => _lastDialogResult == FileOverwriteEnum.KeepBoth || _lastDialogResult == FileOverwriteEnum.KeepBothForAll;

    private string GetNextFilePath(string exportFilePath) => FileOperationsHelper.NextAvailableFilePath(exportFilePath);
    #endregion
}
