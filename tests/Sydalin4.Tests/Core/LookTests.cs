using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.Models.Presets;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;
using Sydalin4.Tests.Web;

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
    }
}
