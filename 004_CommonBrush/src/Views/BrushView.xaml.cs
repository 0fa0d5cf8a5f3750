/*
 * Builds the brush view's view model. It resolves the layers, render and brush services from the
 * container, constructs a BrushViewModel for the given image view, and sets it as DataContext
 * after InitializeComponent has loaded the XAML.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.GLImageView.Views;
using Common.Infrastructure.ApplicationEnvironment;
using System.Windows.Controls;
using Unity;

namespace Common.Brush.Views
{
    /// <summary>
    /// Логика взаимодействия для BrushView.xaml
    /// </summary>
    public partial class BrushView : UserControl
    {
        public BrushView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            LoadDataContext(imageView);
        }

        private void LoadDataContext(GLImageView.Views.GLImageView imageView)
        {
            ILayersManager layerManager = IOContainer.Instance.Resolve<ILayersManager>();
            IRenderManager renderManager = IOContainer.Instance.Resolve<IRenderManager>();
            IBrushService brushService = IOContainer.Instance.Resolve<IBrushService>();
            BrushViewModel viewModel = new BrushViewModel(renderManager, layerManager, brushService, imageView);
            this.DataContext = viewModel;
        }
    }
    
}
