using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Storages
{
    /// <summary>
    /// Keeps the catalog image selected last.
    /// </summary>
    public class DAMStorage
    {
        public DAMStorage()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, true);
        }

        public IDAMImageModel SelectedModel { get; private set; }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters) =>
            SelectedModel = parameters?.SelectedModel;
    }
}
