/*
 * Wraps one preset group model for display. The constructor copies the id, the name and a
 * user-group flag from the model, then loads an icon. Standard groups take their icon from an
 * image packed in the library's resources, while user groups read an image file from disk.
 * Deleting asks for confirmation in a message box and, on Yes, hands the model to the DeleteGroup
 * callback that the owner sets. When no callback is set, confirming does nothing.
 */
using System;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM;
using Prism.Commands;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Localizer.Helpers;

namespace Common.PresetsList.ViewModels
{
    /// <summary>
    /// View model of preset group
    /// </summary>
    public class GroupItemViewModel : ObservableItem
    {
        #region *** Public parameters ***

        /// <summary>
        /// Unique id of preset group
        /// </summary>
        public int IdGroup { get; private set; }

        /// <summary>
        /// Name of preset group
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// Icon of preset group
        /// </summary>
        public BitmapSource Picture { get; private set; }

        /// <summary>
        /// True if this looks is particular
        /// </summary>
        public bool IsUsersPreset { get; private set; }

        /// <summary>
        /// Action for delete group
        /// </summary>
        public Action<GroupPreset> DeleteGroup { get; set; }

        /// <summary>
        /// Model of preset group
        /// </summary>
        public GroupPreset GroupModel { get; }
        #endregion

        #region *** Private parameters ***

        /// <summary>
        /// Backing store for the lazily created delete command.
        /// </summary>
        private DelegateCommand _deleteGroupCommand { get; set; }

        /// <summary>
        /// Delete group command
        /// </summary>
        public DelegateCommand DeleteGroupCommand
        {
            get
            {
                if (_deleteGroupCommand == null)
                {
                    _deleteGroupCommand = new DelegateCommand(DeleteGroupCommandExecute);
                }

                return _deleteGroupCommand;
            }
        }

        #endregion

        #region *** Private command methods ***
        private void DeleteGroupCommandExecute()
        {
            // The caption names the group; the message body depends on which application is
            // running.
            string caption = string.Format(TranslatorExtension.Translate("Are you sure you want to remove '{0}'?"), GroupName);

            if (MessageBox.Show(
                    ApplicationHelper.IsAurora ?
                    TranslatorExtension.Translate("The collection and all of the Aurora HDR Looks will be removed.\nYou can always add these Aurora HDR Looks again.")
                    :
                    TranslatorExtension.Translate("The collection and all of the Sydalin Looks will be removed.\nYou can always add these Sydalin Looks again."), caption, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Null-conditional call: groups with no callback assigned ignore the confirmation.
                DeleteGroup?.Invoke(GroupModel);
            }
        }

        #endregion

        #region *** Constructors ***
        public GroupItemViewModel(GroupPreset group)
        {
            GroupModel = group;
            IdGroup = group.Id;
            GroupName = group.Name;
            // User groups are exactly those not marked standard.
            IsUsersPreset = !group.IsStandartPreset;
            Picture = GetResource(group);           
        }

        private BitmapSource GetResource(GroupPreset group)
        {
            if (group.IsStandartPreset)
            {
                return new BitmapImage(new Uri("pack://application:,,,/Common.PresetsList;component/Resources/" + group.PathToImage + "@2x.png", UriKind.Absolute));
            }
            
            new Uri(group.PathToImage);
            var image = new BitmapImage();
            try
            {
                using (var stream = new FileStream(group.PathToImage, FileMode.Open, FileAccess.Read))
                {
                    image.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the stream can be disposed
                    // at the end of the using block without losing the pixels.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                    stream.Close();
                }
            }
            catch(Exception e)
            {
                // Any failure opening or decoding the file, including a missing file, is logged
                // and leaves the group without a picture.
                Log.Warning(e);
                return null;
            }
            
            // A missing file returns null.
            return System.IO.File.Exists(group.PathToImage) ? image : null;
        }
        #endregion
    }
}
