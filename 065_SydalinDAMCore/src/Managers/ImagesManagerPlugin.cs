using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The images manager of plug-in mode, over the in-memory catalog of DBManagerFake.
    /// </summary>
    public class ImagesManagerPlugin : ImagesManager
    {
        public ImagesManagerPlugin(IDBManager dbManager) : base(dbManager)
        {
        }
    }
}
