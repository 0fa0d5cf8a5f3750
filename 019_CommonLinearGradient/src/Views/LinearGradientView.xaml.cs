/*
 * Code-behind that creates the linear gradient view model. After the XAML is loaded, it resolves
 * the render manager, layers manager and brush service from the container. It then sets a new
 * LinearGradientViewModel, built around the given image view, as DataContext.
 */
using System.Windows.Controls;


namespace Common.LinearGradient.Views
{
  using System.Windows;
  using System.Windows.Automation;

  using Common.Core.Interfaces;
  using Common.Core.Interfaces.ImageView;
  using Common.Infrastructure.ApplicationEnvironment;
  using Common.Infrastructure.Enums;
  using Common.Infrastructure.Extensions;
  using Common.Infrastructure.Interfaces;
  using Common.Infrastructure.Logics;
  using Common.LinearGradient.ViewModels;

  using Unity;


  /// <summary>
  /// Interaction logic for LinearGradientView.xaml.
  /// </summary>
  public partial class LinearGradientView : UserControl
  {
    #region Constructors

    public LinearGradientView(Common.GLImageView.Views.GLImageView imageView)
    {
      this.InitializeComponent();
      this.LoadDataContext(imageView);
    }

    #endregion

    #region Methods

    private void LoadDataContext(Common.GLImageView.Views.GLImageView imageView)
    {
      var renderManager = IOContainer.Instance.Resolve<Core.Interfaces.IRenderManager>();
      var layersManager = IOContainer.Instance.Resolve<Core.Interfaces.ILayersManager>();
      var brushService = IOContainer.Instance.Resolve<Core.Services.IBrushService>();
      // A null imageView makes the view model's constructor throw.
      this.DataContext = new LinearGradientViewModel(renderManager, layersManager, brushService, imageView);
    }

    #endregion
  }
}
