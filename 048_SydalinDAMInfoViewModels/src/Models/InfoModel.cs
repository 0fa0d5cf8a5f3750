/*
 * Listens for selection changes on the Prism event aggregator and re-raises the selected image as
 * a plain event for the info panel.
 */
using System;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Models;
using Prism.Events;

namespace Sydalin.DAM.Info.Models
{
    /// <summary>
    /// Passes the selected catalog image on to the info panel.
    /// </summary>
    public class InfoModel
    {
        public event Action<IDAMImageModel> CurrentImageChanged;

        public InfoModel(IEventAggregator eventAggregator)
        {
            // UIThread delivery lets handlers touch bound properties directly.
            eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread);
        }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            // Null parameters reach handlers as a null image.
            CurrentImageChanged?.Invoke(parameters?.SelectedModel);
        }
    }
}
