/*
 * Single access point for the application's dialogs. Some dialogs are shared properties, while
 * others are returned by Create methods as IDialog or IOpenDialog, where IOpenDialog adds
 * multiselect and FileNames. The Show methods run a dialog directly and return nothing or a bool.
 */
namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IDialogCreator
    {
        IMessageBox MessageBox { get; }

        IFileOverwriteDialog FileOverwriteDialog { get; }

        ICustomMessageBox CustomMessageBox { get; }

        ICustomMessageBox CustomInfoBox { get; }

        IUpdateWindowsDialog UpdateWindowsDialog { get; }

        IDialog CreateSaveFileDialog(string sydalinCatalogFilter, string initialFileName, string initialDirectory);

        IDialog CreateLoadDialog(string filter);

        /// <summary>
        /// Returns IOpenDialog rather than IDialog, so the caller can set Multiselect and read
        /// FileNames.
        /// </summary>
        IOpenDialog CreateOpenFileDialogWithAdditionalExtensions();

        IDialog CreateOpenFileDialog(string fileExtension);

        IOpenDialog CreateMultiFileDialog(string fileExtension);

        IDialog CreateOpenFileDialog();

        IOpenDialog CreateMultiOpenFileDialog(string extensionFilter);

        IOpenDialog CreateLutFileDialog();

        IDialog CreateOpenFileDialog(bool isTexture);

        void ShowUpdateDriversDialogs();

        bool ShowStopCloudImportDialog(string titleActionText, string infoMessage, string actionText);

        IFileOverwriteDialog CreateDuplicateAlertDialog(string fileName);
    }
}
