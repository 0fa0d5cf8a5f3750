/*
 * Backs a confirmation dialog for removing a look. The constructor builds a translated title and a
 * question that names the look. Two commands receive the dialog window as their parameter and end
 * the dialog. The delete path sets DialogResult to true before closing, so the caller's ShowDialog
 * returns true; the close path leaves it unset, so ShowDialog returns false.
 */
using System.Windows;
using Prism.Commands;

namespace Common.PresetsList.ViewModels
{
    /// <summary>
    /// Delete look view model
    /// </summary>
    public class DeleteLookViewModel
    {
        #region *** Private vars ***

        private DelegateCommand<Window> _deleteCommand;
        private DelegateCommand<Window> _closeCommand;

        #endregion

        #region *** Public property ***

        /// <summary>
        /// Created on first read and reused afterwards; the command parameter must be the dialog
        /// window itself.
        /// </summary>
        public DelegateCommand<Window> DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand<Window>(DeleteCommandExecute)); }
        }

        public DelegateCommand<Window> CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(CloseCommandExecute)); }
        }

        public string RemoveLookPros { get; set; }
        public string WindowTitle { get; set; }

        #endregion

        #region *** Constructor ***

        public DeleteLookViewModel(PresetItemViewModel look)
        {
            // The title text follows the running application, Aurora HDR or Sydalin.
            WindowTitle = Common.Infrastructure.Logics.ApplicationHelper.IsAurora ? Localizer.Helpers.TranslatorExtension.Translate("Delete Aurora HDR Look") : Localizer.Helpers.TranslatorExtension.Translate("Delete Sydalin Look");
           

            // A null look leaves RemoveLookPros null, so only the title is filled.
            if (look != null)
            {
                // The translated template gets the look's name in its {0} slot; for example, a
                // look named "Warm" yields a question ending in "Look Warm?".
                RemoveLookPros = 
                    Common.Infrastructure.Logics.ApplicationHelper.IsAurora
                    ?
                    string.Format(Localizer.Helpers.TranslatorExtension.Translate("Remove Aurora HDR Look {0}?"), look.Name)
                    :
                    string.Format(Localizer.Helpers.TranslatorExtension.Translate("Remove Sydalin Look {0}?"), look.Name);
            }
        }

        #endregion

        #region *** Private command methods ***

        private void DeleteCommandExecute(Window dialogWindow)
        {
            dialogWindow.DialogResult = true;
            dialogWindow.Close();
        }

        private void CloseCommandExecute(Window dialogWindow)
        {
            dialogWindow.Close();
        }

        #endregion
    }
}
