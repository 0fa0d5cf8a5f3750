/*
 * Holds the list of preset groups shown in a drop-down and tracks which one is selected. A
 * selection arrives in three ways: the UI's group-change command, a new-preset event from the
 * model that jumps to the user group, and an integer from the common command mediator that maps to
 * a group or a list position. Only the command and the preset event raise SelectedGroupChanged;
 * the mediator path changes the selection in the UI alone. Choosing the MoreGroup entry opens an
 * external page and restores the earlier selection, so SelectedGroupChanged never reports it.
 * Rebuilding the list keeps the current selection by id.
 */
using System;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.PresetsList.Models.Interfaces;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure;

namespace Common.PresetsList.ViewModels
{
    /// <summary>
    /// View model for preset group
    /// </summary>
    public class GroupPresetsViewModel : ObservableItem
    {
        #region *** Public events ***
        /// <summary>
        /// We occurs when preset group was changed
        /// </summary>
        public Action<int> SelectedGroupChanged;
        /// <summary>
        /// Raised with the model when a user group confirms its own deletion; the groups forward to
        /// it through DeletePresetsGroup.
        /// </summary>
        public Action<GroupPreset> DeleteGroup;
        #endregion

        #region *** Public parameters ***
        private bool _isShowPopup;
        /// <summary>
        /// On has true, then Popup window is open
        /// </summary>
        public bool IsShowPopup
        {
            get => _isShowPopup;
            set
            {
                // Raises change notification only on a real change, so setting the same value
                // twice is silent.
                if (_isShowPopup != value)
                {
                    _isShowPopup = value;
                    RaisePropertyChanged("IsShowPopup");
                }
            }
        }

        private ObservableCollection<GroupItemViewModel> _groups;
        /// <summary>
        /// Preset groups are displayed in user interface
        /// </summary>
        public ObservableCollection<GroupItemViewModel> Groups
        {
            get { return _groups; }

            set
            {
                if (_groups != value)
                {
                    _groups = value;
                    // Only user groups get the delete callback; standard groups keep none, so
                    // confirming their delete does nothing.
                    _groups.Where(group => group.IsUsersPreset).ToList().ForEach(group => group.DeleteGroup = DeletePresetsGroup);
                    RaisePropertyChanged("Groups");
                }
            }
        }

        private void DeletePresetsGroup(GroupPreset group)
        {
            DeleteGroup?.Invoke(group);
        }

        private DelegateCommand _groupChangeCommand;
        /// <summary>
        /// Change preset group
        /// </summary>
        public DelegateCommand GroupChangeCommand
        {
            get
            {
                if (_groupChangeCommand == null)
                {
                    _groupChangeCommand = new DelegateCommand(GroupChangeCommandExecute);
                }

                return _groupChangeCommand;
            }
        }
        #endregion

        #region *** Private parameters ***
        /// <summary>
        /// The last selected group an the start the app it is standart group
        /// </summary>
        private GroupItemViewModel _previousSelected;
        #endregion
       
        #region *** Constructors ***
        public GroupPresetsViewModel(IPresetsListModel model)
        {
            // Subscribed before the first load, so presets added later switch the view to the user
            // group.
            model.PresetAdded += OnPresetAdded;
            // Starts with an empty collection, then SetGroupsPreset replaces it with the model's
            // groups and selects a default.
            Groups = new ObservableCollection<GroupItemViewModel>();
            SetGroupsPreset(model.GetGroups());
            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Routes the mediator's group-selection action here; SelectGroupByLoupedeck decodes
            // the integer it passes.
            mediator.PresetsCommands.SelectGroup.ActionExecute = SelectGroupByLoupedeck;                     
        }

        private void OnPresetAdded()
        {          
            // Selects the user group and reports it, so the owner shows the list that holds the
            // new preset; if that group is missing, only a warning is logged.
            if(SelectGroupInUi((int)GroupPresets.Particular))
            {
                RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
            }
            else
            {
                Log.Warning("User preset group does not exist in application UI");
            }
        }

        private void SelectGroupByLoupedeck(int loupedeckParameter)
        {
            // Values 6 and 7 stand for the best-looks and user groups; any other value is a
            // zero-based position in Groups, so 2 with five groups selects the third.
            switch (loupedeckParameter)
            {
                case 6:
                    SelectGroup(GroupPresets.BestLooks);
                    break;
                case 7:
                    SelectGroup(GroupPresets.Particular);
                    break;
                default:
                    SelectGroupByIndex(loupedeckParameter);
                    break;
            }            
        }

        private void SelectGroupByIndex(int index)
        {
            // Accepts only 0 to Count - 1; negative or too-large positions are ignored.
            if (!Enumerable.Range(0, _groups.Count).Contains(index))
            {
                return;
            }

            var group =_groups[index];
            SelectGroupInUi(group.IdGroup);         
        }

        private void SelectGroup(GroupPresets group)
        {
            var selected = _groups.FirstOrDefault(item => item.IdGroup == (int)group);
            if (selected == null)
            {
                return;
            }
            SelectGroupInUi(selected.IdGroup);
        }

        /// <summary>
        /// This method select group only in UI
        /// </summary>
        public bool SelectGroupInUi(int idGroup)
        {
            // Sets the selection without raising SelectedGroupChanged; a missing id leaves
            // SelectedGroup null and returns false.
            SelectedGroup = Groups.FirstOrDefault(i => i.IdGroup == idGroup);  
            return SelectedGroup != null;
        }

        /// <summary>
        /// Selected group in ComboBox on main user interface
        /// </summary>
        public GroupItemViewModel SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                if (_selectedGroup != value)
                {
                    _selectedGroup = value;
                    RaisePropertyChanged("SelectedGroup");
                }
            }
        }
        private GroupItemViewModel _selectedGroup;

        #endregion

        #region *** Private command methods ***

        private void GroupChangeCommandExecute()
        {
            // The popup is closed first, whether or not a group is selected.
            IsShowPopup = false;

            if (SelectedGroup != null)
            {
                RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
            }
        }

        private void RaiseSelectedGroupChanged(int idGroup)
        {
            // MoreGroup is a link entry, not a real group: it opens the page for getting more
            // presets and then moves the selection back.
            if(idGroup == (int)GroupPresets.MoreGroup)
            {
                MoreGroupCommand();
                if(_previousSelected!= null)
                {
                    SelectGroupInUi(_previousSelected.IdGroup);

                    // Through recursion this raises the restored group; with no earlier selection,
                    // nothing is raised.
                    GroupChangeCommandExecute();
                }
                return;
            }

            SelectedGroupChanged?.Invoke(idGroup);
            // Remembered only for real groups, so a later MoreGroup choice can return here.
            _previousSelected = SelectedGroup;
        }

        private void MoreGroupCommand()
        {
            IsShowPopup = false;
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlGetMorePresets());
        }
        #endregion

        #region *** Public methods ***
        public void SetGroupsPreset(IEnumerable<GroupPreset> groups)
        {            
            // Captured before the list is rebuilt, because the new view models are new instances
            // and the selection must be found again by id.
            var selectedGroupId = SelectedGroup?.IdGroup;

            var groupViewModels = groups.Select(item => new GroupItemViewModel(item)).ToList();
            Groups = new ObservableCollection<GroupItemViewModel>(groupViewModels);

            // If the remembered id is not in the new list, SelectedGroup ends up null; the
            // Standart group is used only when nothing was selected before.
            if (selectedGroupId != null)
            {
                SelectGroupInUi((int)selectedGroupId);
            }
            else
            {
                SelectGroupInUi((int)GroupPresets.Standart);
            }           

            // Resets the MoreGroup restore target to whatever is now selected.
            _previousSelected = SelectedGroup;
        }
        #endregion
    }
}
