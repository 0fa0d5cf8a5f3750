/*
 * Holds the overwrite prompt's state and turns each button command into a single result event.
 * Each of the three commands is created on first read and reports its fixed action through
 * RaiseOnDialogResult. That method merges the apply-to-all tick box into the value before raising
 * OnDialogResult, whose subscriber in the dialog stores the value and closes the window.
 */
using Common.MVVM;
using Common.Infrastructure.Enums.Dialogs;
using Prism.Commands;
using System;

namespace Common.OverwriteDialog.ViewModels
{
    public class FileOverwriteViewModel : ObservableItem
    {
        private DelegateCommand _overwriteCommand;
        /// <summary>
        /// Built once on first read and then cached, so every later read returns the same command
        /// instance.
        /// </summary>
        public DelegateCommand OverwriteCommand => _overwriteCommand ?? (_overwriteCommand = new DelegateCommand(() =>
        {
            RaiseOnDialogResult(FileOverwriteEnum.Overwrite);
        }));

        private DelegateCommand _skipCommand;
        public DelegateCommand SkipCommand => _skipCommand ?? (_skipCommand = new DelegateCommand(() =>
        {
            RaiseOnDialogResult(FileOverwriteEnum.Skip);
        }));

        private DelegateCommand _keepBothCommand;
        public DelegateCommand KeepBothCommand => _keepBothCommand ?? (_keepBothCommand = new DelegateCommand(() =>
        {
            RaiseOnDialogResult(FileOverwriteEnum.KeepBoth);
        }));

        public string Message { get; set; }
        /// <summary>
        /// Read only when a command fires, so its value at that moment decides whether the
        /// apply-all flag is added.
        /// </summary>
        public bool IsApplyAll { get; set; }

        public FileOverwriteViewModel(Uri appIcon) => AppIcon = appIcon;
        public Uri AppIcon { get; }

        public event Action<FileOverwriteEnum> OnDialogResult;

        /// <summary>
        /// Adds ApplyToAll to the chosen action when the tick box is set, e.g. Skip (2) becomes 10.
        /// </summary>
        private void RaiseOnDialogResult(FileOverwriteEnum result)
        {
            var flags = result;

            if (IsApplyAll)
                result = flags | FileOverwriteEnum.ApplyToAll;

            // With no subscriber the press has no effect.
            OnDialogResult?.Invoke(result);
        }
    }
}
