/*
 * Runs an in-app update flow in one window whose content switches among a check, a description, a
 * download and an up-to-date view. UpdateDialog creates UpdateView, which creates UpdateViewModel,
 * which creates UpdateModel. UpdateModel owns one HttpRequestHelper and one VersionHelper shared
 * by the four sub-models, swaps the shown control on the UI thread and raises ViewChanged for the
 * view model to pull it. The version check starts on a thread-pool task inside UpdateModel's
 * constructor, before SetDialogState records whether the window is modal. The cancel,
 * remind-later, OK and failed-download paths, and a finished check in background mode, all end in
 * UpdateFinished, which closes the window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Update.DataModels;
using Common.Update.Helpers;
using Common.Update.Interfaces;
using Common.Update.Models;
using Common.Update.ViewModels;
using Common.Update.Views;
using Prism.Commands;
using Unity;

namespace Common.Update
{
    public static class UpdateDialog
    {
        /// <summary>
        /// Holds the window from the latest Show call; each call replaces it.
        /// </summary>
        private static UpdateView updateView;

        /// <summary>
        /// With isBackgroundMode true the window is not shown modally here; it appears only if an
        /// update is found, through UpdateView.OnDescriptionShowed.
        /// </summary>
        public static void Show(bool isBackgroundMode)
        {
            updateView = new UpdateView();
            updateView.ShowDialog(!isBackgroundMode);
        }
    }
}

namespace Common.Update.Views
{
    /// <summary>
    /// Interaction logic for CheckUpdateView.xaml
    /// </summary>
    public partial class CheckUpdateView
    {
        public CheckUpdateView()
        {
            InitializeComponent();
        }
    }
}

namespace Common.Update.Views
{
    /// <summary>
    /// Interaction logic for LoadUpdateView.xaml
    /// </summary>
    public partial class LoadUpdateView
    {
        public LoadUpdateView()
        {
            InitializeComponent();
        }
    }
}

namespace Common.Update.Views
{
    /// <summary>
    /// Interaction logic for UpdateDescriptionView.xaml
    /// </summary>
    public partial class UpdateDescriptionView
    {
        public UpdateDescriptionView()
        {
            InitializeComponent();
        }
    }
}

namespace Common.Update.Views
{
    /// <summary>
    /// Interaction logic for UpdatedView.xaml
    /// </summary>
    public partial class UpdatedView
    {
        public UpdatedView()
        {
            InitializeComponent();
        }
    }
}

namespace Common.Update.Views
{
    /// <summary>
    /// Interaction logic for UpdateView.xaml
    /// </summary>
    public partial class UpdateView
    {

        /// <summary>
        /// Its constructor builds the whole model graph, and that graph has already started the
        /// version check on a background task by the time the handlers below are attached.
        /// </summary>
        private readonly UpdateViewModel _updateViewModel;
        /// <summary>
        /// Set once the flow ends, so that a DescriptionShowed arriving later cannot show the
        /// closed window again.
        /// </summary>
        private bool _isClosed;

        public UpdateView()
        {
            InitializeComponent();
            _updateViewModel = new UpdateViewModel();
            _updateViewModel.UpdateFinished += OnUpdateFinished;
            _updateViewModel.DescriptionShowed += OnDescriptionShowed;
            DataContext = _updateViewModel;
        }
        
        /// <summary>
        /// Can be raised from a worker or thread-pool thread, so Close is marshalled to the
        /// window's dispatcher.
        /// </summary>
        private void OnUpdateFinished()
        {
            _isClosed = true;
            Dispatcher.Invoke(Close);
        }

        /// <summary>
        /// Shows the window non-modally; UpdateModel raises DescriptionShowed only when the window
        /// was not opened as a dialog.
        /// </summary>
        private void OnDescriptionShowed()
        {
            if (!_isClosed)
            {
                Dispatcher.Invoke(Show);
            }
        }

        /// <summary>
        /// The flag is passed to the model first, which also switches the content to the check
        /// view. When true, the modal ShowDialog blocks the caller until the window closes.
        /// </summary>
        public void ShowDialog(bool canShowAsDialog)
        {
            _updateViewModel.SetDialogState(canShowAsDialog);
            if (canShowAsDialog)
            {
                Dispatcher.Invoke(ShowDialog);
            }
        }
        
        /// <summary>
        /// DragMove lets the window be dragged while the mouse button stays pressed on it.
        /// </summary>
        private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Dispatcher.Invoke(DragMove);
        }
        
    }
}

namespace Common.Update.ViewModels
{
    /// <summary>
    /// Backs the check view, which only offers Cancel; the check itself is started by
    /// CheckUpdateModel's constructor.
    /// </summary>
    public class CheckUpdateViewModel : ObservableItem
    {
        private readonly CheckUpdateModel _checkUpdateModel;

        public CheckUpdateViewModel(CheckUpdateModel checkUpdateModel)
        {
            _checkUpdateModel = checkUpdateModel;
        }

        #region Commands

        private DelegateCommand _cancelCommand;
        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute));
        private void CancelCommandExecute()
        {
            // Cancels any running download and closes the window; the background check task is not
            // stopped and may still report later.
            _checkUpdateModel.FinishUpdating();
        }

        #endregion
    }
}

namespace Common.Update.ViewModels
{
    /// <summary>
    /// Backs the download view: IsPreparing is true until the package size is known, and IsLoaded
    /// becomes true only after a successful download.
    /// </summary>
    public class LoadUpdateViewModel : ObservableItem
    {
        private bool _isPreparing;
        private bool _isLoading;
        private bool _isLoaded;
        private double _packageSize;
        private double _packageProgress;
        private readonly LoadUpdateModel _loadUpdateModel;

        /// <summary>
        /// Translated on every read, so Progress follows the current language.
        /// </summary>
        private string _progressTemplate => TranslatorExtension.Translate("{0} MB of {1} MB");

        public LoadUpdateViewModel(LoadUpdateModel loadUpdateModel)
        {
            _loadUpdateModel = loadUpdateModel;
            _loadUpdateModel.LoadingStarted += OnLoadingStarted;
            _loadUpdateModel.ProgressChanged += OnProgressChanged;
            _loadUpdateModel.UpdateLoaded += OnUpdateLoaded;
            IsPreparing = true;
        }

        #region Properties
        public bool IsPreparing
        {
            get => _isPreparing;
            set
            {
                _isPreparing = value;
                RaisePropertyChanged(nameof(IsPreparing));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                _isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        /// <summary>
        /// Also raises Progress because that text is computed from both size and progress.
        /// </summary>
        public double PackageSize
        {
            get => _packageSize;
            set
            {
                _packageSize = value;
                RaisePropertyChanged(nameof(PackageSize));
                RaisePropertyChanged(nameof(Progress));
            }
        }

        public double PackageProgress
        {
            get => _packageProgress;
            set
            {
                _packageProgress = value;
                RaisePropertyChanged(nameof(PackageProgress));
                RaisePropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// For example, progress 12.288 and size 45.61 give "12.3 MB of 45.6 MB" with the current
        /// culture's number format.
        /// </summary>
        public string Progress => string.Format(_progressTemplate, PackageProgress.ToString("N1"), PackageSize.ToString("N1"));
        #endregion

        #region Commands

        private DelegateCommand _cancelCommand;
        private DelegateCommand _installCommand;
        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute));
        public DelegateCommand InstallCommand => _installCommand ?? (_installCommand = new DelegateCommand(InstallCommandExecute, InstallCommandCanExecute));
        #endregion

        /// <summary>
        /// Progress is estimated by counting whole buffers and can overshoot the real size; values
        /// above PackageSize are dropped and the last accepted value stays shown.
        /// </summary>
        private void OnProgressChanged(double progress)
        {
            if (progress <= PackageSize)
            {
                PackageProgress = progress;
            }
        }

        /// <summary>
        /// RaiseCanExecuteChanged makes the Install button re-query CanInstallUpdate now that the
        /// download has ended. A failed download ends the whole flow.
        /// </summary>
        private void OnUpdateLoaded(bool isSuccess)
        {
            IsLoaded = isSuccess;
            InstallCommand.RaiseCanExecuteChanged();
            if (!isSuccess)
            {
                _loadUpdateModel.FinishUpdating();
            }
        }

        /// <summary>
        /// Comes from the download worker's own thread. Progress is reset before the size is set,
        /// so the first Progress text reads zero of the new size.
        /// </summary>
        private void OnLoadingStarted(double size)
        {
            IsPreparing = false;
            PackageProgress = 0;
            PackageSize = size;
        }

        private void CancelCommandExecute()
        {
            _loadUpdateModel.FinishUpdating();
        }

        private void InstallCommandExecute()
        {
           _loadUpdateModel.InstallUpdate();
        }

        /// <summary>
        /// Enabled only while the installer file exists at the download path; IsLoaded is not
        /// consulted.
        /// </summary>
        private bool InstallCommandCanExecute()
        {
            return _loadUpdateModel.CanInstallUpdate();
        }
    }
}

namespace Common.Update.ViewModels
{
    /// <summary>
    /// Backs the description view; a new instance is created each time the check finds an update.
    /// </summary>
    public class UpdateDescriptionViewModel : ObservableItem
    {
        private readonly UpdateDescriptionModel _updateDescriptionModel;
        private string _whatNew;
        private string _description;
        public string NewVersionAvailable => TranslatorExtension.Translate("A new version of <AppName> is available");

        public UpdateDescriptionViewModel(UpdateDescriptionModel updateDescriptionModel)
        {
            _updateDescriptionModel = updateDescriptionModel;
            // Assigned (not added) before the fetch starts, so the model calls only the latest
            // view model and the result cannot arrive before a handler is set.
            _updateDescriptionModel.DescriptionLoaded = DescriptionLoaded;
            // The description arrives later from a thread-pool task through DescriptionLoaded,
            // while the version below is read synchronously from the helper's cached info.
            _updateDescriptionModel.GetUpdateDecriptionAsync();
            var version = _updateDescriptionModel.GetUpdateVersion();
            WhatNew = string.Format(TranslatorExtension.Translate("<AppName> {0} What's new"), version);
            RaisePropertyChanged(nameof(NewVersionAvailable));
        }

        private void DescriptionLoaded(string description)
        {
            Description = description;
        }

        public string WhatNew
        {
            get => _whatNew;
            set
            {
                _whatNew = value;
                RaisePropertyChanged(nameof(WhatNew));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        #region Commands

        private DelegateCommand _remindCommand;
        private DelegateCommand _installCommand;
        /// <summary>
        /// Remind ends the flow without downloading; Install switches to the download view and
        /// starts the download.
        /// </summary>
        public DelegateCommand RemindCommand => _remindCommand ?? (_remindCommand = new DelegateCommand(RemindCommandExecute));
        public DelegateCommand InstallCommand => _installCommand ?? (_installCommand = new DelegateCommand(InstallCommandExecute));

        private void RemindCommandExecute()
        {
            _updateDescriptionModel.RemindLater();
        }

        private void InstallCommandExecute()
        {
            _updateDescriptionModel.InstallUpdate();
        }
        #endregion
    }
}

namespace Common.Update.ViewModels
{
    /// <summary>
    /// Backs the view shown when no newer version was found and the window is modal; OK closes it.
    /// </summary>
    public class UpdatedViewModel : ObservableItem
    {
        private readonly UpdatedModel _updatedModel;
        private string _version;

        public UpdatedViewModel(UpdatedModel updatedModel)
        {
            _updatedModel = updatedModel;
            var version = _updatedModel.GetApplicationVersion();
            Version = string.Format(TranslatorExtension.Translate("<AppName> {0} is currently the newest version available."), version);
        }

        public string Version
        {
            get => _version;
            set
            {
                _version = value;
                RaisePropertyChanged(nameof(Version));
            }
        }

        #region Commands

        private DelegateCommand _okCommand;
        public DelegateCommand OkCommand => _okCommand ?? (_okCommand = new DelegateCommand(OkCommandExecute));

        private void OkCommandExecute()
        {
            _updatedModel.FinishUpdating();
        }

        #endregion
    }
}

namespace Common.Update.ViewModels
{
    public class UpdateViewModel : ObservableItem
    {
        #region Fields
        private object _currentView;
        private readonly UpdateModel _updateModel;
        /// <summary>
        /// Public delegate fields that UpdateView subscribes to; each just forwards the model's
        /// event of the same name.
        /// </summary>
        public Action UpdateFinished;
        public Action DescriptionShowed;
        #endregion

        #region Properties
        /// <summary>
        /// Holds the control currently shown; it is always taken from UpdateModel.GetCurrentView.
        /// </summary>
        public object CurrentView
        {
            get => _currentView;
            set
            {
                _currentView = value;
                RaisePropertyChanged(nameof(CurrentView));
            }
        }
        #endregion

        public UpdateViewModel()
        {
            _updateModel = new UpdateModel();
            _updateModel.UpdateFinished += OnUpdateFinished;
            _updateModel.ViewChanged += OnViewChanged;
            _updateModel.DescriptionShowed += OnDescriptionShowed;
        }

        public void SetDialogState(bool canShowDialogAfterCheck)
        {
            _updateModel.SetDialogState(canShowDialogAfterCheck);
        }

        #region private

        private void UpdateCurrentView()
        {
            CurrentView = _updateModel.GetCurrentView();
        }
        #endregion

        #region Events
        /// <summary>
        /// The model raises ViewChanged from inside its UI-thread invoke, so CurrentView is updated
        /// on the UI thread.
        /// </summary>
        private void OnViewChanged()
        {
            UpdateCurrentView();
        }

        private void OnUpdateFinished()
        {
            UpdateFinished?.Invoke();
        }

        private void OnDescriptionShowed()
        {
            DescriptionShowed?.Invoke();
        }
        #endregion
    }
}

namespace Common.Update.Models
{
    /// <summary>
    /// Checks for a newer version once per instance and reports a single bool through
    /// CheckUpdateFinished.
    /// </summary>
    public class CheckUpdateModel
    {
        private readonly IRequestHelper _requestHelper;
        private readonly IVersionHelper _versionHelper;
        public Action UpdateFinished;
        public Action<bool> CheckUpdateFinished;

        public CheckUpdateModel(IRequestHelper requestHelper, IVersionHelper versionHelper)
        {
            _requestHelper = requestHelper;
            _versionHelper = versionHelper;
            // The check starts during construction, so it runs while the caller is still attaching
            // handlers.
            CheckForUpdatesAsync();
        }

        private void CheckForUpdatesAsync()
        {
            Task.Run(() => { CheckForUpdates(); });
        }

        /// <summary>
        /// Any exception from the server request is logged and treated as no update. The result is
        /// true only for a non-empty version string that IsVersionActual accepts. The callback runs
        /// on the thread-pool thread.
        /// </summary>
        private void CheckForUpdates()
        {
            var hasNewVersion = string.Empty;
            try
            {
                hasNewVersion = _requestHelper.GetActualVersion();
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
            CheckUpdateFinished?.Invoke(!string.IsNullOrEmpty(hasNewVersion) && _versionHelper.IsVersionActual(hasNewVersion));
        }

        public void FinishUpdating()
        {
            // FinishUpdate cancels a running download, if any, before the flow is ended.
            _requestHelper.FinishUpdate();
            UpdateFinished?.Invoke();
        }
    }
}

namespace Common.Update.Models
{
    /// <summary>
    /// Relays the request helper's download events to the download view model and ends the flow on
    /// cancel or failure.
    /// </summary>
    public class LoadUpdateModel
    {
        private readonly IRequestHelper _requestHelper;

        public Action<double> LoadingStarted;
        public Action<double> ProgressChanged;
        public Action<bool> UpdateLoaded;
        public Action UpdateFinished;

        public LoadUpdateModel(IRequestHelper requestHelper)
        {
            _requestHelper = requestHelper;
            // Subscribed once; UpdateModel creates a single LoadUpdateModel for the shared helper.
            _requestHelper.ProgressChanged+= OnProgressChanged;
            _requestHelper.LoadingStarted += OnLoadingStarted;
            _requestHelper.LoadingFinished += OnLoadingFinished;
        }

        #region Events
        private void OnLoadingFinished(bool isSuccess)
        {
            UpdateLoaded?.Invoke(isSuccess);
        }

        private void OnProgressChanged(double progress)
        {
            ProgressChanged?.Invoke(progress);
        }

        private void OnLoadingStarted(double size)
        {
            LoadingStarted?.Invoke(size);
        }
        #endregion

        public void FinishUpdating()
        {
            _requestHelper.FinishUpdate();
            UpdateFinished?.Invoke();
        }

        /// <summary>
        /// Launches the downloaded installer through the shell with the "runas" verb and the
        /// "/update" argument in its own folder, then shuts the application down.
        /// Path.GetDirectoryName gives null for a root path, hence the empty-string fallback.
        /// </summary>
        public void InstallUpdate()
        {
            var installFileName = _requestHelper.GetDownloadPath();
            var startInformation = new ProcessStartInfo(installFileName)
            {
                WorkingDirectory = Path.GetDirectoryName(installFileName)??string.Empty,
                Verb = "runas",
                UseShellExecute = true,
                Arguments = "/update"
            };
            ProcessRunner.Start(startInformation);
            Application.Current.Shutdown();
        }

        public bool CanInstallUpdate()
        {
            return File.Exists(_requestHelper.GetDownloadPath());
        }

    }
}

namespace Common.Update.Models
{
    /// <summary>
    /// Fetches the update's description and version for the description view and starts or declines
    /// the download.
    /// </summary>
    public class UpdateDescriptionModel
    {
        private readonly IRequestHelper _requestHelper;
        public Action LoadUpdate { get; set; }
        public Action UpdateFinished { get; set; }
        public Action<string> DescriptionLoaded { get; set; }

        public UpdateDescriptionModel(IRequestHelper requestHelper)
        {
            _requestHelper = requestHelper;
        }

        public void GetUpdateDecriptionAsync()
        {
            Task.Run(()=>{ GetUpdateDescription();});
        }

        private void GetUpdateDescription()
        {
            // Uses the DescriptionUrl cached by an earlier GetActualVersion call; a failed fetch
            // yields an empty string rather than an exception.
            var description = _requestHelper.GetUpdateDescription();
            DescriptionLoaded?.Invoke(description);
        }

        public string GetUpdateVersion()
        {
            var version = new Version(_requestHelper.GetActualVersion());
            return $"{version.Major}.{version.Minor}.{version.Build} ({version.Revision})";
        }

        public void InstallUpdate()
        {
            // LoadUpdate runs first so that UpdateModel creates the download view model,
            // subscribed to LoadUpdateModel, before the worker raises any event.
            LoadUpdate?.Invoke();
            _requestHelper.DownloadApplicationAsync();
        }

        /// <summary>
        /// Cancels any running download and ends the flow; nothing is stored here for a later
        /// reminder.
        /// </summary>
        public void RemindLater()
        {
            _requestHelper.FinishUpdate();
            UpdateFinished?.Invoke();
        }
    }
}

namespace Common.Update.Models
{
    /// <summary>
    /// Supplies the installed version for the up-to-date view; finishing here starts no download,
    /// so none is cancelled.
    /// </summary>
    public class UpdatedModel
    {
        private readonly IVersionHelper _versionHelper;
        public Action UpdateFinished { get; set; }

        public UpdatedModel(IVersionHelper versionHelper)
        {
            _versionHelper = versionHelper;
        }

        public void FinishUpdating()
        {
            UpdateFinished?.Invoke();
        }

        public string GetApplicationVersion()
        {
            return _versionHelper.GetApplicationVersion();
        }
    }
}

namespace Common.Update.Models
{
    /// <summary>
    /// Builds every sub-model and its view once, all sharing one HttpRequestHelper, so cached
    /// version info and the download path carry across views. View models are created anew each
    /// time a view is shown.
    /// </summary>
    public class UpdateModel
    {
        /// <summary>
        /// True when the window is shown modally; decides what happens after the check.
        /// </summary>
        private bool _canShowDialogAfterCheck;
        private object _currentView;
        private readonly IRequestHelper _requestHelper;
        private readonly IVersionHelper _versionHelper;
        private readonly CheckUpdateModel _checkUpdateModel;
        private readonly UpdateDescriptionModel _updateDescriptionModel;
        private readonly UpdatedModel _updatedModel;
        private readonly LoadUpdateModel _loadUpdateModel;
        public Action UpdateFinished;
        public Action ViewChanged;
        public Action DescriptionShowed;
        private readonly CheckUpdateView _checkUpdateView;
        private readonly LoadUpdateView _loadUpdateView;
        private readonly UpdateDescriptionView _updateDescriptionView;
        private readonly UpdatedView _updatedView;

        public UpdateModel()
        {
            _requestHelper = new HttpRequestHelper();
            _versionHelper = new VersionHelper();

            _checkUpdateModel = new CheckUpdateModel(_requestHelper, _versionHelper);
            _checkUpdateModel.CheckUpdateFinished += OnCheckUpdateFinished;
            _checkUpdateModel.UpdateFinished += OnUpdateFinished;
            _checkUpdateView = new CheckUpdateView();

            _updateDescriptionModel = new UpdateDescriptionModel(_requestHelper);
            _updateDescriptionModel.LoadUpdate += OnLoadUpdate;
            _updateDescriptionModel.UpdateFinished += OnUpdateFinished;
            _updateDescriptionView = new UpdateDescriptionView();

            _updatedModel = new UpdatedModel(_versionHelper);
            _updatedModel.UpdateFinished += OnUpdateFinished;
            _updatedView = new UpdatedView();

            _loadUpdateModel = new LoadUpdateModel(_requestHelper);
            _loadUpdateModel.UpdateFinished += OnUpdateFinished;
            _loadUpdateView = new LoadUpdateView();
        }

        /// <summary>
        /// Write-only; each assignment raises ViewChanged so UpdateViewModel re-reads
        /// GetCurrentView.
        /// </summary>
        private object CurrentView
        {
            set
            {
                _currentView = value;
                OnCurrentViewChanged();
            }
        }

        public object GetCurrentView()
        {
            return _currentView;
        }

        /// <summary>
        /// Called by UpdateView before it is shown; besides storing the flag it puts the check view
        /// on screen.
        /// </summary>
        public void SetDialogState(bool canShowDialogAfterCheck)
        {
            _canShowDialogAfterCheck = canShowDialogAfterCheck;
            SetCurrentView(_checkUpdateView, new CheckUpdateViewModel(_checkUpdateModel));
        }

        private void OnCurrentViewChanged()
        {
            ViewChanged?.Invoke();
        }

        private void OnUpdateFinished()
        {
            UpdateFinished?.Invoke();
        }

        private void OnLoadUpdate()
        {
            SetCurrentView(_loadUpdateView, new LoadUpdateViewModel(_loadUpdateModel));
        }

        /// <summary>
        /// Runs on the check's thread-pool thread. With an update: the description view, and in
        /// background mode DescriptionShowed reveals the window. Without one: modal mode shows the
        /// up-to-date view, background mode ends silently.
        /// </summary>
        private void OnCheckUpdateFinished(bool isUpdateAvailable)
        {
            if (isUpdateAvailable)
            {
                // The description view model is built on this thread-pool thread before the UI
                // invoke, and its constructor starts fetching the description.
                SetCurrentView(_updateDescriptionView, new UpdateDescriptionViewModel(_updateDescriptionModel));
                
                if (!_canShowDialogAfterCheck)
                {
                    DescriptionShowed?.Invoke();
                }
            }
            else
            {
                // Run once the UI thread is free: the views are built and SetDialogState has set
                // the flag.
                InvokeOnUIThread(() =>
                {
                    if (_canShowDialogAfterCheck)
                    {
                        SetCurrentView(_updatedView, new UpdatedViewModel(_updatedModel));
                    }
                    else
                    {
                        OnUpdateFinished();
                    }
                });
            }
        }
        
        /// <summary>
        /// DataContext is set before CurrentView, so ViewChanged listeners always see the control
        /// with its view model attached.
        /// </summary>
        private void SetCurrentView(FrameworkElement control, object viewModel)
        {
            InvokeOnUIThread(() =>
            {
                control.DataContext = viewModel;
                CurrentView = control;
            });
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the calling thread until the UI thread has run the action; with
        /// no current Application the action is skipped.
        /// </summary>
        private static void InvokeOnUIThread(Action action) => Application.Current?.Dispatcher?.Invoke(action);
    }
}

namespace Common.Update.Helpers
{
    /// <summary>
    /// Fetches update metadata as XML and downloads the installer on a BackgroundWorker.
    /// AppInstallInfo and InstallerInfo are cached and re-fetched only while IsValid reports them
    /// invalid.
    /// </summary>
    public class HttpRequestHelper : IRequestHelper
    {
        #region InterfaceMembers
        public Action<double> ProgressChanged { get; set; }
        public Action<double> LoadingStarted { get; set; }
        public Action<bool> LoadingFinished { get; set; }
        #endregion

        /// <summary>
        /// Cancellation is cooperative: FinishUpdate only requests it, and OnDoWork checks between
        /// reads.
        /// </summary>
        private readonly BackgroundWorker _loadingWorker;
        private AppInstallInfo _appInstallInfo;
        private InstallerInfo _installerInfo;
        /// <summary>
        /// Both values are in megabytes of 1,000,000 bytes.
        /// </summary>
        private double _size = 0;
        private double _progress = 0;
        /// <summary>
        /// Read size in bytes; also the step by which the progress estimate grows.
        /// </summary>
        private const int BufferSize = 4096;

        public HttpRequestHelper()
        {
            _appInstallInfo = new AppInstallInfo();
            _installerInfo = new InstallerInfo();
            _loadingWorker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            _loadingWorker.DoWork += OnDoWork;
            _loadingWorker.ProgressChanged += OnProgressChanged;
            _loadingWorker.RunWorkerCompleted += OnWorkCompleted;
        }

        #region Interface members
        public void DownloadApplicationAsync()
        {
            // BackgroundWorker throws InvalidOperationException if this is called while a download
            // is still running.
            _loadingWorker.RunWorkerAsync();
        }

        public void FinishUpdate()
        {
            if (_loadingWorker.IsBusy)
            {
                _loadingWorker.CancelAsync();
            }
        }

        public string GetInstallFileName()
        {
            return UrlManager.Instance.GetFileInstaller();
        }

        /// <summary>
        /// App info is fetched first because the installer info URL comes from it. On failure a
        /// default AppInstallInfo is kept and its Version returned.
        /// </summary>
        public string GetActualVersion()
        {
            if (!_appInstallInfo.IsValid())
            {
                _appInstallInfo = GetAppInstallInfo();
            }

            if (!_installerInfo.IsValid())
            {
                _installerInfo = GetInstallerInfo();
            }
            return _appInstallInfo.Version;
        }

        public string GetUpdateDescription()
        {
            return GetRedirectedContent(_appInstallInfo.DescriptionUrl);
        }
        #endregion

        /// <summary>
        /// Uses a HEAD request's Content-Length, converted to megabytes and rounded: 45,612,345
        /// bytes gives 45.61.
        /// </summary>
        private double GetSize()
        {
            if (!_installerInfo.IsValid())
            {
                return 0;
            }

            using (var response = GetResponse(_installerInfo.InstallerUrl, "HEAD"))
            {
                return Math.Round(response.ContentLength / 1000000.0, 2);
            }
        }

        /// <summary>
        /// Runs on a worker thread. Leaving without setting Result, for invalid installer info or a
        /// null stream, makes OnWorkCompleted report failure.
        /// </summary>
        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            if (!_installerInfo.IsValid())
            {
                return;
            }

            using (var response = GetResponse(_installerInfo.InstallerUrl, "GET"))
            {
                _size = GetSize();
                // Invoked directly on the worker thread, unlike progress, which goes through
                // ReportProgress.
                LoadingStarted?.Invoke(_size);
                using (var stream = response?.GetResponseStream())
                {
                    using (var fileStream = new FileStream(GetDownloadPath(), FileMode.Create))
                    {
                        var bytesBuffer = new byte[BufferSize];
                        if (stream == null)
                        {
                            return;
                        }

                        var bytesCount = stream.Read(bytesBuffer, 0, bytesBuffer.Length);
                        _progress = 0;

                        // Each write adds a full BufferSize even when Read returned fewer bytes. A
                        // 10,000-byte file read as 4096, 4096 and 1808 bytes ends at 0.012288 MB
                        // instead of 0.01.
                        while (bytesCount > 0)
                        {
                            if (_loadingWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }
                            fileStream.Write(bytesBuffer, 0, bytesCount);
                            bytesCount = stream.Read(bytesBuffer, 0, bytesBuffer.Length);
                            // The percentage is ignored; OnProgressChanged reads the _progress
                            // field itself.
                            _loadingWorker.ReportProgress(0);
                            _progress += (double)BufferSize / 1000000;
                        }

                        // Set only after the stream has been read to its end.
                        e.Result = true;
                    }
                }
            }
        }

        /// <summary>
        /// The same path is used for writing the download, for CanInstallUpdate and for launching
        /// the installer.
        /// </summary>
        public string GetDownloadPath()
        {
            var directory = IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder();
            return System.IO.Path.Combine(directory, GetInstallFileName());
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a download that ran to its end counts; an installer left from an earlier one does not.
            var success = e.Error == null && !e.Cancelled && e.Result is true;
            // RunWorkerAsync is called from the Install command on the UI thread, so this handler
            // runs there too.
            LoadingFinished.Invoke(success);
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Rounded to two decimals: 0.012288 is reported as 0.01.
            ProgressChanged?.Invoke(Math.Round(_progress,2));
        }

        /// <summary>
        /// A WebException is swallowed and null is returned; other exceptions propagate. A null
        /// method leaves the request's default GET.
        /// </summary>
        private HttpWebResponse GetResponse(string url, string requestMethod=null)
        {
            var request = WebRequest.CreateHttp(url);
            if (!string.IsNullOrEmpty(requestMethod))
            {
                request.Method = requestMethod;
            }
            request.KeepAlive = true;
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException) {}

            return response;
        }

        #region Private
        /// <summary>
        /// Any fetch or parse failure is logged and a default instance returned, which
        /// GetActualVersion re-fetches on its next call whenever IsValid rejects it.
        /// </summary>
        private AppInstallInfo GetAppInstallInfo()
        {
            var response = new AppInstallInfo();
            try
            {
                response = EncodingHelper.FromXmlString<AppInstallInfo>(GetRedirectedContent(UrlManager.Instance.GetUrlUpdateServer()));
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
            return response;
        }

        private InstallerInfo GetInstallerInfo()
        {
            var response = new InstallerInfo();
            try
            {
                response = EncodingHelper.FromXmlString<InstallerInfo>(GetRedirectedContent(_appInstallInfo.InstallerInfoUrl));
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
            return response;
        }

        /// <summary>
        /// Decodes the body as UTF-8 and sends a fixed User-Agent. Any failure is logged and an
        /// empty string returned, which then fails the XML parse in the callers above and is caught
        /// there.
        /// </summary>
        private string GetRedirectedContent(string url)
        {
            var content = string.Empty;
            try
            {
                var client = new WebClient {Encoding = System.Text.Encoding.UTF8};
                client.Headers.Add(HttpRequestHeader.UserAgent,"Other");
                content = client.DownloadString(url);
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
            return content;
        }
        #endregion
    }
}
