using System.Reflection;
using System.Runtime.CompilerServices;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Models.Filters;
using Common.Core.Models.Presets;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Login.Models;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Licensing;
using PListNet;
using Sydalin4.Tests.Web;
using Unity;

namespace Sydalin4.Tests.Core
{
    public class UserLooksReloadTests
    {
        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>
        /// The looks storage over a scratch folder, its fields as its constructor sets them: the
        /// constructor reads the preset extensions from the app settings, which the program keeps
        /// beside WPF colours. Its groups are as they stand without built-in looks (a group's name
        /// is translated through the localizer's WPF markup, so none is made here).
        /// </summary>
        private static PresetsStorage Storage(string folder)
        {
            var groups = RuntimeHelpers.GetUninitializedObject(typeof(SydalinGroupPresetNamesCollection));
            Set(groups, "_data", new List<GroupPreset>());
            Set(groups, "_fixedData", new List<GroupPreset>());
            var storage = (PresetsStorage)RuntimeHelpers.GetUninitializedObject(typeof(PresetsStorage));
            Set(storage, "_storage", Activator.CreateInstance(typeof(PresetsStorage).Assembly.GetType("Common.Core.Storages.StoragePresets"), new object[] { null }));
            Set(storage, "_storageGroupPreset", groups);
            Set(storage, "_numGenerator", new NumberGeneratorService());
            Set(storage, "_numPresetGenerator", new NumberGeneratorService());
            Set(storage, "_userPresetsPath", folder);
            Set(storage, "_externalPresetsPath", Path.Combine(folder, "packs"));
            Set(storage, "_presetFileExtension", ".lmp");
            Set(storage, "_supportedPresetFileExtensions", new List<string> { ".lmp" });
            Set(storage, "_presetSerializer", new PresetSerializer(new TestAppInfo()));
            Set(storage, "_pathsProvider", FolderPaths.In(folder));
            Set(storage, "_presetLoader", new PresetLoader());
            Set(storage, "_presetDeserializer", new PresetDeserializer(null, new FiltersGroupFactory<FiltersGroupDTO>()));
            Set(storage, "_runtimeInfoProvider", new RuntimeInfoProvider());
            return storage;
        }

        /// <summary>
        /// The looks are read at start, before the licence is checked, and the container joins the
        /// storage to the licence checker as it joins the program's. A sign-in changes the licence
        /// state without confirming a membership: the looks are read again (reading them makes the
        /// packs' folder again when it is missing), and the user's own are not.
        /// </summary>
        [Fact]
        public void A_sign_in_reads_the_looks_again_and_without_a_membership_lists_no_user_looks()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            using (var file = File.Create(Path.Combine(folder, "Mine.lmp")))
            {
                var look = new FiltersGroupFactory<FiltersGroupDTO>().CreateFiltersGroupDTO(1, "Mine");
                PList.Save(new PresetSerializer(new TestAppInfo()).Serialize(look, 0, folder).Preset, file, PListFormat.Binary);
            }

            using var scope = new ContainerScope();
            var container = scope.Container;
            container.RegisterFactory<EvderiaAPIHelper>(_ => null);
            container.RegisterFactory<IOnlineUrls>(_ => null);
            container.RegisterSingleton<UserData>();
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IAccountManager, AccountManager>();
            var storage = container.BuildUp(Storage(folder));
            storage.LoadPresetsFromStorage();
            var packs = Path.Combine(folder, "packs");
            Directory.Delete(packs);

            Assert.True(container.Resolve<IAccountManager>().Login("{\"userToken\":\"signed-in\"}"));

            Assert.False(container.Resolve<ILicenseChecker>().IsMembership);
            Assert.True(Directory.Exists(packs));
            Assert.Empty(storage.GetPresetsGroup((int)SydalinGroupPresets.User));
            Directory.Delete(folder, true);
        }
    }
}
