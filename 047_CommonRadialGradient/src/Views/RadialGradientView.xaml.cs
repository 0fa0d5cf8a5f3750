/*
 * Code-behind for the radial gradient screen. After InitializeComponent it resolves the render
 * manager, layers manager and brush service from IOContainer, builds a RadialGradientViewModel
 * around the given image view, and makes it the DataContext.
 */
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.Infrastructure.ApplicationEnvironment;
using Common.RadialGradient.ViewModels;
using System.Windows.Controls;
using Unity;


namespace Common.RadialGradient.Views
{
    /// <summary>
    /// Interaction logic for RadialGradientView.xaml
    /// </summary>
    public partial class RadialGradientView : UserControl
    {
        public RadialGradientView
        (
            GLImageView.Views.GLImageView imageView)
        {
            this.InitializeComponent();

            this.LoadDataContext(imageView);
        }

        private void LoadDataContext
        (
            GLImageView.Views.GLImageView imageView)
        {
            IRenderManager renderManager = IOContainer.Instance.Resolve<IRenderManager>();
            ILayersManager layersManager = IOContainer.Instance.Resolve<ILayersManager>();
            IBrushService brushService = IOContainer.Instance.Resolve<IBrushService>();

            RadialGradientViewModel viewModel =
                new RadialGradientViewModel
                    (renderManager, layersManager, brushService, imageView);

            // Assigned last, so bindings first see a view model whose constructor has already
            // built its model and toolbar view model.
            this.DataContext = viewModel;
        }
    }
}
