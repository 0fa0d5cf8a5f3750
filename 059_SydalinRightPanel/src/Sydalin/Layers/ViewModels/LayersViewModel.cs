using System.Collections.Generic;
using Common.Core.Interfaces;
using Sydalin.Core.Containers;
using Sydalin.Layers.Models;

namespace Sydalin.Layers.ViewModels
{
    /// <summary>
    /// Lists the layers of the open document.
    /// </summary>
    public class LayersViewModel : LayersViewModelBase
    {
        private readonly LayersModel _layersModel;

        public LayersViewModel(SydalinContainer container, LayersModel layersModel)
        {
            _layersModel = layersModel;
            _layersModel.LayersChanged += () => RaisePropertyChanged(nameof(Layers));
        }

        public List<ILayer> Layers => _layersModel.GetLayers();
    }
}
