/*
 * Drives the brush tool for one image view. The constructor takes the BrushModel from the
 * container, wraps it in a ToolBarViewModel and picks a toolbar view by application ID.
 * OnNavigateTo subscribes to model and toolbar events, navigates the model and toolbar to the
 * document, then gives the image view control settings whose draw callbacks turn pointer presses,
 * moves and releases into BrushModel strokes. OnNavigateFrom undoes these steps, so each
 * OnNavigateTo with a non-null document must be paired with one OnNavigateFrom. Shift plus the
 * mouse wheel resizes the brush, and a right click opens the brush settings popup at the cursor.
 */
using Common.Brush.Models;
using Common.Brush.Views;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Services;
using Common.ImageView.Models;
using Common.GLImageView.Views;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models;
using Common.MVVM;
using Common.MVVM.Helper;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using MiplWrapper;
using Unity;

namespace Common.Brush.ViewModels
{
    public class BrushViewModel : ObservableItem, INavigateAware
    {
        private BrushModel _brushModel;
        private object _imageLock = new object();
        private Dispatcher _uiDispatcher;


        private ToolBarViewModel _toolBarViewModel;
        private IEventAggregator _eventAggregator;
        private GLImageView.Views.GLImageView _imageView;
        private IImageViewModel _imageViewModel;
        private BrushPresetViewModel _lastSelectedOptions;
        private FrameworkElement _toolbarView;

        /// <summary>
        /// A new command instance is built on each read; its CanExecute stops the settings from
        /// opening while the left button is held.
        /// </summary>
        public ICommand RightMouseButtonClick =>
            new DelegateCommand(ShowBrushSettings, CanExecuteShowBrushSettings);

        public ICommand MouseWheelCommand =>
            new DelegateCommand<MouseWheelEventArgs>(ChangeBrushSize);

        public FrameworkElement ToolbarView
        {
            get => _toolbarView;
            set
            {
                if (Equals(_toolbarView, value)) return;
                _toolbarView = value;
                RaisePropertyChanged();
            }
        }

        public ToolBarViewModel ToolBarViewModel
        {
            get => _toolBarViewModel;
            set
            {
                if (_toolBarViewModel != value)
                {
                    _toolBarViewModel = value;
                    RaisePropertyChanged();
                }
            }
        }


        public GLImageView.Views.GLImageView ImageView
        {
            get => _imageView;
            set
            {
                if (_imageView != value)
                {
                    _imageView = value;
                    RaisePropertyChanged();
                }
            }
        }

        public BrushViewModel(IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, GLImageView.Views.GLImageView imageView)
        {
            this.ImageView = imageView.OrThrowIfNull(nameof(imageView));
            // The DataContext is cast directly, so a DataContext of any other type throws
            // InvalidCastException here.
            this._imageViewModel = (IImageViewModel)imageView.DataContext;
            _brushModel = IOContainer.Instance.Resolve<BrushModel>();
            _toolBarViewModel = new ToolBarViewModel(_brushModel, renderManager);
            Init();
        }

        private void Init()
        {
            // Four application IDs select a toolbar view; any other ID leaves ToolbarView null.
            switch (ApplicationHelper.AppInfo.ApplicationID)
            {
                case ApplicationIDEnum.SydalinAI:
                case ApplicationIDEnum.SydalinNeo:
                    this.ToolbarView = new ToolBarBrushSydalinView();
                    break;

                case ApplicationIDEnum.SydalinAI4:
                case ApplicationIDEnum.Sydalin4:
                    this.ToolbarView = new ToolBarBrushSydalin4View();
                    break;
            }
            // Captures the dispatcher of the constructing thread, which ActionInUIThread later
            // posts to.
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            _lastSelectedOptions = _toolBarViewModel.SelectedOption;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        private void ShowBrushSettings()
        {
            // Looks up the settings expander and its popup by name in the main window; if either
            // is missing, the call does nothing.
            if (UIHelper.FindChild(Application.Current.MainWindow, "Expander_BrushSettings") is Expander expander)
            {
                var currentPlaceMode = PlacementMode.Center;
                if (UIHelper.FindChild(expander, "PART_Popup") is Popup popup)
                {
                    currentPlaceMode = popup.Placement;
                    // For this request the popup opens at the mouse position, and the earlier
                    // placement is restored when the expander collapses.
                    popup.Placement = PlacementMode.MousePoint;

                    expander.IsExpanded = true;
                    expander.Collapsed += (t, u) => { popup.Placement = currentPlaceMode; };
                }
            }
        }


       
        
        private void OnMaskVisibilityChanged(bool isMaskVisible)
        {
            _imageViewModel.IsMaskVisible = isMaskVisible;
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            _imageViewModel.PartImageZoom = imageVary;
        }

        private void OnCurrentLayoutChanged()
        {
            _toolBarViewModel.RedrawMask();
        }

        private void OnStartDraw(Point point)
        {
            
            // The stroke is started before the press point is passed in, so that first point
            // belongs to the new stroke.
            _brushModel.StartStrokeAsync();
            _brushModel.Stroke(point);
        }

        private void OnDrawing(Point point)
        {
            _brushModel.Stroke(point);
        }

        private void OnStopDraw()
        {
            _brushModel.StopStroke();
        }

        private IControlSettings CreateControlSettings(IImageDocument imageDocument)
        {
            return new Common.ImageView.Models.ControlSettings
            {
                ControlType = NavigationToViewEnum.Brush,
                IsCanQuickCompare = true,
                IsCanCompare = false,
                StartDraw = OnStartDraw,
                StopDraw = OnStopDraw,
                Drawing = OnDrawing
            };
        }

        /// <summary>
        /// Posts the delegate asynchronously at the given priority and returns without waiting for
        /// it to run.
        /// </summary>
        private void ActionInUIThread(Delegate method, System.Windows.Threading.DispatcherPriority priority, params object[] args)
        {
            _uiDispatcher.BeginInvoke(method, priority, args);
        }

        private void ChangeBrushSize(MouseWheelEventArgs mouseWheelEventArgs)
        {
            // This runs only while a Shift key is held. The wheel delta is divided by ten with
            // integer division, so one standard notch of 120 gives a step of 12 and -120 gives
            // -12.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                this.ToolBarViewModel.ChangeBrushSize(mouseWheelEventArgs.Delta / 10);
        }

        #region INavigationAware

        public void OnNavigateTo(IImageDocument document)
        {
            // A null document returns before subscribing, so the event removals in a later
            // OnNavigateFrom do nothing.
            if (document == null)
                return;
            // Handlers are attached before NavigateTo so that events raised while the model and
            // toolbar load the document are handled.
            _brushModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
            _brushModel.PartImageCurrentChanged += OnPartImageCurrentChanged;
            _toolBarViewModel.MaskVisibilityChanged += OnMaskVisibilityChanged;

            _brushModel.NavigateTo(document);
            this.ToolBarViewModel.OnNavigateTo(document);
            // Loaded last, so the draw callbacks are installed only after the model has been
            // navigated to the document.
            _imageViewModel.LoadControlSettings(CreateControlSettings(document));
        }

        public void OnNavigateFrom()
        {
            
            _brushModel.NavigateFrom();
            this.ToolBarViewModel.OnNavigateFrom();
            _imageViewModel.ResetControlSettings();
            _brushModel.CurrentLayoutChanged -= OnCurrentLayoutChanged;
            _brushModel.PartImageCurrentChanged -= OnPartImageCurrentChanged;
            _toolBarViewModel.MaskVisibilityChanged -= OnMaskVisibilityChanged;
            

            // Cleared after the handlers are removed, so a late PartImageCurrentChanged cannot set
            // the zoom again.
            _imageViewModel.PartImageZoom = null;
        }

        #endregion

        #region CanExecute events

        private bool CanExecuteShowBrushSettings()
        {
            return Mouse.LeftButton != MouseButtonState.Pressed;
        }

        #endregion
    }
}
