/*
 * Keeps the in-memory list of workspaces, each a named, ordered list of filter names saved as XML
 * property lists, and maps each workspace identifier to its file path. LoadWorkspaces must run
 * before lookups: it reads the standard workspaces, sorted by Order, and then the user ones, and
 * the first workspace added under an identifier is kept. Save writes a new user file and registers
 * it; Delete drops a workspace from the list and removes its mapped file. GetWorkspaceFiltersGroup
 * turns a workspace's filter names into filter DTOs through the shared filters info, recursing
 * into child filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.Collections.Interfaces;
using Unity;

namespace Common.Core.Storages
{
    public class WorkspacesList : IWorkspacesList
    {
        /// <summary>
        /// Fallback workspace identifier, used by GetDefaultWorkspaceId and by the string overload
        /// of GetWorkspaceFiltersGroup when the requested workspace is not listed.
        /// </summary>
        public const string WsClearId = "empty";
        private readonly IPathsProvider _pathsProvider;
        /// <summary>
        /// Maps workspace identifier to file path. Folder loading and Save fill it, and Delete
        /// reads it; workspaces loaded from bytes get no entry, so deleting them removes no file.
        /// </summary>
        private readonly Dictionary<string, string> _wsIdPathsDictionary;

        private readonly string _userWorkspacesDirectory;
        private readonly IFiltersGroupFactory _filtersGroupFactory;
        private readonly IEffectParameterFactory _effectParameterFactory;
        /// <summary>
        /// The field is static, so each construction replaces it for every instance; AddFilter
        /// reads it.
        /// </summary>
        private static IFiltersInfo _filtersInfo;
        public string WorkspaceFileExt => ".lmws";
        public string WorkspaceImageFileSuffix => "@2x";
        public string WorkspaceImageFileExt => ".png";
        public string StandardWorkspacesDirectory => _pathsProvider.GetStandardWorkspacesFolderPath();
        public string StandardWorkspacesImagesDirectory => Path.Combine(StandardWorkspacesDirectory, @"Images\");

        public string DefaultWorkspaceID { get; private set; }

        public List<WorkspaceInfo> Workspaces { get; private set; }
        [InjectionConstructor]
        public WorkspacesList(IPathsProvider pathsProvider, string wsDefaultId, IFiltersInfo filtersInfo,
            IFiltersGroupFactory filtersGroupFactory,
            IEffectParameterFactory effectParameterFactory)
        {
            _pathsProvider = pathsProvider;
            _filtersGroupFactory = filtersGroupFactory;
            _effectParameterFactory = effectParameterFactory;
            DefaultWorkspaceID = wsDefaultId;
            Workspaces = new List<WorkspaceInfo>();
            _wsIdPathsDictionary = new Dictionary<string, string>();
            _userWorkspacesDirectory = pathsProvider.GetWorkspacesFolderPath();
            _filtersInfo = filtersInfo;
            if (!Directory.Exists(_userWorkspacesDirectory))
            {
                Directory.CreateDirectory(_userWorkspacesDirectory);
            }
        }

        /// <summary>
        /// Standard workspaces are added first, so AddWorkspace skips a user file with the same
        /// identifier. That user file's path still replaces the standard one in the path map.
        /// </summary>
        public void LoadWorkspaces()
        {
            LoadFromFolder(StandardWorkspacesDirectory, true, true);
            LoadUserWorkspaces();
            CheckDefaultWorkspaceId();
        }

        /// <summary>
        /// Parses a property list held in memory. Any exception while parsing or building the
        /// workspace is logged as a warning and swallowed.
        /// </summary>
        public void Load(byte[] bytes, bool isStandard = false)
        {
            MemoryStream stream = null;
            try
            {
                
                stream = new MemoryStream(bytes);
                var node = PListNet.PList.Load(stream) as PListNet.Nodes.DictionaryNode;
                AddWorkspace(new WorkspaceInfo(node, isStandard));
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
            finally
            {
                stream?.Dispose();
            }
        }

        public void LoadUserWorkspaces()
        {
            LoadFromFolder(_userWorkspacesDirectory, false);
        }

        /// <summary>
        /// Returns null instead of throwing, so the folder loader skips unreadable files.
        /// </summary>
        private WorkspaceInfo Read(Stream stream, bool isStandard = false)
        {
            try
            {
                return new WorkspaceInfo(PListNet.PList.Load(stream) as PListNet.Nodes.DictionaryNode, isStandard);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                return null;
            }
        }

        public string Save(string workspaceName, IFiltersGroupDTO filtersGroup)
        {
            string workspaceDirectory = _userWorkspacesDirectory;
            // Invalid path characters in the name are replaced with "_" before the extension is
            // added.
            string invalidFileDirectory = ImageFileTypes.RemoveInvalidFilePathCharacters(workspaceName, "_");
            string fileName = ImageFileTypes.GetNoOverwriteFileName(Path.Combine(workspaceDirectory, invalidFileDirectory + WorkspaceFileExt));
            // Hidden filters are left out. The others are stored as their FilterType description,
            // the strings that CompareFilters later converts back with ToFilterType.
            var filtersNames =
                filtersGroup.Filters.Where(f => f.IsHidden != true)
                    .Select(filter => filter.FilterType.GetDescription()).ToList();
            var workspaceInfo = new WorkspaceInfo(workspaceName, filtersNames);
            // Re-creates the folder in case it was removed after construction; the call does
            // nothing when the folder exists.
            Directory.CreateDirectory(_userWorkspacesDirectory);
            using (var stream = File.Create(fileName))
            {
                PListNet.PList.Save(workspaceInfo.GetDictionaryNode(), stream, PListNet.PListFormat.Xml);
                // If a workspace with this identifier is already listed, the list keeps the old
                // entry, but the path map now points at the new file.
                AddWorkspace(workspaceInfo);
                AddOrUpdateWsPath(workspaceInfo.Identifier, fileName);
            }
            return workspaceInfo.Identifier;
        }

        /// <summary>
        /// Returns false only when no workspace has this id. A failed file delete is logged and
        /// still counts as success, and whatever file is mapped to the id is deleted.
        /// </summary>
        public bool Delete(string workspaceId)
        {
            
            var ws = GetWorkspace(workspaceId);
            if (ws == null)
            {
                return false;
            }
            Workspaces.Remove(ws);
            if (_wsIdPathsDictionary.ContainsKey(workspaceId))
            {
                var path = _wsIdPathsDictionary[workspaceId];
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception e)
                    {
                        Log.Warning(e);
                    }
                }
                _wsIdPathsDictionary.Remove(workspaceId);
            }

            return true;
        }

        public WorkspaceInfo GetWorkspace(string workspaceId)
        {
            return Workspaces.FirstOrDefault(ws => ws.Identifier == workspaceId);
        }

        /// <summary>
        /// The match is positional: same count and the same FilterType at each index. For example,
        /// names [Exposure, Contrast] do not match filters [Contrast, Exposure].
        /// </summary>
        private bool CompareFilters(List<string> workspaceFilters, IList<IFilterDTO> filtersForFind)
        {
            if (workspaceFilters == null || filtersForFind == null || workspaceFilters.Count != filtersForFind.Count)
            {
                return false;
            }

            for (int i = 0; i < filtersForFind.Count; i++)
            {
                if (filtersForFind[i].FilterType != workspaceFilters[i].ToFilterType())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first match in list order, so after loading, a standard workspace wins over
        /// a user one with the same filters; returns null when none match.
        /// </summary>
        public WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters)
        {
            foreach (var workspace in Workspaces)
            {
                if (CompareFilters(workspace.IdentifierLayers, filters))
                {
                    return workspace;
                }
            }

            return null;
        }

        private void CheckDefaultWorkspaceId()
        {
            // Only fills an empty setting, so a stored choice is kept.
            if (string.IsNullOrEmpty(CommonSettings.Instance.DefaultWorkspaceId))
            {
                CommonSettings.Instance.DefaultWorkspaceId = DefaultWorkspaceID ?? string.Empty;
            }
        }

        /// <summary>
        /// Falls back from the stored id to the WsClearId workspace and then to the first listed
        /// one. The chosen id is written back to settings; with no workspaces it stores and returns
        /// null.
        /// </summary>
        public string GetDefaultWorkspaceId()
        {
            var currDefaultWsId = CommonSettings.Instance.DefaultWorkspaceId;
            var ws = GetWorkspace(currDefaultWsId) ?? GetWorkspace(WsClearId) ?? Workspaces.FirstOrDefault();
            SetDefaultWorkspaceId(ws?.Identifier);
            return ws?.Identifier;
        }

        public void SetDefaultWorkspaceId(string workspaceId)
        {
            CommonSettings.Instance.DefaultWorkspaceId = workspaceId;
        }

        /// <summary>
        /// Expects a non-null workspace, since its IdentifierLayers are read directly. Filter names
        /// the filters info does not know produce null entries, and these stay in the list.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace,
            LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            
            var filters = new List<IFilterDTO>();
            workspace.IdentifierLayers.ForEach(x=>filters.Add(AddFilter(x, layerTypeEnum, isRaw)));
            // Face retouch filters are dropped when that permission is off; the null check skips
            // entries for unknown names.
            if (!ApplicationHelper.IsEnabled(PermissionEnum.SfxFaceRetouch))
            {
                filters.RemoveAll(f=>f != null && f.FilterType == FilterType.FaceRetouch);
            }
            var result = _filtersGroupFactory.CreateFiltersGroupDTO();
            result.SetFilters(filters);
            return result;
        }

        public IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, 
            LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            // An unknown id falls back to the WsClearId workspace; if that is also missing, the
            // overload below receives null.
            var workspace = GetWorkspace(workspaceId) ?? GetWorkspace(WsClearId);
            return GetWorkspaceFiltersGroup(workspace, layerTypeEnum, isRaw);
        }

        /// <summary>
        /// Files are parsed into a buffer first, so nothing is added when the folder holds no
        /// readable workspace. With sort set, entries are ordered by their Order value before they
        /// are added.
        /// </summary>
        private void LoadFromFolder(string directory, bool isStandard, bool sort = false)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }
            var dict = new Dictionary<WorkspaceInfo, string>();
            foreach (var file in Directory.GetFiles(directory, "*" + WorkspaceFileExt))
            {
                var result = Load(file, isStandard);
                if (result != null)
                {
                    dict.Add(result.Item1, result.Item2);
                }
            }
            if (!dict.Any())
            {
                return;
            }
            if (sort)
            {
                dict = dict.OrderBy(x => x.Key.Order).Select(p => p).ToDictionary(p => p.Key, p => p.Value);
            }

            foreach (var ws in dict)
            {
                AddWorkspace(ws.Key);
                // The path is recorded even when AddWorkspace skipped a duplicate identifier, so
                // the id then maps to this later file.
                AddOrUpdateWsPath(ws.Key.Identifier, ws.Value);
            }
        }

        /// <summary>
        /// Pairs the parsed workspace with the path it came from, or returns null for a missing or
        /// unreadable file. The stream is closed before the method returns.
        /// </summary>
        private Tuple<WorkspaceInfo, string> Load(string file, bool isStandard = false)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            using (var stream = File.OpenRead(file))
            {
                var result = Read(stream, isStandard);
                if (result != null)
                {
                    var res = new Tuple<WorkspaceInfo, string>(result, file);
                    return res;
                }

                return null;
            }
        }
        
        /// <summary>
        /// For an identifier that is already mapped, the last path written wins.
        /// </summary>
        private void AddOrUpdateWsPath(string workspaceId, string file)
        {
            if (_wsIdPathsDictionary.ContainsKey(workspaceId))
            {
                _wsIdPathsDictionary[workspaceId] = file;
                return;
            }
            _wsIdPathsDictionary.Add(workspaceId, file);
        }

        /// <summary>
        /// Ignores null and any identifier already listed, so the first workspace added under an id
        /// is the one kept.
        /// </summary>
        private void AddWorkspace(WorkspaceInfo workspaceInfo)
        {
            if (workspaceInfo != null && !Workspaces.Any(x => x.Identifier == workspaceInfo.Identifier))
            {
                Workspaces.Add(workspaceInfo);
            }
        }

        /// <summary>
        /// Logs each filter beside the workspace layer name at the same index, tracked by j, plus
        /// each effect's parameter and effect names. Every effect must be an IEffectMIPL or the
        /// cast throws, and the workspace needs at least as many layer names as the group has
        /// filters.
        /// </summary>
        private static void OutputLogInfo(IFiltersGroupDTO filtersGroup, WorkspaceInfo workspace)
        {
            int j = 0;
            filtersGroup.Filters.ToList().ForEach(x =>
            {
                Log.Warning(x.Name + " , FilterType = " + x.FilterType.ToString()+" ,MIPL:"+ workspace.IdentifierLayers[j]);
                x.Effects.ForEach(y =>
                {
                    var effect = (IEffectMIPL)y;
                    Log.Warning("               " + effect.ParamName + " ,Name= " + effect.ParamName +
                                " ,EffectName = " + effect.EffectName);
                });
                j++;
            });
        }

        /// <summary>
        /// Returns null when the filters info has no layer for this name.
        /// </summary>
        private IFilterDTO AddFilter(string filterName, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var filterInfo = _filtersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (filterInfo == null)
            {
                return null;
            }

            return AddFilter(filterInfo, layerTypeEnum, isRaw);
        }

        /// <summary>
        /// With isRaw, the raw name and raw original name are used when set, and the regular ones
        /// otherwise. Effects and child filters are built with the same layer type and raw flag,
        /// recursing through the child list.
        /// </summary>
        private IFilterDTO AddFilter(AdjustmentLayerInfo filterInfo, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var name = filterInfo.Name;
            if (isRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }
            var nameOriginal = filterInfo.NameOriginal;
            if (isRaw && !string.IsNullOrEmpty(filterInfo.NameRawOriginal))
            {
                nameOriginal = filterInfo.NameRawOriginal;
            }
            var filter = new FilterDTO(filterInfo.Identifier.ToFilterType(), name, nameOriginal, 0,
                filterInfo.EffectsGroups, 0, 0);
            var effectsDTO = filterInfo.GetEffects(layerTypeEnum, isRaw);
            filter.Effects = GetEffects(effectsDTO, layerTypeEnum, isRaw);
            filter.SubFilters = GetSubFilters(filterInfo.Child, layerTypeEnum, isRaw);
            return filter;
        }

        private List<IEffectDTO> GetEffects(List<IEffectDTO> effectsDTO, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var effects = new List<IEffectDTO>();
            // GroupBy keeps groups in order of first appearance and items in input order, so
            // effects [A.x, B.y, A.z] come out as [A.x, A.z, B.y].
            var group = effectsDTO.GroupBy(p => p.EffectName, (x => x));
            foreach (var effectGroup in group)
            {
                string effectName = effectGroup.Key;
                var effectParameters = _effectParameterFactory.GetEffectParameters(effectName); 
                foreach (var effectDTO in effectGroup)
                {
                    // Each effect goes through Clone. For raw files on a Grade layer, Temperature
                    // and Tint are wrapped in NormalizedEffectDTO, and every other effect stays an
                    // EffectDTO.
                    var dto = isRaw && layerTypeEnum == LayerTypeEnum.Grade &&
                              (effectDTO.ParamName == "Temperature" || effectDTO.ParamName == "Tint")
                        ? new NormalizedEffectDTO((EffectDTO)effectDTO.Clone())
                        : (EffectDTO)effectDTO.Clone();
                    effects.Add(dto);
                }
            }

            return effects;
        }

        private IExtendedReadOnlyCollection<IFilterDTO> GetSubFilters(List<AdjustmentLayerInfo> subFilters, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            // A null child list gives null, not an empty collection.
            if (subFilters == null)
            {
                return null;
            }
            var result = new List<IFilterDTO>();
            foreach (var filter in subFilters)
            {
                result.Add(AddFilter(filter, layerTypeEnum, isRaw));
            }
            return result.ToExtendedReadOnly();
        }
    }
}
