using System;
using System.Collections.Generic;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Storages
{
    /// <summary>
    /// Keeps the catalog image selected last and the images the catalog commands act on: the
    /// gallery's selection, or the image selected last alone.
    /// </summary>
    public class DAMStorage
    {
        public DAMStorage()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, true);
        }

        public IDAMImageModel SelectedModel { get; private set; }

        public IReadOnlyList<IDAMImageModel> SelectedModels { get; set; } = Array.Empty<IDAMImageModel>();

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            SelectedModel = parameters?.SelectedModel;
            SelectedModels = SelectedModel == null ? Array.Empty<IDAMImageModel>() : new[] { SelectedModel };
        }
    }
}
