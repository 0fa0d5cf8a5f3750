/*
 * Runs the batch-processing dialog as a small page navigator. ShowBatch creates the window and its
 * root view model, opens the Load page, blocks the main UI through an event and shows the window
 * modally. CloseBatch drops every page and the window and publishes the matching unblock event.
 * Each page view model gets NavgateTo as its navigation callback, so pages switch to one another
 * by passing a BatchNavigationEnum value and the shared BatchData. Load, Settings and Processing
 * pages are cached and re-entered through OnNavigateTo. All page methods write to _batchViewModel,
 * which exists only between ShowBatch and CloseBatch.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.Views;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Plugin;
using MiplWrapper;
using Prism.Events;
using System;
using System.Windows;
using Unity;

namespace Common.BatchProcessing.Models
{
    /// <inheritdoc/>
    public class NavigationModel
    {
        /// <summary>
        /// Page view models are created on first visit and cached until CloseBatch; Load and
        /// Settings are also dropped when Processing is entered.
        /// </summary>
        private LoadImagesViewModel _loadImagesViewModel;
        private SettingsViewModel _settingsViewModel;
        private ProcessingViewModel _processingViewModel;
        private BatchWindowViewModel _batchViewModel;
        private ProcessingWindow _window;
        private BatchErrorViewModel _errorViewModel;
        private BatchFinishViewModel _finishViewModel;
        private ErrorListViewModel _errorListViewModel;
        private readonly IEventAggregator _eventAggregator;
        private readonly IPathsProvider _pathsProvider;
        private readonly IFiltersInfo _filtersInfo;
        private readonly IPreviewLoader _previewLoader;
        private readonly IImageReaderWrapper _imageReader;
        private readonly IResultFactory _factory;
        private readonly IConvertImageHelper _helper;
        private readonly IExifLoader _exifLoader;
        private readonly IEffectParameterFactory _effectParameterFactory;

        /// <summary>
        /// Show dialog
        /// </summary>
        public void ShowBatch()
        {
            // A non-null window means the dialog is already open, so a second call does nothing.
            if (_window != null)
            {
                return;
            }

            _batchViewModel = new BatchWindowViewModel();
            _window = new ProcessingWindow { DataContext = _batchViewModel };

            var data = new BatchData();

            // Navigation has to follow the creation of _batchViewModel, since every page method
            // sets its Title or CurrentViewModel.
            this.NavgateTo(BatchNavigationEnum.Load, data);

            // Owning the dialog by the main window keeps it above that window; BlockUI goes out
            // before ShowDialog because ShowDialog does not return until the dialog closes.
            _window.Owner = Application.Current.MainWindow;
            _eventAggregator.GetEvent<BlockUI>().Publish();
            _window.ShowDialog();
        }

        /// <summary>
        /// Can show Batch dialog
        /// </summary>
        /// <returns>true - if can show batch; otherwise, false</returns>
        public bool CanShowBatch()
        {
            // Batch needs non-plugin mode and the Batch permission, and is refused while the
            // current module is one of the six listed below.
            var r = !PluginManager.Instance.IsPluginMode && ApplicationHelper.IsEnabled(PermissionEnum.Batch);
            var module = NavigationManager.Instance.GetCurrentModule();
            if (module == NavigationToViewEnum.EffectDark
                || module == NavigationToViewEnum.EffectGradient
                || module == NavigationToViewEnum.EffectLight
                || module == NavigationToViewEnum.Users
                || module == NavigationToViewEnum.Settings
                || module == NavigationToViewEnum.Filters)
            {
                r = false;
            }

            return r;
        }

        /// <summary>
        /// Close batch window
        /// </summary>
        public void CloseBatch()
        {
            // Clearing every page lets the next ShowBatch start with fresh view models, and
            // nulling _window opens ShowBatch's guard again.
            _errorViewModel = null;
            _finishViewModel = null;
            _errorListViewModel = null;
            _loadImagesViewModel = null;
            _processingViewModel = null;
            _settingsViewModel = null;
            // The null-conditional lets CloseBatch run when no window is open; UnblockUI is
            // published in either case.
            _window?.Close();
            _window = null;
            _batchViewModel = null;
            _eventAggregator.GetEvent<UnblockUI>().Publish();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationModel" /> class.
        /// </summary>
        /// <param name="previewLoader">Preview loader</param>
        /// <param name="imageReader">Image reader</param>
        /// <param name="factory">Histogram calculator</param>
        /// <param name="helper">Lut calculator</param>
        /// <param name="exifLoader">Exif loader</param>
        /// <param name="pathsProvider">Paths Provider</param>
        /// <param name="filtersInfo">Filters business logic</param>
        /// <param name="effectParameterFactory">Effect Parameter Factory</param>
        /// <param name="eventAggregator">Event Aggregator</param>
        [InjectionConstructor]
        public NavigationModel(
            IPreviewLoader previewLoader,
            IImageReaderWrapper imageReader,
            IResultFactory factory,
            IConvertImageHelper helper,
            IExifLoader exifLoader,
            IPathsProvider pathsProvider,
            IFiltersInfo filtersInfo,
            IEffectParameterFactory effectParameterFactory,
            IEventAggregator eventAggregator)
        {
            // Dependencies are stored without null checks and are passed on to the pages they
            // build.
            _previewLoader = previewLoader;
            _imageReader = imageReader;
            _factory = factory;
            _helper = helper;
            _exifLoader = exifLoader;
            _filtersInfo = filtersInfo;
            _effectParameterFactory = effectParameterFactory;
            _pathsProvider = pathsProvider;
            _eventAggregator = eventAggregator;
        }

        private void NavgateTo(BatchNavigationEnum view, BatchData data)
        {
            // Every page's NavgateTo callback lands here; a value without a case throws
            // NotImplementedException.
            switch (view)
            {
                case BatchNavigationEnum.Load:
                    this.NavigateToLoad(data);
                    break;

                case BatchNavigationEnum.Processing:
                    this.NavigateToProcessing(data);
                    break;

                case BatchNavigationEnum.Settings:
                    this.NavigateToSettings(data, _pathsProvider);
                    break;

                case BatchNavigationEnum.Error:
                    this.NavigateToError(data);
                    break;

                case BatchNavigationEnum.ErrorList:
                    this.NavigateToErrorList(data);
                    break;

                case BatchNavigationEnum.Finish:
                    this.NavigateToFinish(data);
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        private void NavigateToLoad(BatchData data)
        {
            this._batchViewModel.Title = TranslatorExtension.Translate("Load images to Batch");

            if (this._loadImagesViewModel == null)
            {
                // The handler is attached only when the page is created, so a cached page is never
                // subscribed twice; a revisit instead hands it the current data through
                // OnNavigateTo.
                this._loadImagesViewModel = new LoadImagesViewModel(this._previewLoader, this._exifLoader, data);
                this._loadImagesViewModel.NavgateTo += this.NavgateTo;
            }
            else
            {
                this._loadImagesViewModel.OnNavigateTo(data);
            }

            this._batchViewModel.CurrentViewModel = this._loadImagesViewModel;
        }

        private void NavigateToSettings(BatchData data, IPathsProvider pathsProvider)
        {
            this._batchViewModel.Title = TranslatorExtension.Translate("Batch Settings");

            if (this._settingsViewModel == null)
            {
                // The app settings folder is read once, when the page is first created.
                this._settingsViewModel = new SettingsViewModel(data, pathsProvider.GetAppSettingsFolder());
                this._settingsViewModel.NavgateTo += this.NavgateTo;
            }
            else
            {
                this._settingsViewModel.OnNavigateTo(data);
            }

            this._batchViewModel.CurrentViewModel = this._settingsViewModel;
        }

        private void NavigateToProcessing(BatchData data)
        {
            this._batchViewModel.Title = TranslatorExtension.Translate("Batch Processing");

            // Dropping the Load and Settings pages means a later navigation back to them builds
            // new instances with the data passed then.
            this._settingsViewModel = null;
            this._loadImagesViewModel = null;

            if (this._processingViewModel == null)
            {
                this._processingViewModel = new ProcessingViewModel(this._imageReader, this._factory, this._helper, this._exifLoader, data, this._filtersInfo, this._effectParameterFactory);
                this._processingViewModel.NavgateTo += this.NavgateTo;
            }
            else
            {
                this._processingViewModel.OnNavigateTo(data);
            }

            this._batchViewModel.CurrentViewModel = this._processingViewModel;

            // Processing starts on every visit, after the page becomes current, including when a
            // cached instance is reused.
            this._processingViewModel.StartProcessing();
        }

        private void NavigateToError(BatchData data)
        {
            // Error, Finish and ErrorList pages keep the data from their first creation, since a
            // revisit ignores the data argument, and their Title is left as it was.
            this._batchViewModel.CurrentViewModel = this._errorViewModel ?? (this._errorViewModel = new BatchErrorViewModel(data));
            // Assigning rather than adding replaces any earlier callback, so repeat visits do not
            // stack handlers.
            this._batchViewModel.CurrentViewModel.NavgateTo = this.NavgateTo;
        }

        private void NavigateToFinish(BatchData data)
        {
            this._batchViewModel.CurrentViewModel = this._finishViewModel ?? (this._finishViewModel = new BatchFinishViewModel(data));
            this._batchViewModel.CurrentViewModel.NavgateTo = this.NavgateTo;
        }

        private void NavigateToErrorList(BatchData data)
        {
            this._batchViewModel.CurrentViewModel = this._errorListViewModel ?? (this._errorListViewModel = new ErrorListViewModel(data));
            this._batchViewModel.CurrentViewModel.NavgateTo = this.NavgateTo;
        }
    }
}
