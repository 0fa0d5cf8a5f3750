using Common.Web.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Logics;
using Common.Plugin;
using Common.Plugin.Enums;
using Common.Web.Licensing;
using Prism.Events;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Providers;
using Sydalin4.MainContent.ViewModels;
using Sydalin4.Tests.Catalog;
using System.Reflection;
using System.Runtime.CompilerServices;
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

        [Fact]
        public async Task Photoshop_arguments_open_the_hosts_image_and_name_the_result_beside_it()
        {
            using var session = new CatalogSession();
            await session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "Catalog", "My.sydalin")));
            var shoot = Path.Combine(session.WriteFiles("shoot", "shoot.tif"), "shoot.tif");
            const BindingFlags fields = BindingFlags.NonPublic | BindingFlags.Instance;

            // The manager's constructor also builds the Lightroom plug-in (a Windows registry lookup)
            // and takes the settings (WPF colours): here it holds the Photoshop plug-in alone.
            var photoshop = RuntimeHelpers.GetUninitializedObject(typeof(PluginManager).Assembly.GetType("Common.Plugin.Plugins.PhotoshopPlugin"));
            photoshop.GetType().BaseType.GetField("_targetName", fields).SetValue(photoshop, PluginHelper.Instance.GetPluginIdArgument(PluginEnum.Photoshop));
            photoshop.GetType().BaseType.GetField("_appName", fields).SetValue(photoshop, "Sydalin 4.0");
            var manager = (PluginManager)RuntimeHelpers.GetUninitializedObject(typeof(PluginManager));
            typeof(PluginManager).GetField("_plugins", fields).SetValue(manager, new List<IPlugin> { (IPlugin)photoshop });

            // The start's arguments, as the main content hands them over in plug-in mode.
            manager.Initialize(new[] { "-Photoshop", shoot });

            Assert.True(manager.IsPluginMode);
            Assert.Equal(shoot, manager.OriginalImagePath);
            Assert.Equal(Path.Combine(session.Folder, "shoot", "shoot_Sydalin40-edit.tif"), manager.ResultPath);

            // The main content opens it through the open step (whose editor side is not built here):
            // the host's image joins the catalog's opened images and is selected.
            var mainContent = (MainContentViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainContentViewModel));
            typeof(MainContentViewModel).GetField("_pluginManager", fields).SetValue(mainContent, manager);
            var dbManager = session.Container.Resolve<IDBManager>();
            typeof(MainContentViewModel).GetField("_openImagesModel", fields).SetValue(mainContent,
                new OpenImagesModel(dbManager, (SydalinOpenManager)RuntimeHelpers.GetUninitializedObject(typeof(SydalinOpenManager))));
            var selected = new TaskCompletionSource<string>();
            var selection = EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>()
                .Subscribe(p => selected.TrySetResult(p.SelectedModel.FilePath), ThreadOption.PublisherThread, true);
            try
            {
                mainContent.LoadImageFromSettings();

                Assert.Equal(shoot, await selected.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                var image = Assert.Single(dbManager.Catalog.Images, i => i.FilePath == shoot);
                Assert.Contains(image.Guid, dbManager.Catalog.OpenedImageGuids);
            }
            finally
            {
                EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>().Unsubscribe(selection);
            }
        }
    }
}
