/*
 * Builds this view's view model from a render manager taken from the shared Unity container and
 * the image view passed in, then binds it as the data context.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.PlaceCenter.ViewModels;
using Unity;

namespace Common.PlaceCenter.Views
{

    /// <summary>
    /// PlaceBlurCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class PlaceBlurCenterView
    {
        public PlaceBlurCenterView(IImageView imageView)
        {
            InitializeComponent();
            this.LoadDataContext(imageView);
        }

        private void LoadDataContext(IImageView imageView)
        {
            // Only the image view comes from the caller; the render manager is resolved here.
            var renderManager = ApplicationEnvironment.IOContainer.Instance.Resolve<IRenderManager>();
            // Each view gets its own new view model.
            var placeBlurCenterViewModel = new PlaceBlurCenterViewModel(renderManager, imageView);
            DataContext = placeBlurCenterViewModel;
        }
    }
}
