using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.Models.Presets;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using PListNet;
using PListNet.Nodes;
using Sydalin.CreateNewUserPresetDialog.ViewModels;
using Sydalin4.Tests.Web;
using Unity;

namespace Sydalin4.Tests.Core
{
    public class LookTests
    {
        /// <summary>
        /// The effects info of one filter, read as EffectsInfoParser reads a layer (through
        /// FilterParserModel): its category pass shows a message box on error, which loads WPF.
        /// </summary>
        private class StructureInfo : IEffectsInfoParser
        {
            private static DictionaryNode Parameter(string name, double min, double max, double @default) => new DictionaryNode
            {
                { "ParamName", new StringNode(name) }, { "Min", new RealNode(min) }, { "Max", new RealNode(max) }, { "Default", new RealNode(@default) }
            };

            private static void Set(object target, string field, object value) =>
                typeof(AdjustmentLayerInfo).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

            public IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categories)
            {
                var layerNode = new DictionaryNode
                {
                    { "Effects", new ArrayNode { new DictionaryNode
                    {
                        { "Identifier", new StringNode("MIPLStructureEffect") },
                        { "Parameters", new ArrayNode { Parameter("Amount", 0, 100, 0), Parameter("Softness", -100, 100, 10) } }
                    } } }
                };
                var parsed = new FilterParserModel(layerNode, FilterType.Structure, new EffectParameterFactory());
                // Its constructor names a WPF image type, which loads WPF when called from here.
                var layer = (AdjustmentLayerInfo)RuntimeHelpers.GetUninitializedObject(typeof(AdjustmentLayerInfo));
                Set(layer, "<Identifier>k__BackingField", "Structure");
                Set(layer, "<Name>k__BackingField", "Structure");
                Set(layer, "<NameOriginal>k__BackingField", "Structure");
                Set(layer, "<FilterType>k__BackingField", FilterType.Structure);
                Set(layer, "_effects", parsed.EffectDTOList);
                Set(layer, "_effectsRaw", parsed.EffectRawDTOList);
                Set(layer, "_effectsImg", parsed.EffectImgDTOList);
                categories = new List<CategoryInfo>();
                return new[] { layer };
            }
        }

        private class EffectsInfoFile : IFiltersInfoProvider
        {
            public byte[] GetFiltersInfo() => Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict/></plist>");
        }

        [Fact]
        public void A_look_read_back_keeps_its_filters_and_changed_values()
        {
            var filtersInfo = new FiltersInfo(new EffectsInfoFile(), new StructureInfo());
            filtersInfo.Load();

            var factory = new FiltersGroupFactory<FiltersGroupDTO>();
            var look = factory.CreateFiltersGroupDTO(1, "Mine");
            var layer = filtersInfo.GetAdjustmentLayerInfo(FilterType.Structure);
            var filter = new FilterDTO(FilterType.Structure, layer.Name, layer.NameOriginal, 0, layer.EffectsGroups)
            {
                Effects = layer.GetEffects(LayerTypeEnum.Regular, false)
            };
            ((EffectDTO)filter.Effects[0]).Value = 42;
            look.SetFilters(new List<IFilterDTO> { filter });

            var dir = Directory.CreateTempSubdirectory().FullName;
            var stored = new PresetSerializer(new TestAppInfo()).Serialize(look, 3, dir);
            var file = new MemoryStream();
            PList.Save(stored.Preset, file, PListFormat.Xml);
            file.Position = 0;
            var read = new PresetDeserializer(filtersInfo, factory).GetPreset((DictionaryNode)PList.Load(file), Path.Combine(dir, "Mine.plist"), "Mine", 7);

            var readFilter = Assert.Single(read.Filters);
            Assert.Equal(FilterType.Structure, readFilter.FilterType);
            Assert.Equal(new[] { 42d, 10d }, readFilter.Effects.Select(x => x.Value));
            Assert.Equal((byte)3, read.Priority);
        }

        private static T Unbuilt<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

        private static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>
        /// The looks storage over a scratch user folder, its fields as its constructor sets them:
        /// the constructor reads the preset extensions from the app settings, which the program
        /// keeps beside WPF colours.
        /// </summary>
        private static PresetsStorage UserLooks(string folder)
        {
            var filtersInfo = new FiltersInfo(new EffectsInfoFile(), new StructureInfo());
            filtersInfo.Load();
            var storage = Unbuilt<PresetsStorage>();
            SetField(storage, "_storage", Activator.CreateInstance(typeof(PresetsStorage).Assembly.GetType("Common.Core.Storages.StoragePresets"), new object[] { null }));
            SetField(storage, "_numGenerator", new NumberGeneratorService());
            SetField(storage, "_numPresetGenerator", new NumberGeneratorService());
            SetField(storage, "_userPresetsPath", folder);
            SetField(storage, "_externalPresetsPath", Path.Combine(folder, "packs"));
            SetField(storage, "_presetFileExtension", ".lmp");
            SetField(storage, "_supportedPresetFileExtensions", new List<string> { ".lmp" });
            SetField(storage, "_presetSerializer", new PresetSerializer(new TestAppInfo()));
            SetField(storage, "_pathsProvider", FolderPaths.In(folder));
            SetField(storage, "_presetLoader", new PresetLoader());
            SetField(storage, "_presetDeserializer", new PresetDeserializer(filtersInfo, new FiltersGroupFactory<FiltersGroupDTO>()));
            SetField(storage, "_runtimeInfoProvider", new RuntimeInfoProvider());
            return storage;
        }

        /// <summary>A member's licence: user looks are read from disk only for a membership.</summary>
        private class Membership : ILicenseState
        {
            public bool IsMembership => true;
        }

        [Fact]
        public void User_looks_are_listed_in_the_user_group_a_taken_name_is_refused_and_a_rename_and_a_delete_reach_the_list()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var factory = new FiltersGroupFactory<FiltersGroupDTO>();
            // Two looks saved as the storage saves a look without resources (its own save shows a
            // message box on failure, which loads WPF).
            foreach (var name in new[] { "Warm", "Cold" })
            {
                using var file = File.Create(Path.Combine(folder, name + ".lmp"));
                PList.Save(new PresetSerializer(new TestAppInfo()).Serialize(factory.CreateFiltersGroupDTO(1, name), 0, folder).Preset, file, PListFormat.Binary);
            }

            var storage = UserLooks(folder);
            using (var scope = new ContainerScope())
            {
                scope.Container.RegisterInstance<ILicenseState>(new Membership());
                storage.LoadPresetsFromStorage();
            }

            var service = new PresetsService(Unbuilt<PresetsManager>(), storage, Unbuilt<LayersManager>());
            IFiltersGroupDTO[] UserGroup() => service.GetGroupPreset((int)SydalinGroupPresets.User).OrderBy(p => p.Name).ToArray();
            Assert.Equal(new[] { "Cold", "Warm" }, UserGroup().Select(p => p.Name));

            // The new-look dialog refuses a name the user group holds, whatever its case.
            var dialog = new CreateNewUserPresetViewModel { NamePreset = "warm" };
            SetField(dialog, "_presetsService", service);
            dialog.CreateNewPresetCommand.Execute();
            Assert.True(dialog.IsRaiseValidationError);

            // The list renames the file and reads the look back under the new name.
            var (cold, warm) = (UserGroup()[0], UserGroup()[1]);
            var renamed = Path.Combine(folder, "Sunny.lmp");
            File.Move(warm.PresetFilePath, renamed);
            service.UpdatePresetFromFile(renamed, "Sunny", (int)SydalinGroupPresets.User);
            service.DeletePreset(cold);

            Assert.Equal(new[] { "Sunny" }, UserGroup().Select(p => p.Name));
            Assert.Equal(new[] { renamed }, Directory.GetFiles(folder, "*.lmp"));
            Directory.Delete(folder, true);
        }
    }
}
