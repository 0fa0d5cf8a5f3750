using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Answers questions about the images of the open catalog.
    /// </summary>
    public class ImagesManager : IImagesManager
    {
        protected readonly IDBManager DBManager;

        public ImagesManager(IDBManager dbManager)
        {
            DBManager = dbManager;
        }

        public int GetTotalImagesCount() => DBManager.Catalog?.Images.Count ?? 0;

        public bool HasImages() => GetTotalImagesCount() > 0;
    }
}
