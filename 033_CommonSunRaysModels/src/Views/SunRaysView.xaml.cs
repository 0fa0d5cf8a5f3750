/*
 * The code-behind gives each view its own SunRaysViewModel, built with the render manager resolved
 * from the shared container.
 */
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.SunRays.ViewModels;
using Unity;
using IOContainer = Common.Infrastructure.ApplicationEnvironment.IOContainer;

namespace Common.SunRays.Views
{
    public partial class SunRaysView : UserControl
    {
        public SunRaysView()
        {
            InitializeComponent();
            DataContext = new SunRaysViewModel(IOContainer.Instance.Resolve<IRenderManager>());
        }
    }
}
