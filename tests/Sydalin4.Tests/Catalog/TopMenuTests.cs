using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.MainContent.Models;

namespace Sydalin4.Tests.Catalog
{
    public class TopMenuTests
    {
        [Fact]
        public void TopMenuIsEnabledOnlyWithAContainerAndContentNotDisabled()
        {
            using var session = new CatalogSession();
            var fileMenu = new FileMenuViewModel();
            var topMenu = new TopMenuViewModel(fileMenu, new TutorialService());

            topMenu.SetContentDisabled(true);
            topMenu.SetContainer(session.Resolve());
            Assert.False(topMenu.IsContentEnabled);
            Assert.False(fileMenu.IsContentEnabled);

            topMenu.SetContentDisabled(false);
            Assert.True(topMenu.IsContentEnabled);
            Assert.True(fileMenu.IsContentEnabled);

            var withoutContainer = new TopMenuViewModel(new FileMenuViewModel(), new TutorialService());
            withoutContainer.SetContentDisabled(false);
            Assert.False(withoutContainer.IsContentEnabled);
            Assert.False(withoutContainer.FileMenuViewModel.IsContentEnabled);
        }
    }
}
