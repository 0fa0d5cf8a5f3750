/*
 * Times both import overloads by wrapping the base call in a stopwatch and logging the elapsed
 * milliseconds. The time covers the whole pool-thread run, including saving the catalog and
 * publishing the reload event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Infrastructure.Enums.Import;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The folder importer used while profiling: logs how long each import takes.
    /// </summary>
    public class FolderImporterWithLog : FolderImporter
    {
        public FolderImporterWithLog(IDBManager dbManager, INodeManager nodeManager, IExifLoader exifLoader) : base(dbManager, nodeManager, exifLoader)
        {
        }

        /// <summary>
        /// The line is logged only after the base task completes; if the import throws, await
        /// rethrows and nothing is logged.
        /// </summary>
        public override async Task AddNewFolderAsync(string folderPath, FolderNodeModel targetNode, ImportImageActionType actionType,
            OrganizeFoldersType organizeFoldersType, bool includeSubfolders)
        {
            var stopwatch = Stopwatch.StartNew();
            await base.AddNewFolderAsync(folderPath, targetNode, actionType, organizeFoldersType, includeSubfolders);
            Log.Info($"AddNewFolderAsync {folderPath}: {stopwatch.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// This overload logs no folder path, as it can cover several folders.
        /// </summary>
        public override async Task AddNewFolderAsync(IEnumerable<AddFolderParameters> folders, IProgress<double> progress)
        {
            var stopwatch = Stopwatch.StartNew();
            await base.AddNewFolderAsync(folders, progress);
            Log.Info($"AddNewFolderAsync: {stopwatch.ElapsedMilliseconds} ms");
        }
    }
}
