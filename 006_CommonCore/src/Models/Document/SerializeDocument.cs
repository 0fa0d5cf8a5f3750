/*
 * Saves an image document as an XML property list at the cache manager's main document path. The
 * root dictionary holds the bundle and version strings from DocumentInfo, two flags fixed at
 * false, and a history dictionary. That dictionary lists the cached textures, the current history
 * level and one entry per saved step, covering either the full history or just the current step.
 * While building those entries, the code registers the resource file names of each saved step with
 * the cache manager's temporary collection, and the document-specific serializer then adds its own
 * keys and files. Any failure during a save is logged and reported as a false result.
 */
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.Enums;
using Common.Core.Interfaces;
using PListNet;
using PListNet.Nodes;
using System;
using System.IO;
using System.Linq;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Models.Document
{
    internal class SerializeDocument
    {
        #region Constant

        /// <summary>
        /// Action name of the closing history entry, which carries the UUID of the last step saved.
        /// </summary>
        private const string _forceSaveActionName = "--FORCE SAVE--";
        #endregion

        #region Fields
        private IImageDocument _document;
        #endregion

        #region Constructor
        internal SerializeDocument(IImageDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            _document = document;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Cache cleanup runs first, then Serialize, which registers file names with the cache
        /// manager; the file is written only after the whole plist is built.
        /// </summary>
        public bool SaveDocument(bool isHistorySave = true, bool saveOriginalImage = true)
        {
            try
            {
                _document.CacheManager.CleanCacheBeforeSave();
                var plistResult = Serialize(isHistorySave, saveOriginalImage);
                var fullPath = _document.CacheManager.MainFileDocumentPath;
                // The old file is deleted first because FileMode.OpenOrCreate below does not
                // truncate; without the delete, a shorter plist would leave trailing bytes from
                // the previous save.
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }
                var directoryPath = Path.GetDirectoryName(fullPath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                using (FileStream outputStream = File.Open(_document.CacheManager.MainFileDocumentPath, FileMode.OpenOrCreate))
                {
                    PList.Save(plistResult, outputStream, PListFormat.Xml);
                }
            }
            catch (Exception ex)
            {
                // Any exception from cleanup, serialization or file access ends here, so after a
                // false return the old file may already have been deleted.
                Log.Warning(ex);
                return false;
            }
            return true;
        }

        private DictionaryNode Serialize(bool isHistorySave, bool saveOriginalImage = true)
        {
            var documentInfo = _document.DocumentInfo;
            // The two boolean flags at the end are always written as false, whatever the
            // arguments.
            var dict = new DictionaryNode
            {
                {
                    "CFBundleIdentifier",
                    new StringNode(documentInfo.CFBundleIdentifier)
                },
                {
                    "CFBundleInfoDictionaryVersion",
                    new StringNode(documentInfo.CFBundleInfoDictionaryVersion)
                },
                {
                    "CFBundleName",
                    new StringNode(documentInfo.CFBundleName)
                },
                {
                    "CFBundlePackageType",
                    new StringNode(documentInfo.CFBundlePackageType)
                },
                {
                    "CFBundleShortVersionString",
                    new StringNode(documentInfo.CFBundleShortVersionString)
                },
                {
                    "CFBundleVersion",
                    new StringNode(documentInfo.CFBundleVersion)
                },
                {
                    "DocumentVersion",
                    new StringNode(documentInfo.DocumentVersion)
                },
                {
                    "MPHistoryDict",
                    GetHistoryDict(isHistorySave, saveOriginalImage)
                },
                {
                    "MPMainBundleIdentifier",
                    new StringNode(documentInfo.MPMainBundleIdentifier)
                },
                {
                    "MPSaveHistoryToDocument",
                    new BooleanNode(false)
                },
                {
                    "MPdeleteOrigResources",
                    new BooleanNode(false)
                }
            };

            // Document-specific data is added after the common keys, and the file names it reports
            // also join the temporary collection.
            SerializeSpecifice(dict, saveOriginalImage);

            return dict;
        }

        private void SerializeSpecifice(DictionaryNode node, bool saveOriginalImage = true)
        {
            var serializeSpecific = _document.SerializeSpecific;
            serializeSpecific.AdditionData(node, saveOriginalImage);
            _document.CacheManager.AddToTemporaryCollection(serializeSpecific.CachedFilesNames);
        }

        private DictionaryNode GetHistoryDict(bool isHistorySave, bool saveOriginalImage)
        {
            var arrayNode = isHistorySave ? SerializeHistorySteps(saveOriginalImage) : SerializeOnlyCurrent(saveOriginalImage);
            // When only the current step is saved, the array holds a single entry, so the current
            // level is 0 to point at that entry.
            var indexOfCurrentHistoryStep = isHistorySave ? _document.HistoryService.GetIndexOfCurrentHistoryStep() : 0;

            return new DictionaryNode()
            {
                {
                    "cachedTexturesDict",
                    SerializeCachedResourcesCollection()
                },
                {
                    "currentLevelOfHistory",
                    new IntegerNode(indexOfCurrentHistoryStep)
                },
                {
                    "historyDicts",
                    arrayNode
                }
            };
        }

        private DictionaryNode SerializeCachedResourcesCollection()
        {
            var dict = new DictionaryNode();
            foreach (var resource in _document.CacheManager.CachedCollectionList)
            {
                dict.Add(resource.Key, new StringNode(resource.ResourceName));
            }
            return dict;
        }

        private ArrayNode SerializeOnlyCurrent(bool saveOriginalImage)
        {
            var historyList = _document.HistoryService
                .GetHistoryList()
                .Reverse()
                .OfType<HistoryStepInfo>()
                .ToList();

            var currentStepIndex = _document.HistoryService.GetIndexOfCurrentHistoryStep();
            // The index from GetIndexOfCurrentHistoryStep is applied to the reversed list; an
            // out-of-range index throws, and SaveDocument then returns false.
            var currentHistoryStep = historyList[currentStepIndex];

            var researvedActionNode = new DictionaryNode()
            {
                {
                    "actionName",
                    new StringNode(_forceSaveActionName)
                },
                {
                    "uuid",
                    new StringNode(currentHistoryStep.Guid)
                }
            };

            // Holds a single entry: the force-save marker with the current step's UUID.
            var arrayNode = new ArrayNode { researvedActionNode };

            if (saveOriginalImage)
            {
                _document.CacheManager.AddToTemporaryCollection(currentHistoryStep.Resources.OriginalFileName);
            }

            // When saveOriginalImage is false, the original file is filtered out of the cached
            // names. When it is true, the original is registered above and may appear again among
            // the cached names.
            _document.CacheManager.AddToTemporaryCollection(
                (saveOriginalImage
                ? currentHistoryStep.Resources.CachedFilesNames
                : currentHistoryStep.Resources.CachedFilesNames.Where(fileName => fileName != currentHistoryStep.Resources.OriginalFileName)
                ).ToList());

            return arrayNode;
        }

        private ArrayNode SerializeHistorySteps(bool saveOriginalImage)
        {
            var historyList = _document.HistoryService
                .GetHistoryList()
                .Reverse()
                .OfType<HistoryStepInfo>()
                .ToList();

            var arrayNode = new ArrayNode();
            // Each entry pairs step i's UUID with the name and info of step i+1. For steps A, B
            // and C this writes (B, uuid A) and (C, uuid B), and the force-save entry then carries
            // uuid C, giving three entries for three steps.
            for (int i = 0; i < historyList.Count - 1; i++)
            {
                var dictionaryNode = new DictionaryNode();
                dictionaryNode.Add("actionName", new StringNode(historyList[i + 1].StepName));
                if (!string.IsNullOrEmpty(historyList[i + 1].StepInfo))
                {
                    dictionaryNode.Add("additionalInfo", new StringNode(historyList[i + 1].StepInfo));
                }
                dictionaryNode.Add("uuid", new StringNode(historyList[i].Guid));
                arrayNode.Add(dictionaryNode);
            }

            // An empty history makes Count - 1 equal -1, so the index throws; SaveDocument logs
            // the exception and returns false.
            var researvedActionNode = new DictionaryNode()
            {
                {
                    "actionName",
                    new StringNode(_forceSaveActionName)
                },
                {
                    "uuid",
                    new StringNode(historyList[historyList.Count - 1].Guid)
                }
            };

            arrayNode.Add(researvedActionNode);

            // Registers the resources of every step, not only the current one, using the same
            // original-file rule as SerializeOnlyCurrent.
            historyList.ForEach(step =>
            {
                if (saveOriginalImage)
                {
                    _document.CacheManager.AddToTemporaryCollection(step.Resources.OriginalFileName);
                }
                _document.CacheManager.AddToTemporaryCollection(
                (saveOriginalImage
                ? step.Resources.CachedFilesNames
                : step.Resources.CachedFilesNames.Where(fileName => fileName != step.Resources.OriginalFileName)
                ).ToList());
            }
            );

            return arrayNode;
        }
        #endregion
    }
}
