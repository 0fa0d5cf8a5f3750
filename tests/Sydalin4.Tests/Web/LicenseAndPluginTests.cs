using Common.Web.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Logics;
using Common.Plugin;
using Common.Plugin.Enums;
using Common.Web.Licensing;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class LicenseAndPluginTests
    {
        [Fact]
        public async Task Without_a_signed_in_user_the_licence_check_refuses_and_permissions_stay_locked()
        {
            using var scope = new ContainerScope();
            var container = scope.Container;
            Assert.False(ApplicationHelper.IsEnabled(PermissionEnum.LoadRAWImages));

            // The program registers LicenseChecker as the ILicenseChecker singleton; with no user the
            // server helper is never reached.
            var checker = new LicenseChecker(null, new Sydalin4OnlineUrls(), new UserData());
            container.RegisterInstance<ILicenseChecker>(checker);

            Assert.Null(await checker.GetUserAuthResultAsync());
            Assert.Null(await checker.GetCloudApiTokenAsync());
            Assert.False(checker.IsUserExist);
            Assert.False(checker.HasValidUserToken);
            Assert.False(checker.IsMembership);
            Assert.True(checker.IsTrial);
            Assert.False(ApplicationHelper.IsEnabled(PermissionEnum.LoadRAWImages));
        }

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
