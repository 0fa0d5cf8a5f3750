using Common.Plugin;
using Common.Plugin.Enums;

namespace Sydalin4.Tests.Web
{
    public class PluginArgumentsTests
    {
        [Fact]
        public void A_host_argument_starts_plug_in_mode_for_that_host_and_none_means_standalone()
        {
            var photoshop = new PluginHelper(new[] { "Sydalin4.exe", "-Photoshop", "C:\\img.tif" });
            Assert.Equal(PluginEnum.Photoshop, photoshop.CurrentPlugin);
            Assert.True(photoshop.IsPluginMode);
            Assert.True(photoshop.IsPhotoshopPlugin());
            Assert.False(photoshop.CheckForAllowRotation());
            Assert.False(photoshop.IsExternalEditor);

            var lightroom = new PluginHelper(new[] { "Sydalin4.exe", "-Lightroom" });
            Assert.Equal(PluginEnum.Lightroom, lightroom.CurrentPlugin);
            Assert.True(lightroom.IsExternalEditor);
            Assert.True(lightroom.CheckForAllowRotation());

            Assert.Equal(PluginEnum.PsElements, new PluginHelper(new[] { "-PsElements" }).CurrentPlugin);

            foreach (var args in new[] { null, new[] { "Sydalin4.exe" }, new[] { "Photoshop", "-photoshop", "-Standalone" } })
            {
                var standalone = new PluginHelper(args);
                Assert.Equal(PluginEnum.Standalone, standalone.CurrentPlugin);
                Assert.False(standalone.IsPluginMode);
            }

            Assert.True(new PluginHelper(new[] { "-exec", "install" }).IsSilentStart);
            Assert.False(photoshop.IsSilentStart);
        }
    }
}
