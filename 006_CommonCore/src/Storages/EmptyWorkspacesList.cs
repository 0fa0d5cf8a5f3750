using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Storages
{
    /// <summary>
    /// Null-object workspace list: it holds no workspaces, and lookups return null or empty values.
    /// </summary>
    public class EmptyWorkspacesList : IWorkspacesList
    {
        /// <summary>
        /// Возвращает список рабочих пространств
        /// </summary>
        public List<WorkspaceInfo> Workspaces { get; } = new List<WorkspaceInfo>();

        /// <summary>
        /// Возвращает ID рабочего пространства, которое выбрано по умолчанию
        /// </summary>
        public string DefaultWorkspaceID { get; } = string.Empty;

        public string WorkspaceFileExt { get; } = string.Empty;
        public string WorkspaceImageFileSuffix { get; } = string.Empty;
        public string StandardWorkspacesImagesDirectory { get; } = string.Empty;
        public string WorkspaceImageFileExt { get; } = string.Empty;

        /// <summary>
        /// Удаляет по ID рабочее пространство и возвращает true, в случае удачи, и false, в случае неудачи
        /// </summary>
        /// <param name="workspaceId"></param>
        /// <returns></returns>
        public bool Delete(string workspaceId)
        {
            // There is never anything to delete, so this always reports failure.
            return false;
        }

        /// <summary>
        /// Ищет рабочее пространство с заранее заданынми фильтрами
        /// </summary>
        /// <param name="filters"></param>
        /// <returns></returns>
        public WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters)
        {
            // Callers must handle null; no workspace is ever found.
            return null;
        }

        /// <summary>
        /// Ищет рабочее пространство по умолчанию
        /// </summary>
        /// <returns></returns>
        public string GetDefaultWorkspaceId()
        {
            return string.Empty;
        }

        /// <summary>
        /// Ищет рабочее пространство по ID
        /// </summary>
        /// <param name="workspaceId">ID необходиого рабочего пространства</param>
        /// <returns></returns>
        public WorkspaceInfo GetWorkspace(string workspaceId)
        {
            return null;
        }

        /// <summary>
        /// Получает объект IFiltersGroupDTO по переданному рабочему пространству и типу
        /// </summary>
        /// <param name="id">ID рабочего пространства</param>
        /// <param name="type">Тип необходимого рабочего пространства</param>
        /// <param name="isRaw">Признак RAW-изображения</param>
        /// <returns></returns>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(string id, LayerTypeEnum type, bool isRaw)
        {
            return null;
        }

        /// <summary>
        /// Получает объект IFiltersGroupDTO по переданному рабочему пространству и типу
        /// </summary>
        /// <param name="workspace">Рабочее пространство</param>
        /// <param name="type">Тип необходимого рабочего пространства</param>
        /// <param name="isRaw">Признак RAW-изображения</param>
        /// <returns></returns>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, LayerTypeEnum type, bool isRaw)
        {
            return null;
        }

        /// <summary>
        /// Загружает рабочие пространства из массива байтов
        /// </summary>
        /// <param name="bytes">Данные с рабочими пространствами</param>
        /// <param name="isStandard">Список рабочих пространств загружается стандартным</param>
        public void Load(byte[] bytes, bool isStandard = false)
        {
        }

        /// <summary>
        /// Загружает пользовательские рабочие пространства в случае выключенного прав сохранения рабочих пространств
        /// </summary>
        public void LoadUserWorkspaces()
        {
        }

        /// <summary>
        /// Загружает список стандартных рабочих пространств
        /// </summary>
        public void LoadWorkspaces()
        {
        }

        /// <summary>
        /// Сохраняет рабочее пространство
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="filtersGroup"></param>
        /// <returns></returns>
        public string Save(string workspaceName, IFiltersGroupDTO filtersGroup)
        {
            // An empty ID means nothing was saved.
            return string.Empty;
        }

        /// <summary>
        /// Устанавливает рабочее пространство по умолчанию
        /// </summary>
        /// <param name="workspaceId">ID необходимого рабочего пространства</param>
        public void SetDefaultWorkspaceId(string workspaceId)
        {
        }
    }
}
