using Sydalin.DAM.TopMenu.ViewModels;

namespace Sydalin4.Tests.Catalog
{
    public class TopMenuTests
    {
        [Fact]
        public void TopMenuIsEnabledOnlyWithAContainerAndContentNotDisabled()
        {
            using var session = new CatalogSession();
            var fileMenu = new FileMenuViewModel();
            var topMenu = new TopMenuViewModel(fileMenu);

            topMenu.SetContentDisabled(true);
            topMenu.SetContainer(session.Resolve());
            Assert.False(topMenu.IsContentEnabled);
            Assert.False(fileMenu.IsContentEnabled);

            topMenu.SetContentDisabled(false);
            Assert.True(topMenu.IsContentEnabled);
            Assert.True(fileMenu.IsContentEnabled);

            var withoutContainer = new TopMenuViewModel(new FileMenuViewModel());
            withoutContainer.SetContentDisabled(false);
            Assert.False(withoutContainer.IsContentEnabled);
            Assert.False(withoutContainer.FileMenuViewModel.IsContentEnabled);
        }
    }
}
