/*
 * Drives the linear gradient editing screen. It holds the gradient's center point, angle and blend
 * distance as bindable values and pushes them into a LinearGradientModel when
 * GradientChangedCommand runs, either for a preview or for a final apply. The constructor takes
 * the image view's existing view model and builds the model. It then builds a ToolBarViewModel
 * that shares that same model. OnNavigateTo wires model and toolbar events to handlers here,
 * navigates the model and toolbar to the document, and loads drawing settings into the image view.
 * OnNavigateFrom undoes those steps, so the two are meant to be called in pairs.
 */
namespace Common.LinearGradient.ViewModels
{
  using System.Windows;

  using Common.Core.DataModels;
  using Common.Core.Interfaces;
  using Common.Core.Interfaces.ImageView;
  using Common.Core.Services;
  using Common.GLImageView.Views;
  using Common.Infrastructure.Enums;
  using Common.Infrastructure.Extensions;
  using Common.Infrastructure.Logics;
  using Common.LinearGradient.Models;
  using Common.LinearGradient.Views;
  using Common.MVVM;


  using Prism.Commands;

  internal class LinearGradientViewModel : ObservableItem, INavigateAware
  {
    #region Fields

    /// <summary>
    /// Shared with the toolbar view model, so mask operations there and gradient updates here act
    /// on the same model state.
    /// </summary>
    private readonly LinearGradientModel _gradientModel;

    private ToolBarViewModel _toolBarViewModel;

    /// <summary>
    /// Center, angle and blend distance are only held here; the model receives them when
    /// GradientChangedCommand executes.
    /// </summary>
    private Point _centerPoint;
    private double _angleRadians;
    private double _blendDistance;
    private bool _isControlInitialized;

    private DelegateCommand<bool?> _gradientChangedCommand;

    private double _imageControlWidth;
    private double _imageControlHeight;
    private GLImageView _imageView;
    /// <summary>
    /// Taken from the image view's DataContext in the constructor; it receives zoom, mask
    /// visibility and control settings from this class.
    /// </summary>
    private readonly IImageViewModel _imageViewModel;
    private FrameworkElement _toolbarView;

    #endregion

    #region Properties

    public Point CenterPoint
    {
      get => _centerPoint;
      set
      {
        if (_centerPoint != value)
        {
          _centerPoint = value;
          this.RaisePropertyChanged();
        }
      }
    }

    public double AngleRadians
    {
      get => _angleRadians;
      set
      {
        if (_angleRadians != value)
        {
          _angleRadians = value;
          this.RaisePropertyChanged();
        }
      }
    }

    public double BlendDistance
    {
      get => _blendDistance;
      set
      {
        if (_blendDistance != value)
        {
          _blendDistance = value;
          this.RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Each real change, in either direction, is passed to the model through SetGradientChanged
    /// before the property change is raised; assigning the current value again does nothing.
    /// </summary>
    public bool IsControlInitialized
    {
      get => _isControlInitialized;
      set
      {
        if (_isControlInitialized != value)
        {
          _isControlInitialized = value;
          _gradientModel.SetGradientChanged(_isControlInitialized);
          this.RaisePropertyChanged();
        }
      }
    }

    public DelegateCommand<bool?> GradientChangedCommand
    {
      // Created on first read and then reused; its parameter picks preview (true) or apply
      // (false), and the handler ignores null.
      get => _gradientChangedCommand ?? (_gradientChangedCommand = new DelegateCommand<bool?>(param => GradientChangedCommandExecute(param)));
    }

    public ToolBarViewModel ToolBarViewModel
    {
      get => _toolBarViewModel;
      set
      {
        if (_toolBarViewModel != value)
        {
          _toolBarViewModel = value;
          this.RaisePropertyChanged();
        }
      }
    }

    public GLImageView ImageView
    {
      get => _imageView;
      set
      {
        if (_imageView != value)
        {
          _imageView = value;
          this.RaisePropertyChanged();
        }
      }
    }

    public FrameworkElement ToolbarView
    {
      get => _toolbarView;
      set
      {
        if (!Equals(_toolbarView, value))
        {
          _toolbarView = value;
          this.RaisePropertyChanged();
        }
      }
    }

    public double ImageControlWidth
    {
      get => _imageControlWidth;
      set
      {
        if (_imageControlWidth != value)
        {
          _imageControlWidth = value;
          this.RaisePropertyChanged();
        }
      }
    }

    public double ImageControlHeight
    {
      get => _imageControlHeight;
      set
      {
        if (_imageControlHeight != value)
        {
          _imageControlHeight = value;
          this.RaisePropertyChanged();
        }
      }
    }

    #endregion

    #region Constructors

    public LinearGradientViewModel(IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, GLImageView imageView)
    {
      // imageView must not be null, since its DataContext is read next; that DataContext must
      // implement IImageViewModel or the cast throws InvalidCastException.
      this.ImageView = imageView.OrThrowIfNull(nameof(imageView));
      _imageViewModel = (IImageViewModel)this.ImageView.DataContext;

      // The model must exist before Init runs, because Init hands it to the new ToolBarViewModel.
      _gradientModel = new LinearGradientModel(renderManager, layersManager, brushService);
      this.Init();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Инициализация.
    /// </summary>
    private void Init()
    {
      // Every listed application ID gets the Sydalin toolbar view; any other ID leaves ToolbarView
      // null.
      switch (ApplicationHelper.AppInfo.ApplicationID)
      {
        case ApplicationIDEnum.Vega:
          this.ToolbarView = new ToolBarLinearGradientSydalinView();
          break;
        case ApplicationIDEnum.Aurora:
          this.ToolbarView = new ToolBarLinearGradientSydalinView();
          break;
        case ApplicationIDEnum.Rembrandt:
        case ApplicationIDEnum.Sydalin4:
          this.ToolbarView = new ToolBarLinearGradientSydalinView();
          break;
      }

      // Set through the field rather than the property, so no change notification is raised here.
      _toolBarViewModel = new ToolBarViewModel(_gradientModel);
    }

    /// <summary>
    /// Команда применения линейного градиента.
    /// </summary>
    /// <param name="isPreview">true - Предпросмотр, false - применить.</param>
    private void GradientChangedCommandExecute(bool? isPreview)
    {
      // All three values are pushed before either call, so preview and apply both use the latest
      // bound values; a null parameter leaves the model untouched.
      if (isPreview != null)
      {
        _gradientModel.UpdateCenterPoint(_centerPoint);
        _gradientModel.UpdateAngleRadians(_angleRadians);
        _gradientModel.UpdateBlendDistance(_blendDistance);

        if ((bool)isPreview)
        {
          _gradientModel.PreviewGradient();
        }
        else
        {
          _gradientModel.ApplyGradient();
        }
      }
    }

    /// <summary>
    /// Текущий слой изменен.
    /// </summary>
    private void OnCurrentLayoutChanged()
    {
      this.ReinitControl();
    }

    /// <summary>
    /// Сброс у контрола.
    /// </summary>
    private void ReinitControl()
    {
      // Forces a visible change that ends at false. If the flag was false, it goes true then
      // false, calling SetGradientChanged and raising PropertyChanged twice. If it was true, the
      // first line sets false and the second is a no-op.
      IsControlInitialized = !IsControlInitialized;
      IsControlInitialized = false;
      // The mask is redrawn only while the toolbar shows it.
      _toolBarViewModel.RedrawMask();
    }

    /// <summary>
    /// Current part image changed.
    /// </summary>
    /// <param name="imageVary"> Image vary instance. </param>
    private void OnPartImageCurrentChanged(ImageVary imageVary)
    {
      _imageViewModel.PartImageZoom = imageVary;
    }

    /// <summary>
    /// Open document started drawing.
    /// </summary>
    /// <param name="point"> Point in scene. </param>
    private void OnStartDraw(Point point)
    {
      // The first stroke marks the gradient as changed in the model through the
      // IsControlInitialized setter.
      IsControlInitialized = true;
    }

    /// <summary>
    /// Document drawing.
    /// </summary>
    /// <param name="point"> Point in scene. </param>
    private void OnDrawing(Point point)
    {
    }

    /// <summary>
    /// Open document stopped drawing.
    /// </summary>
    private void OnStopDraw()
    {
    }

    /// <summary>
    /// Create control settings which defines behaviour in control.
    /// </summary>
    /// <param name="imageDocument"> Open image document </param>
    /// <returns> Control settings. </returns>
    private IControlSettings CreateControlSettings(IImageDocument imageDocument)
    {
      // Hooks the image view's drawing callbacks to this class, where only StartDraw has an
      // effect; the view starts fitted to height and allows quick compare but not full compare.
      return new ImageView.Models.ControlSettings
       {
         ControlType = NavigationToViewEnum.LinearGradient,
         IsCanQuickCompare = true,
         IsCanCompare = false,
         StartZoomMode = ZoomModeEnum.FitToHeight,
         StartDraw = this.OnStartDraw,
         StopDraw = this.OnStopDraw,
         Drawing = OnDrawing,
       };
    }

    private void OnMaskVisibilityChanged(bool isMaskVisible)
    {
      _imageViewModel.IsMaskVisible = isMaskVisible;
    }

    /// <summary>
    /// Управлять Размером рабочей области ImageView.
    /// </summary>
    /// <param name="size">Размер рабочей области.</param>
    private void OnImageSizeChanged(Size size)
    {
      // Mirrors the workspace size the model reports into bindable properties.
      ImageControlHeight = size.Height;
      ImageControlWidth = size.Width;
    }

    #endregion

    #region Methods

    public void OnNavigateTo(IImageDocument document)
    {
      if (document != null)
      {
        // Handlers are attached before the model navigates, so any event it raises during
        // NavigateTo is already handled.
        _gradientModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
        _gradientModel.PartImageCurrentChanged += OnPartImageCurrentChanged;
        _gradientModel.ImageSizeChanged += OnImageSizeChanged;
        _toolBarViewModel.ReinitControl += this.ReinitControl;
        _gradientModel.NavigateTo(document);

        ToolBarViewModel.OnNavigateTo(document);
        // Control settings are loaded after the model and toolbar have the document; they route
        // the image view's draw callbacks to this class.
        _imageViewModel.LoadControlSettings(this.CreateControlSettings(document));

        _toolBarViewModel.MaskVisibilityChanged += OnMaskVisibilityChanged;
      }
    }

    public void OnNavigateFrom()
    {
      // Reverses OnNavigateTo: the model and toolbar leave the document, and the image view drops
      // this control's settings. Every handler added there is removed, and the part-image zoom is
      // cleared.
      _gradientModel.NavigateFrom();
      ToolBarViewModel.OnNavigateFrom();
      _imageViewModel.ResetControlSettings();

      _gradientModel.CurrentLayoutChanged -= OnCurrentLayoutChanged;
      _gradientModel.PartImageCurrentChanged -= OnPartImageCurrentChanged;
      _gradientModel.ImageSizeChanged -= OnImageSizeChanged;
      _toolBarViewModel.ReinitControl -= this.ReinitControl;

      _toolBarViewModel.MaskVisibilityChanged -= OnMaskVisibilityChanged;

      _imageViewModel.PartImageZoom = null;
    }

    #endregion
  }
}
