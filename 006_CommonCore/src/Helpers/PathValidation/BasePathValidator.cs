using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;

namespace Common.Core.Helpers.PathValidation
{
    /// <summary>
    /// Decides what happens when a file is to be written over an existing one: the user is asked,
    /// unless an answer for all files is stored; the default answer comes back on reset.
    /// </summary>
    public abstract class BasePathValidator : IPathValidator
    {
        private readonly IDialogCreator _dialogCreator;
        private readonly FileOverwriteEnum _defaultDialogResult;
        private FileOverwriteEnum _lastDialogResult;

        protected BasePathValidator(IDialogCreator dialogCreator, FileOverwriteEnum defaultDialogResult)
        {
            _dialogCreator = dialogCreator;
            _defaultDialogResult = defaultDialogResult;
            _lastDialogResult = defaultDialogResult;
        }

        public bool CanApplyToAll { get; set; }

        /// <summary>
        /// False when the file is to be skipped; with keep both the path of a free name is given.
        /// </summary>
        public bool ValidatePath(string filePath, out string validatedFilePath, bool isPlugin = false)
        {
            validatedFilePath = filePath;
            if (!File.Exists(filePath))
            {
                return true;
            }

            if ((_lastDialogResult & FileOverwriteEnum.ApplyToAll) == 0)
            {
                _lastDialogResult = _dialogCreator.FileOverwriteDialog.ShowDialog(Path.GetFileName(filePath), CanApplyToAll);
            }

            if ((_lastDialogResult & FileOverwriteEnum.KeepBoth) != 0)
            {
                validatedFilePath = FileOperationsHelper.NextAvailableFilePath(filePath);
                return true;
            }

            if ((_lastDialogResult & FileOverwriteEnum.Overwrite) != 0)
            {
                return true;
            }

            validatedFilePath = null;
            return false;
        }

        public void ResetToDefault()
        {
            _lastDialogResult = _defaultDialogResult;
        }
    }
}
