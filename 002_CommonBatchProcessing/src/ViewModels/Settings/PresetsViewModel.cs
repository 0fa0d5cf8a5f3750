/*
 * Lets the user choose a preset group, a preset within it and an amount, and writes those choices
 * back to a PresetsSettings object. The constructor resolves PresetsModel from the shared
 * container and loads the groups, selecting the first one with amount 100; Init(settings) then
 * restores the stored amount, group and preset. Selecting a group with Id 0 hides the preset
 * choice, while any other Id reloads that group's presets. UpdateSettings copies the current
 * choices back and does nothing until Init(settings) has run.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Models.Settings;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using System.Collections.ObjectModel;
using System.Linq;
using Unity;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class PresetsViewModel : ObservableItem
    {
        private PresetsModel _model;
        private PresetsSettings _settings;

        private bool _isPresetVisible;

        private int _amount;

        private ObservableCollection<GroupPreset> _presetGroups;
        private GroupPreset _selectedPresetGroup;
        private ObservableCollection<IFiltersGroupDTO> _presets;
        private IFiltersGroupDTO _preset;

        #region Ctor
        public PresetsViewModel() 
        {
            _model = IOContainer.Instance.Resolve<PresetsModel>();

            this.Init();
        }
        #endregion

        #region Properties

        public ObservableCollection<GroupPreset> PresetGroups
        {
            get => _presetGroups;
            set
            {
                _presetGroups = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// This setter does not raise the change itself. SelectedPresetGroupCanged raises it after
        /// the dependent preset state is updated, and it reads the group's Id, so the value is
        /// expected to be non-null.
        /// </summary>
        public GroupPreset SelectedPresetGroup
        {
            get => _selectedPresetGroup;
            set
            {
                _selectedPresetGroup = value;
                SelectedPresetGroupCanged();
            }
        }
        public ObservableCollection<IFiltersGroupDTO> Presets
        {
            get => _presets;
            set
            {
                _presets = value;
                RaisePropertyChanged();
            }
        }
        public IFiltersGroupDTO SelectedPreset
        {
            get => _preset;
            set
            {
                _preset = value;
                RaisePropertyChanged();
            }
        }

        public int PresetAmount
        {
            get => _amount;
            set
            {
                _amount = value;
                RaisePropertyChanged();
            }
        }

        public bool IsPresetVisible
        {
            get => _isPresetVisible;
            set
            {
                _isPresetVisible = value;
                RaisePropertyChanged();
            }
        }

        public string PresetCaption => ApplicationHelper.IsAurora 
            ? "Aurora HDR Look:".Translate() 
            : "Look:".Translate();
        #endregion

        #region Methods

        public PresetsViewModel Init(PresetsSettings settings)
        {
            _settings = settings;

            PresetAmount = _settings.Amount;

            // If no group matches the stored ID the first group is used, as in the default setup.
            SelectedPresetGroup = PresetGroups
                .FirstOrDefault(g => g.Id == _settings.GroupID) ?? PresetGroups.FirstOrDefault();

            // Runs after the group is set, because a group with a nonzero Id already selected its
            // first preset when it was set; this replaces that choice with the stored preset when
            // one is saved.
            this.SetFirstPreset();

            return this;
        }

        private void Init()
        {
            this.PresetGroups = new ObservableCollection<GroupPreset>(_model.GetPresetGroups());
            this.SelectedPresetGroup = PresetGroups.FirstOrDefault();
            this.PresetAmount = 100;
        }

        private void SelectedPresetGroupCanged()
        {
            // Id 0 clears the selection and hides the list, but Presets keeps its previous
            // contents.
            if (_selectedPresetGroup.Id == 0)
            {
                SelectedPreset = null;
                IsPresetVisible = false;
            }
            else
            {
                var presets = _model.GetPresetsGroup(_selectedPresetGroup.Id);
                this.Presets = new ObservableCollection<IFiltersGroupDTO>(presets);
                this.SelectedPreset = Presets.FirstOrDefault();
                IsPresetVisible = true;
            }

            RaisePropertyChanged(nameof(SelectedPresetGroup));
        }
        public void UpdateSettings()
        {
            if (_settings == null) return;

            // When no preset is selected the stored Uuid is kept, so a group with Id 0 saves the
            // new group ID next to the previous preset's Uuid.
            _settings.GroupID = _selectedPresetGroup.Id;
            if (_preset != null)
                _settings.Uuid = _preset.Uuid;

            _settings.Amount = _amount;
        }
        private void SetFirstPreset()
        {
            // Applies only when presets are loaded and a Uuid is stored; if no preset has that
            // Uuid, the selection becomes null rather than the first preset.
            if (_presets != null && _presets.Any() && !string.IsNullOrEmpty(_settings.Uuid))
                SelectedPreset = Presets.FirstOrDefault(p => p.Uuid == _settings.Uuid);
        }
        #endregion
    }
}
