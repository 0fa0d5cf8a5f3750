/*
 * Backs the preferences window. The constructor loads the backup frequency, maximum backup size
 * and analytics consent from shared and installer settings into bindable properties. The apply
 * command writes them back and then closes the window passed as its parameter. Cancel only closes
 * the window, so edits live in this instance until apply. A changed analytics consent is also
 * reported on a background task, which records whether the report was sent.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.Helpers;
using Sydalin.DAM.PreferencesDialog.DataModels;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;
using Common.Web.Helpers;
using Prism.Commands;
using Unity;

namespace Sydalin.DAM.PreferencesDialog.ViewModels
{
    public class PreferencesViewModel : ObservableItem
    {
        /// <summary>
        /// Resolved once in the constructor. The same instance is read at load and written during
        /// apply, including from the background task.
        /// </summary>
        private IInstallerSettings _installerSettings;
        private DelegateCommand<System.Windows.Window> _applyCommand;
        private DelegateCommand<System.Windows.Window> _cancelCommand;
        private long _maxBackupSizeBytes;
        private ObservableCollection<BackupFrequencyDataModel> _backupFrequencyTypes;
        private BackupFrequencyDataModel _selectedBackupFrequency;
        private bool _isAnalyticsAllowed;

        /// <summary>
        /// 10737418240 is 10 × 1024³ bytes, i.e. 10 GiB.
        /// </summary>
        public long MaxBackupSizeInBytesLimit => 10737418240;
        /// <summary>
        /// 104857600 is 100 × 1024² bytes, i.e. 100 MiB, the same amount as the step below.
        /// </summary>
        public long MinBackupSizeInBytesLimit => 104857600;
        public long SliderTickFrequencyInBytes => 104857600;

        public long MaxBackupSizeBytes
        {
            get => this._maxBackupSizeBytes;
            set
            {
                // Skips the notification when the value is unchanged; the other setters raise it
                // on every assignment.
                if (value == this._maxBackupSizeBytes)
                {
                    return;
                }

                this._maxBackupSizeBytes = value;
                this.RaisePropertyChanged(nameof(MaxBackupSizeBytes));
            }
        }

        public ObservableCollection<BackupFrequencyDataModel> BackupFrequencyTypes
        {
            get => this._backupFrequencyTypes;
            set
            {
                this._backupFrequencyTypes = value;
                this.RaisePropertyChanged(nameof(BackupFrequencyTypes));
            }
        }

        public BackupFrequencyDataModel SelectedBackupFrequency
        {
            get => this._selectedBackupFrequency;
            set
            {
                this._selectedBackupFrequency = value;
                this.RaisePropertyChanged(nameof(this.SelectedBackupFrequency));
            }
        }

        public string AllowAnalyticText => TranslatorExtension.Translate("Evderia Software can collect data for analytic research purposes. All data will be kept anonymous and can’t ever be disclosed.");

        public bool IsAnalyticsAllowed
        {
            get => this._isAnalyticsAllowed;
            set
            {
                this._isAnalyticsAllowed = value;
                this.RaisePropertyChanged(nameof(IsAnalyticsAllowed));
            }
        }

        /// <summary>
        /// Each command is created on first access and then cached, so every binding gets the same
        /// instance. Its parameter is the window to close.
        /// </summary>
        public DelegateCommand<Window> ApplyCommand => this._applyCommand ?? (this._applyCommand = new DelegateCommand<Window>(ApplyCommandExecute));
        public DelegateCommand<Window> CancelCommand => this._cancelCommand ?? (this._cancelCommand = new DelegateCommand<Window>(this.CancelCommandExecute));

        public PreferencesViewModel()
        {
            this._installerSettings = ApplicationEnvironment.IOContainer.Instance.Resolve<IInstallerSettings>();

            this.BackupFrequencyTypes = this.GetBackupFrequencyTypes();
            // Null when the stored frequency matches none of the listed enum values.
            this.SelectedBackupFrequency = this.BackupFrequencyTypes.FirstOrDefault(x => x.BackupFrequencyType == SettingsProvider.DAMSettings.BackupFrequency);
            this.MaxBackupSizeBytes = SettingsProvider.DAMSettings.MaxCacheBackupsSizeInBytes;
            this.IsAnalyticsAllowed = !this._installerSettings.IsAnalyticsDisabled;
        }

        private ObservableCollection<BackupFrequencyDataModel> GetBackupFrequencyTypes()
        {
            // One item per value the enum helper returns, in its order.
            return new ObservableCollection<BackupFrequencyDataModel>(EnumHelper<BackupFrequencyEnum>.GetValues().Select(x => new BackupFrequencyDataModel(x)));
        }

        private void CancelCommandExecute(System.Windows.Window window)
        {
            this.CloseWindow(window);
        }

        private void ApplyCommandExecute(System.Windows.Window window)
        {
            SettingsProvider.DAMSettings.BackupFrequency = this.SelectedBackupFrequency.BackupFrequencyType;
            SettingsProvider.DAMSettings.MaxCacheBackupsSizeInBytes = this.MaxBackupSizeBytes;

            // True only when the stored flag contradicts the user's choice. For example, stored
            // disabled=false with the box now unticked gives allowed=false, so false==false holds
            // and the setting becomes disabled=true.
            if (this._installerSettings.IsAnalyticsDisabled == IsAnalyticsAllowed)
            {
                this._installerSettings.IsAnalyticsDisabled = !IsAnalyticsAllowed;
                // Cleared before sending, so an unfinished or failed report leaves it false.
                this._installerSettings.IsServerAnalyticsSettingsNotified = false;
                Task.Run(() =>
                {
                    // Blocking on Result happens on a thread-pool thread, not the UI thread; the
                    // window closes without waiting for the report.
                    var isSent = Analytics.SendAsync(AnalyticsEventsEnum.SettingsPrivacy, !this._installerSettings.IsAnalyticsDisabled, "").Result;
                    this._installerSettings.IsServerAnalyticsSettingsNotified = isSent;
                });
            }

            this.CloseWindow(window);
        }

        private void CloseWindow(Window window)
        {
            // A null window is ignored.
            window?.Close();
        }
    }
}
