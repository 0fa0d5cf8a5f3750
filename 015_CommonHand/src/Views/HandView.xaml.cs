/*
 * Hosts the hand view model as its data context. The view model is either supplied directly or
 * built around a given image view, using a layers manager and a render manager resolved from the
 * shared container.
 */
using System.Windows.Controls;
using Common.GLImageView.Views;
using Common.Hand.ViewModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Core.Interfaces;
using Unity;

namespace Common.Hand.Views
{
    public partial class HandView : UserControl
    {
        public HandView(GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();

            LoadDataContext(imageView);
        }

        public HandView(HandViewModel handViewModel)
        {
            InitializeComponent();

            LoadDataContext(handViewModel);
        }

        public void LoadDataContext(HandViewModel handViewModel)
        {
            DataContext = handViewModel;
        }

        public void LoadDataContext(GLImageView.Views.GLImageView imageView)
        {
            var layersManager = IOContainer.Instance.Resolve<ILayersManager>();
            var renderManager = IOContainer.Instance.Resolve<IRenderManager>();
            // No settings or menu factory are passed, so OnNavigateTo uses default settings and
            // leaves the menu items null.
            DataContext = new HandViewModel(renderManager, layersManager, imageView, null, null);
        }
    }
}
