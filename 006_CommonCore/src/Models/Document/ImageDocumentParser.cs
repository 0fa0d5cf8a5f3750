using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels.History;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Reads the main plist of an unpacked document (as SerializeDocument writes it): document
    /// info, cached resources and the history steps with the current one.
    /// </summary>
    internal class ImageDocumentParser
    {
        internal const string HistoryDictKey = "MPHistoryDict";
        internal const string CachedTexturesKey = "cachedTexturesDict";
        internal const string CurrentLevelKey = "currentLevelOfHistory";
        internal const string HistoryDictsKey = "historyDicts";

        public IDeserializeDocumentResult DeserializeDocument<T>(ICacheManager cacheManager, IDocumentInfoFactory<T> infoFactory)
            where T : IDocumentInfo
        {
            try
            {
                var rootNode = PListHelper.GetRootNodeFromFileSync(cacheManager.MainFileDocumentPath);
                var historyDict = rootNode?.GetDictionaryNode(HistoryDictKey);
                if (historyDict == null)
                {
                    return new DeserializeDocumentResult(DocumentErrorsEnum.ParsingError, HistoryDictKey);
                }

                var documentInfo = infoFactory.CreateDocumentInfo(rootNode);
                var (steps, currentStep) = ParseHistory(cacheManager, historyDict);
                if (steps.Count == 0)
                {
                    return new DeserializeDocumentResult(DocumentErrorsEnum.DocumentIsEmpty, HistoryDictsKey);
                }

                return new DeserializeDocumentResult(cacheManager.DocumentPath, documentInfo, steps,
                    cacheManager, currentStep);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return new DeserializeDocumentResult(DocumentErrorsEnum.ParsingError, ex.Message);
            }
        }

        /// <summary>
        /// The saved steps, oldest first, and the index of the current one.
        /// </summary>
        internal static (List<HistoryStepInfo> Steps, int CurrentStep) ParseHistory(ICacheManager cacheManager, DictionaryNode historyDict)
        {
            var resources = LoadCachedResources(cacheManager, historyDict);
            var steps = ParseHistorySteps(historyDict, resources);
            var currentStep = (int)historyDict.GetValueLongNode(CurrentLevelKey);
            if (currentStep < 0 || currentStep >= steps.Count)
            {
                currentStep = steps.Count - 1;
            }

            return (steps, currentStep);
        }

        /// <summary>
        /// Registers the saved resources with the cache and returns their full paths.
        /// </summary>
        private static List<string> LoadCachedResources(ICacheManager cacheManager, DictionaryNode historyDict)
        {
            var resources = new List<string>();
            var cachedTextures = historyDict.GetDictionaryNode(CachedTexturesKey);
            if (cachedTextures == null)
            {
                return resources;
            }

            foreach (var resource in cachedTextures)
            {
                var resourceName = (resource.Value as StringNode)?.Value;
                cacheManager.AddLoadingCacheName(resource.Key, resourceName);
                resources.Add(cacheManager.GetFullPathToResource(resourceName));
            }

            return resources;
        }

        /// <summary>
        /// Entry i holds the uuid of step i and the action name of step i+1; the last entry holds
        /// the uuid of the last step under the force-save marker. The first step keeps no name.
        /// </summary>
        private static List<HistoryStepInfo> ParseHistorySteps(DictionaryNode historyDict, List<string> resources)
        {
            var entries = historyDict.GetArrayNode(HistoryDictsKey)?.OfType<DictionaryNode>().ToList()
                ?? new List<DictionaryNode>();

            var steps = new List<HistoryStepInfo>();
            for (int i = 0; i < entries.Count; i++)
            {
                var nameEntry = i > 0 ? entries[i - 1] : null;
                steps.Add(new HistoryStepInfo(entries[i].GetValueStringNode("uuid"),
                    nameEntry?.GetValueStringNode("actionName") ?? string.Empty,
                    nameEntry?.GetValueStringNode("additionalInfo"),
                    null,
                    new ResourcesInfo(null, new List<string>(resources))));
            }

            return steps;
        }
    }
}
