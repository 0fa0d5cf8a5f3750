/*
 * Builds the effect catalogue from a parsed plist root dictionary. GetCategoriesInfo first
 * collects every adjustment layer from the "AdjustmentLayers" dictionary, then walks the
 * "Categories" array and attaches layers to each category by matching identifiers. Each layer is
 * built by GetAdjustmentLayer, which parses its Normal, Raw and Img parameters through
 * FilterParserModel, registers any expanded data in the static FilterExpandedCollection, and
 * recurses into sublayers. Parsing errors are logged and shown in a message box rather than
 * thrown, so callers receive whatever was parsed before the failure.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.DataModels;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Localizer.Helpers;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
    public class EffectsInfoParser : IEffectsInfoParser
    {
        /// <summary>
        /// Handed to every FilterParserModel this parser creates.
        /// </summary>
        private readonly IEffectParameterFactory _effectParameterFactory;

        public EffectsInfoParser(IEffectParameterFactory effectParameterFactory)
        {
            _effectParameterFactory = effectParameterFactory;
        }

        /// <summary>
        /// Returns the layers referenced by non-hidden categories. The out list also holds hidden
        /// categories, so a layer listed only in hidden categories appears in a category but not in
        /// the returned set. Each layer is a single instance from allAdjustmentLayers, so the
        /// HashSet keeps a layer that several visible categories share only once.
        /// </summary>
        public IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categories)
        {
            categories = new List<CategoryInfo>();
            HashSet<AdjustmentLayerInfo> allAdjustments = new HashSet<AdjustmentLayerInfo>();
            // Runs before the try because GetAdjustmentLayers catches its own errors.
            List<AdjustmentLayerInfo> allAdjustmentLayers = GetAdjustmentLayers(rootNode);

            // An exception ends the loop, but the categories added so far stay in the out list and
            // are returned.
            try
            {
                foreach (DictionaryNode categoryNode in rootNode.GetArrayNode("Categories"))
                {
                    string name = categoryNode.GetValueStringNode("Name");
                    // Compares the untranslated plist name, which is why translation happens only
                    // after this check.
                    if (name == "Develop" ||
                        name == "Sydalin 2019")
                    {
                        continue;
                    }

                    name = name.Translate();

                    bool hiddenForAddFiltersPanel = categoryNode.GetValueBooleanNode("HiddenForAddFiltersPanel");

                    List<AdjustmentLayerInfo> adjustmentLayersInfo = new List<AdjustmentLayerInfo>();
                    CategoryInfo category = new CategoryInfo(name, hiddenForAddFiltersPanel, adjustmentLayersInfo);

                    foreach (StringNode identifierNode in categoryNode.GetArrayNode("AdjustmentLayers"))
                    {
                        // Linear search by identifier. An identifier with no parsed layer, for
                        // example one whose filter type was not defined, is skipped without any
                        // message.
                        foreach (AdjustmentLayerInfo alInfo in allAdjustmentLayers)
                        {
                            if (alInfo.Identifier == identifierNode.Value)
                            {
                                category.AdjustmentLayersInfo.Add(alInfo);
                                // Hidden categories still list the layer but add nothing to the
                                // returned set.
                                if (hiddenForAddFiltersPanel)
                                {
                                    break;
                                }

                                allAdjustments.Add(alInfo);
                                break;
                            }
                        }
                    }

                    categories.Add(category);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
                MessageBox.Show($"Error parsing EffectsInfo.plist. Error: {e.Message}");
            }

            return allAdjustments;
        }

        /// <summary>
        /// Dictionary keys are ignored, because each layer's own "Identifier" value is used
        /// instead. Null results are dropped. An exception stops the iteration and returns the
        /// layers built so far.
        /// </summary>
        private List<AdjustmentLayerInfo> GetAdjustmentLayers(DictionaryNode rootNode)
        {
            List<AdjustmentLayerInfo> allAdjustmentLayers = new List<AdjustmentLayerInfo>();

            try
            {
                foreach (KeyValuePair<string, PNode> layerNodeObj in rootNode.GetDictionaryNode("AdjustmentLayers"))
                {
                    DictionaryNode layerNode = layerNodeObj.Value as DictionaryNode;

                    AdjustmentLayerInfo alInfo = GetAdjustmentLayer(layerNode);

                    if (alInfo != null)
                    {
                        allAdjustmentLayers.Add(alInfo);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
                MessageBox.Show($"Error parsing EffectsInfo.plist. Error: {e.Message}");
            }

            return allAdjustmentLayers;
        }

        /// <summary>
        /// The string reads and translations run outside the try, so failures there reach the
        /// caller's handler instead of this one.
        /// </summary>
        private AdjustmentLayerInfo GetAdjustmentLayer(DictionaryNode layerNode)
        {
            string infoImageName = layerNode.GetValueStringNode("InfoImageName");
            string infoDescription = layerNode.GetValueStringNode("InfoDescription");
            infoDescription = infoDescription.Translate();
            string identifier = layerNode.GetValueStringNode("Identifier");
            string name = layerNode.GetValueStringNode("Name");
            string nameTranslated = name.Translate();
            string nameRAW = layerNode.GetValueStringNode("NameRAW");
            string nameRAWTranslated = nameRAW.Translate();
            // Never changes, so every layer is built with a count of 0.
            int parametersCount = 0;
            FilterType filterType = identifier.ToFilterType();

            // Unknown identifiers yield null without a message, and GetAdjustmentLayers filters
            // that null out.
            if (filterType == FilterType.NotDefined)
            {
                return null;
            }

            try
            {
                // Expanded data is registered before sublayers are parsed, so if GetSubLayers
                // throws, this filter's data is already registered even though null is returned.
                FilterParserModel filterParser = ParseEffectsParameters(layerNode, filterType);

                List<AdjustmentLayerInfo> sublayersList = GetSubLayers(layerNode);

                return new AdjustmentLayerInfo(infoImageName, infoDescription, identifier, nameTranslated, nameRAWTranslated, name, nameRAW, filterType, null, null,
                    filterParser.EffectDTOList, filterParser.EffectImgDTOList, filterParser.EffectRawDTOList, null, null, sublayersList, parametersCount);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                MessageBox.Show($"Error parsing {identifier}. Error: {e.Message}");
            }

            return null;
        }

        /// <summary>
        /// Returns null when there is no "Sublayers" array. Unlike GetAdjustmentLayers, null
        /// results from GetAdjustmentLayer are kept in the list.
        /// </summary>
        private List<AdjustmentLayerInfo> GetSubLayers(DictionaryNode layerNode)
        {
            ArrayNode subLayers = layerNode.GetArrayNode("Sublayers");
            List<AdjustmentLayerInfo> subLayersList = null;
            if (subLayers != null)
            {
                subLayersList = new List<AdjustmentLayerInfo>();
                foreach (PNode node in subLayers)
                {
                    // Recursion, so sublayers can nest to any depth.
                    subLayersList.Add(GetAdjustmentLayer(node as DictionaryNode));
                }
            }

            return subLayersList;
        }

        private FilterParserModel ParseEffectsParameters(DictionaryNode filterNode, FilterType filterType)
        {
            FilterParserModel filterParser = new FilterParserModel(filterNode, filterType, _effectParameterFactory);

            LoadingEffectIntoFilterExpandedCollection(filterParser, filterType);
            return filterParser;
        }

        /// <summary>
        /// Adds up to three entries per filter type, one for each info type, and skips passes that
        /// produced no expanded data.
        /// </summary>
        private static void LoadingEffectIntoFilterExpandedCollection(FilterParserModel filterParser, FilterType filterType)
        {
            if (filterParser.ExpandedFilterData != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, filterParser.ExpandedFilterData, EffectInfoTypeEnum.Normal);
            }

            if (filterParser.ExpandedFilterDataRaw != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, filterParser.ExpandedFilterDataRaw, EffectInfoTypeEnum.Raw);
            }

            if (filterParser.ExpandedFilterDataImg != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, filterParser.ExpandedFilterDataImg, EffectInfoTypeEnum.Img);
            }
        }
    }
}
