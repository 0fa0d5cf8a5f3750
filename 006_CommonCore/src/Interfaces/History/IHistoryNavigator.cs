using Common.Infrastructure.ImageProcessing.Composer;
using System.Threading.Tasks;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Interface for navigate in app history.
    /// </summary>
    public interface IHistoryNavigator
    {
        /// <summary>
        /// Sets current image composer.
        /// </summary>
        /// <param name="imageComposer">Image composer.</param>
        void SetCurrentComposer(IImageComposer imageComposer);

        /// <summary>
        /// Select layer.
        /// </summary>
        /// <param name="layerId">Layer id.</param>
        void SelectLayer(string layerId);

        /// <summary>
        /// Select edit.
        /// </summary>
        /// <param name="layerId">Layer id.</param>
        /// <param name="editId">Edit id.</param>
        /// <param name="isEditCreated">Owner of edit.</param>
        void SelectEdit(string layerId, string editId, bool isEditCreated = false);

        /// <summary>
        /// Switch to layers view.
        /// </summary>
        void ShowEditsView();

        /// <summary>
        /// Mark edit as updated.
        /// </summary>
        /// <param name="editId">Edit id.</param>
        void EditUpdated(string editId);

        /// <summary>
        /// Collapse expanded instrument.
        /// </summary>
        Task CollapseExpandedInstrumentAsync();
    }
}
