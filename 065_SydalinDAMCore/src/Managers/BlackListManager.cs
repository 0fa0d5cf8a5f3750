using System.IO;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Remembers the image that was selected when the application crashed, so it is not opened
    /// again automatically. The list sits beside the catalog file.
    /// </summary>
    public class BlackListManager
    {
        private readonly IDBManager _dbManager;
        private string _currentImageHash;

        public BlackListManager(IDBManager dbManager)
        {
            _dbManager = dbManager;
            EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageChanged, true);
        }

        public void SaveHash()
        {
            var catalogPath = _dbManager.CatalogFilePath;
            if (string.IsNullOrEmpty(_currentImageHash) || string.IsNullOrEmpty(catalogPath))
            {
                return;
            }

            File.AppendAllLines(catalogPath + ".blacklist", new[] { _currentImageHash });
        }

        private void OnSelectedImageChanged(SelectedImageChangedParameters parameters) =>
            _currentImageHash = parameters?.SelectedModel?.Guid;
    }
}
