/*
 * Drives the batch settings step. It owns a SettingsModel holding the batch data, builds one child
 * view model per settings area, and keeps those children bound to the model's current
 * BatchSettings. Whenever the model's settings change, whether from the web, mail or last-used
 * sets or from a saved named preset, UpdateSettings pushes each sub-object to its child.
 * ResetSettingsSelection then moves the selection marks to the chosen source. The Settings list
 * mirrors saved preset files and can also hold unsaved placeholder rows. Going on to processing
 * checks the output folder, folds the chosen preset into the data, saves it as last used and
 * raises navigation.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels.Base;
using Common.BatchProcessing.ViewModels.Settings;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using Prism.Commands;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace Common.BatchProcessing.ViewModels;

public class SettingsViewModel : BatchBaseViewModel
{
    #region Private members

    private bool _isAdvancedVisible;
    private bool _isWebSettingsSelected;
    private bool _isMailSettingsSelected;
    private bool _isLastUsedSettingsSelected;
    private bool _isScrollBottom;

    private SettingsModel _model;

    private HDRSettingsViewModel _hdrSettingsViewModel;
    private SharpenViewModel _sharpenViewModel;
    private PresetsViewModel _presetsViewModel;
    private ResizeViewModel _resizeViewModel;
    private ExportViewModel _exportViewModel;
    private NamingViewModel _namingViewModel;

    private ObservableCollection<SettingsPresetData> _settings;

    private DelegateCommand _applyWebSettingsCommand;
    private DelegateCommand _applyMailSettingsCommand;
    private DelegateCommand _applyLastUsedSettingsCommand;
    private DelegateCommand _navigateToLoadCommand;
    private DelegateCommand _navigateToProcessCommand;
    private DelegateCommand _addSettingsCommand;
    private DelegateCommand<bool?> _setAdvancedVisibilityCommand;
    private DelegateCommand<SettingsPresetData> _deleteSettingsCommand;
    private DelegateCommand<SettingsPresetData> _readSettingsCommand;
    private DelegateCommand<SettingsPresetData> _saveSettingsCommand;
    private DelegateCommand<RoutedEventArgs> _saveSettingsOnLeaveCommand;

    #endregion

    #region Construction

    public SettingsViewModel(BatchData data, string appSettingsFolder)
    {
        Width = 700;
        Height = 437;
        IsShowHeader = true;

        _model = new SettingsModel(data, appSettingsFolder);
        _resizeViewModel = new ResizeViewModel();
        _hdrSettingsViewModel = new HDRSettingsViewModel();
        _sharpenViewModel = new SharpenViewModel();
        _presetsViewModel = new PresetsViewModel();
        _exportViewModel = new ExportViewModel();
        // NamingViewModel is the only child that gets constructor input: the first file name
        // reported by the model.
        _namingViewModel = new NamingViewModel(_model.GetFirstFileName());

        // Pushes the model's current settings into every child. The children must already exist at
        // this point, which is why they are created above.
        UpdateSettings(_model.Data.Settings);

        Init();
    }

    #endregion

    #region Public properties

    public DelegateCommand NavigateToLoadCommand
    {
        get
        {
            // Each command is created on first access and then cached, so the view binds to the
            // same instance every time.
            return _navigateToLoadCommand ?? (_navigateToLoadCommand = new DelegateCommand(RaiseNavigateToLoad));
        }
    }

    public DelegateCommand NavigateToProcessCommand
    {
        get
        {
            return _navigateToProcessCommand ?? (_navigateToProcessCommand = new DelegateCommand(RaiseNavigateToProcess));
        }
    }

    public DelegateCommand<bool?> SetAdvancedVisibilityCommand
    {
        get
        {
            // A null or false parameter hides the advanced section; only true shows it.
            return _setAdvancedVisibilityCommand ?? (_setAdvancedVisibilityCommand = new DelegateCommand<bool?>(
                v => { IsAdvancedVisible = v == true; }
            ));
        }
    }

    public DelegateCommand ApplyWebSettingsCommand
    {
        get
        {
            return _applyWebSettingsCommand ?? (_applyWebSettingsCommand = new DelegateCommand(ApplyWebSettings));
        }
    }

    public DelegateCommand ApplyMailSettingsCommand
    {
        get
        {
            return _applyMailSettingsCommand ?? (_applyMailSettingsCommand = new DelegateCommand(ApplyMailSettings));
        }
    }

    public DelegateCommand ApplyLastUsedSettingsCommand
    {
        get
        {
            return _applyLastUsedSettingsCommand ?? (_applyLastUsedSettingsCommand = new DelegateCommand(ApplyLastUsedSettings));
        }
    }

    public DelegateCommand AddSettingsCommand
    {
        get
        {
            return _addSettingsCommand ?? (_addSettingsCommand = new DelegateCommand(AddSettings));
        }
    }

    public DelegateCommand<SettingsPresetData> DeleteSettingsCommand
    {
        get
        {
            return _deleteSettingsCommand ?? (_deleteSettingsCommand = new DelegateCommand<SettingsPresetData>(DeleteSettings));
        }
    }

    public DelegateCommand<SettingsPresetData> ReadSettingsCommand
    {
        get
        {
            return _readSettingsCommand ?? (_readSettingsCommand = new DelegateCommand<SettingsPresetData>(ReadSettings));
        }
    }

    public DelegateCommand<SettingsPresetData> SaveSettingsCommand
    {
        get
        {
            return _saveSettingsCommand ?? (_saveSettingsCommand = new DelegateCommand<SettingsPresetData>(SaveSettings));
        }
    }

    public DelegateCommand<RoutedEventArgs> SaveSettingsOnLeaveCommand
    {
        get
        {
            return _saveSettingsOnLeaveCommand ?? (_saveSettingsOnLeaveCommand = new DelegateCommand<RoutedEventArgs>(SaveSettings));
        }
    }

    public bool IsAdvancedVisible
    {
        get { return _isAdvancedVisible; }
        set
        {
            _isAdvancedVisible = value;
            RaisePropertyChanged();
        }
    }

    public bool IsLastUsedAvaliable
    {
        // Proxies the model's flag, and the setter writes through to the model.
        get { return _model.IsLastUsedAvaliable; }
        set
        {
            _model.IsLastUsedAvaliable = value;
            RaisePropertyChanged();
        }
    }

    public bool IsLastUsedSettingsSelected
    {
        get { return _isLastUsedSettingsSelected; }
        set
        {
            _isLastUsedSettingsSelected = value;
            RaisePropertyChanged();
        }
    }

    public bool IsMailSettingsSelected
    {
        get { return _isMailSettingsSelected; }
        set
        {
            _isMailSettingsSelected = value;
            RaisePropertyChanged();
        }
    }

    public bool IsWebSettingsSelected
    {
        get { return _isWebSettingsSelected; }
        set
        {
            _isWebSettingsSelected = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<SettingsPresetData> Settings
    {
        get { return _settings; }
        set
        {
            _settings = value;
            RaisePropertyChanged();
        }
    }

    public bool IsScrollBottom
    {
        get
        {
            return _isScrollBottom;
        }
        set
        {
            _isScrollBottom = value;
            RaisePropertyChanged();
        }
    }

    public SharpenViewModel SharpenViewModel
    {
        get
        {
            return _sharpenViewModel;
        }
    }

    public HDRSettingsViewModel HDRSettingsViewModel
    {
        get
        {
            return _hdrSettingsViewModel;
        }
    }

    public PresetsViewModel PresetsViewModel
    {
        get
        {
            return _presetsViewModel;
        }
    }

    public ExportViewModel ExportViewModel
    {
        get
        {
            return _exportViewModel;
        }
    }

    public ResizeViewModel ResizeViewModel
    {
        get
        {
            return _resizeViewModel;
        }
    }

    public NamingViewModel NamingViewModel
    {
        get
        {
            return _namingViewModel;
        }
    }

    public override bool IsRawDevelopApply
    {
        get
        {
            return Core.Containers.AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Hands each sub-object of the given BatchSettings to its matching child. ExportViewModel and
    /// HDRSettingsViewModel then edit those objects in place, so UI changes land directly in the
    /// model's data.
    /// </summary>
    private void UpdateSettings(BatchSettings settings)
    {
        _resizeViewModel.Init(settings.ResizeSettings);
        _hdrSettingsViewModel.Init(settings.HDRSettings);
        _sharpenViewModel.Init(settings.SharpenSettings);
        _presetsViewModel.Init(settings.PresetsSettings);
        _exportViewModel.Init(settings.ExportSettings);
        _namingViewModel.Init(settings.NamingSettings);
    }

    #endregion

    #region Initialization

    private void Init()
    {
        // The last-used entry starts selected exactly when the model reports last-used settings as
        // available.
        IsLastUsedSettingsSelected = IsLastUsedAvaliable;
        Settings = new ObservableCollection<SettingsPresetData>();
        var settings = _model.GetSettingsFiles();
        // A null result from the model leaves the list empty instead of failing.
        if (settings != null)
        {
            foreach (var item in settings) Settings.Add(item);
        }
    }

    #endregion

    #region Navigation

    private void RaiseNavigateToLoad()
    {
        // The event is optional; with no subscriber, nothing happens.
        NavgateTo?.Invoke(BatchNavigationEnum.Load, _model.Data);
    }

    private void RaiseNavigateToProcess()
    {
        Analytics.SendAsync(AnalyticsEventsEnum.BatchProcessSettings, null, "");
        _model.CheckAndCreateDirectory();
        // An empty export directory blocks navigation. An error box is shown, and the data is
        // neither updated with the preset nor saved as last used.
        if (string.IsNullOrEmpty(_model.Data.Settings.NamingSettings.ExportDirectory))
        {
            MessageBox.Show(TranslatorExtension.Translate("You should choose output folder path"), ApplicationHelper.AppInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // Preset state is flushed into the settings before the selected preset is copied into the
        // batch data.
        _presetsViewModel.UpdateSettings();
        _model.Data.Preset = _presetsViewModel.SelectedPreset;
        if (_model.Data.Preset != null)
        {
            // PresetAmount is treated as a percentage and scaled to a fraction; for example, 75
            // becomes 0.75. When no preset is selected, this step is skipped.
            _model.Data.Preset.Amount = (double)_presetsViewModel.PresetAmount * 0.01;
        }

        // Saved only after the folder check has passed, just before the data is handed to the
        // processing step.
        _model.SaveLastUsedSettings();
        NavgateTo?.Invoke(BatchNavigationEnum.Processing, _model.Data);
    }

    #endregion

    #region Commands

    private void ApplyWebSettings()
    {
        // The model swaps in the web settings, then the selection marks move to the web entry and
        // the children are rebound to the new settings.
        _model.SetWebSettings();
        ResetSettingsSelection(false, false, true);
        UpdateSettings(_model.Data.Settings);
    }

    private void ApplyMailSettings()
    {
        ResetSettingsSelection(false, true, false);
        _model.SetMailSettings();
        UpdateSettings(_model.Data.Settings);
    }

    private void ApplyLastUsedSettings()
    {
        _model.SetLastUsedSettings();
        ResetSettingsSelection(true, false, false);
        UpdateSettings(_model.Data.Settings);
    }

    private void AddSettings()
    {
        // A placeholder row with an empty name and Exist set to false. It is saved as a file only
        // once SaveSettings gets a non-empty name, and it is dropped if saved with an empty one.
        Settings.Add(new SettingsPresetData {Name = string.Empty, Exist = false});
        IsScrollBottom = true;
    }

    private void SaveSettings(SettingsPresetData data)
    {
        // An empty name marks an abandoned placeholder, so the row is removed and nothing is
        // written.
        if (string.IsNullOrEmpty(data.Name))
        {
            Settings.Remove(data);
            return;
        }

        _presetsViewModel.UpdateSettings();
        // On success only this row stays marked, and the last-used, mail and web marks are
        // cleared. On failure the row is kept unsaved and an error box is shown.
        if (_model.SaveSettings(data.Name))
        {
            ResetSettingsSelection(false, false, false);
            data.Exist = true;
            data.Selected = true;
            return;
        }

        MessageBox.Show(TranslatorExtension.Translate("Error occurred during settings saving"));
    }

    private void SaveSettings(RoutedEventArgs args)
    {
        // The preset is found through the DataContext of the element that raised the routed event.
        // Rows already saved are ignored, so leaving them never saves them again.
        var item = args.OriginalSource as FrameworkElement;
        if (item == null)
        {
            return;
        }

        var data = item.DataContext as SettingsPresetData;
        if (data == null || data.Exist)
        {
            return;
        }

        SaveSettings(data);
    }

    private void ReadSettings(SettingsPresetData data)
    {
        // On a failed read the row is removed from the list and the current settings stay as they
        // were.
        if (!_model.ReadSettings(data.Name, false))
        {
            MessageBox.Show(TranslatorExtension.Translate("Error occurred during settings reading"));
            Settings.Remove(data);
            return;
        }

        // The children are rebound to the newly read settings, and then only this row is marked
        // selected.
        UpdateSettings(_model.Data.Settings);
        ResetSettingsSelection(false, false, false);
        data.Selected = true;
    }

    private void ResetSettingsSelection(bool lastUsed, bool eMail, bool web)
    {
        // Clears every preset row, then sets the three built-in marks. Each caller in this class
        // passes at most one true flag, so at most one source stays marked.
        foreach (var setting in Settings)
        {
            setting.Selected = false;
        }

        IsLastUsedSettingsSelected = lastUsed;
        IsMailSettingsSelected = eMail;
        IsWebSettingsSelected = web;
    }

    private void DeleteSettings(SettingsPresetData data)
    {
        // The file is deleted through the model before the row is removed from the list.
        _model.DeleteSettings(data.Name);
        Settings.Remove(data);
    }

    #endregion

    #region BatchViewModel implementation

    public override void OnNavigateTo(BatchData data)
    {
        // Takes over the incoming batch data and copies its bracketed flag into the HDR child.
        // That child writes the flag into the HDR settings object it currently holds.
        _model.Data = data;
        _hdrSettingsViewModel.IsBracketedData = data.BracketSettings.IsBracketed;
    }

    public override void OnClose()
    {
    }

    #endregion
}
