/*
 * Hosts the onboarding wizard: nine steps are built in fixed order and one step's view is shown at
 * a time, moved through the Next/Back commands or through the steps' own callback calls. Each move
 * tells the leaving and entering steps, refreshes the navigation bindings, restarts the slide
 * animation and sends an analytics event for the step shown. Steps also hand back a catalog path
 * and a folder list, which are raised together once through NewCatalogCreated, plus a progress
 * callback that SetLoadProgress feeds.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Web.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Models;
using Sydalin.DAM.Onboarding.Views;
using Prism.Commands;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.Logics;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    public class OnboardingMainViewModel : ObservableItem, IOnboardingItemsCallBack
    {
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Zero-based index into _itemsList of the step now shown; CurrentViewNumber shows it
        /// one-based, so index 0 displays as 1 of 9.
        /// </summary>
        private int _currentViewNumber;
        private List<IOnboardingItem> _itemsList;

        private FrameworkElement _currentView;
        private ICommand _next;
        private ICommand _back;

        public event Action OnboardingFinished;
        public event Action<string, List<ImageFolderModel>> NewCatalogCreated;

        public ICommand Next => _next ?? (_next = new DelegateCommand(NextExecute, NextCanExecute));
        public ICommand Back => _back ?? (_back = new DelegateCommand(BackExecute, BackCanExecute));

        public FrameworkElement CurrentView
        {
            get => _currentView;
            set
            {
                _currentView = value;
                RaisePropertyChanged(nameof(CurrentView));
            }
        }

        public int CurrentViewNumber => _currentViewNumber + 1;
        public int ViewsCount => _itemsList.Count;
        /// <summary>
        /// Hidden on the welcome step (index 0), whose own button moves forward.
        /// </summary>
        public bool NavigationPanelVisible => _currentViewNumber != 0;
        public bool NextVisible => CheckNextVisible();
        public bool BackVisible => CheckBackVisible();

        private bool _startAnimation;
        public bool StartAnimation
        {
            get => _startAnimation;
            set
            {
                _startAnimation = value;
                RaisePropertyChanged(nameof(StartAnimation));
            }
        }

        /// <summary>
        /// Right when moving to a higher index and Left otherwise, so the content slides from the
        /// side matching the direction.
        /// </summary>
        private HorizontalAlignment _contentHorizontalAlignment;
        public HorizontalAlignment ContentHorizontalAlignment
        {
            get => _contentHorizontalAlignment;
            set
            {
                _contentHorizontalAlignment = value;
                RaisePropertyChanged(nameof(ContentHorizontalAlignment));
            }
        }

        public OnboardingMainViewModel(IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;

            // Points the shared Close command at closing the application through the dispatcher.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.ActionExecute = CloseApplication;

            // The steps must exist before NavigateTo(0) indexes the list.
            InitItems();

            _currentViewNumber = 0;
            ContentHorizontalAlignment = HorizontalAlignment.Right;
            // With the index already 0, this tells the welcome step NavigateFrom(0) and then
            // NavigateTo(0). It also sets the alignment to Left, because 0 > 0 is false, replacing
            // the Right set just above.
            NavigateTo(0);
        }

        /// <summary>
        /// Each step receives its own position, read from the count before it is added: 0 for the
        /// welcome step up to 8 for the last one. This order must match the case numbers in
        /// SendNavigationAnalytics.
        /// </summary>
        private void InitItems()
        {
            _itemsList = new List<IOnboardingItem>();
            _itemsList.Add(new OnboardingWelcomeViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingImagesViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingWorkWithFilesViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingLibraryViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingLooksViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingEditingViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingWorkspacesViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingExportViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingLetsGoViewModel(this, _itemsList.Count));
        }

        bool CheckNextVisible()
        {
            // Hidden on the last step, index 8.
            return _currentViewNumber != _itemsList.Count - 1;
        }

        bool CheckBackVisible()
        {
            // Back is hidden only at index 2. At index 0 the whole panel is already hidden by
            // NavigationPanelVisible.
            return _currentViewNumber != 2;
        }

        public bool CanNavigateTo(int viewNumber)
        {
            // Shared bounds check behind both commands' CanExecute and the step callbacks.
            return viewNumber >= 0 && viewNumber < _itemsList.Count;
        }

        public void NavigateTo(int viewNumber)
        {
            // viewNumber must lie in 0..Count-1, or the list indexer throws; callers check
            // CanNavigateTo first.
            ContentHorizontalAlignment = viewNumber > _currentViewNumber ? HorizontalAlignment.Right : HorizontalAlignment.Left;

            // The leaving step is told the target index before the view changes, and the entering
            // step is then given the index being left. The stored index updates only after both
            // calls, so it still holds the old value here.
            _itemsList[_currentViewNumber].NavigateFrom(viewNumber);
            CurrentView = _itemsList[viewNumber].View;
            _itemsList[viewNumber].NavigateTo(_currentViewNumber);

            _currentViewNumber = viewNumber;

            // These computed properties have no setters, so changes are announced by hand. The
            // commands are also refreshed so CanExecute is checked again for the new index.
            RaisePropertyChanged(nameof(CurrentViewNumber));
            RaisePropertyChanged(nameof(NavigationPanelVisible));
            RaisePropertyChanged(nameof(NextVisible));
            RaisePropertyChanged(nameof(BackVisible));
            (Back as DelegateCommand)?.RaiseCanExecuteChanged();
            (Next as DelegateCommand)?.RaiseCanExecuteChanged();

            // Going false then true forces a change to true on every move, so a bound animation
            // trigger restarts even if it was already true.
            StartAnimation = false;
            StartAnimation = true;

            SendNavigationAnalytics(viewNumber);
        }

        /// <summary>
        /// Registered by a step through SetLoadProgressCallBack; until then SetLoadProgress drops
        /// the reports.
        /// </summary>
        private Action<double> _loadProgress;

        public void SetLoadProgress(double loadProgress)
        {
            _loadProgress?.Invoke(loadProgress);
        }

        private void SendNavigationAnalytics(int viewNumber)
        {
            // Cast to the interface because SendAnalyticsEvent is implemented explicitly. The
            // returned task is not awaited, so navigation never waits on sending. Indices outside
            // 0..8 send nothing.
            IOnboardingItemsCallBack handler = this;

            switch (viewNumber)
            {
                case 0:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingWelcomeView);
                    break;
                
                case 1:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingImagesView);
                    break;

                case 2:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingWorkWithFilesView);
                    break;

                case 3:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingLibraryView);
                    break;

                case 4:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingLooksView);
                    break;

                case 5:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingEditingView);
                    break;

                case 6:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingWorkspacesView);
                    break;

                case 7:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingExportView);
                    break;

                case 8:
                    handler?.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingLetsGoView);
                    break;
            }
        }

        private void NextExecute()
        {
            // From index 8 this would be 9, which NextCanExecute rules out.
            NavigateTo(_currentViewNumber + 1);
        }

        private bool NextCanExecute()
        {
            return CanNavigateTo(_currentViewNumber + 1);
        }

        private void BackExecute()
        {
            NavigateTo(_currentViewNumber - 1);
        }

        private bool BackCanExecute()
        {
            return CanNavigateTo(_currentViewNumber - 1);
        }

        private void CloseApplication()
        {
            ApplicationHelper.CloseApplication(_dispatcher);
        }

        void IOnboardingItemsCallBack.Next()
        {
            // Steps' requests are bounds-checked first, so a request past either end, such as Next
            // on index 8, is ignored.
            if (NextCanExecute())
            {
                NextExecute();
            }
        }

        void IOnboardingItemsCallBack.Back()
        {
            if (BackCanExecute())
            {
                BackExecute();
            }
        }

        /// <summary>
        /// Folders are handed over only once, and later calls are ignored. The path sent is the
        /// last one stored by SetNewCatalogPath, or null if none was set.
        /// </summary>
        bool _isFoldersLoadingStarted;
        void IOnboardingItemsCallBack.LoadFolders(List<ImageFolderModel> folders)
        {
            if (!_isFoldersLoadingStarted)
            {
                _isFoldersLoadingStarted = true;
                NewCatalogCreated?.Invoke(_newCatalogPath, folders);
            }
        }

        void IOnboardingItemsCallBack.FinishOnboarding()
        {
            // Subscribers run before the completion event is sent, and that send is not awaited.
            OnboardingFinished?.Invoke();
            ((IOnboardingItemsCallBack)this).SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingLetsGoViewCompleted);
        }

        async Task IOnboardingItemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent)
        {
            await Analytics.SendAsync(analyticsEvent, null, "");
        }

        void IOnboardingItemsCallBack.SetLoadProgressCallBack(Action<double> progressCallBack)
        {
            _loadProgress = progressCallBack;
        }

        /// <summary>
        /// Read only when LoadFolders raises NewCatalogCreated, so a step must set it before that
        /// call for subscribers to get it.
        /// </summary>
        private string _newCatalogPath;

        void IOnboardingItemsCallBack.SetNewCatalogPath(string path)
        {
            _newCatalogPath = path;
        }
    }
}
