using System.Diagnostics;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Storages;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The node manager used while profiling: logs how long loading the nodes takes.
    /// </summary>
    public class NodeManagerWithLog : NodeManager
    {
        public NodeManagerWithLog(IDBManager dbManager, DAMStorage storage) : base(dbManager, storage)
        {
        }

        public override async Task InitNodesAsync()
        {
            var stopwatch = Stopwatch.StartNew();
            await base.InitNodesAsync();
            Log.Info($"InitNodesAsync: {stopwatch.ElapsedMilliseconds} ms");
        }
    }
}
