/*
 * Gives the layers panel the layers model's list and the five shared layer commands. The commands
 * wrap the mediator's layer command entries, whose actions and can-execute checks LayersModel
 * fills in. On each LayersChanged this view model announces Layers again, which reads a fresh copy
 * from the model, and makes every command ask its can-execute again.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators;
using Prism.Commands;
using Sydalin.Core.Containers;
using Sydalin.Layers.Models;

namespace Sydalin.Layers.ViewModels
{
    /// <summary>
    /// Lists the layers of the open document and offers the layer commands, asked again whenever
    /// the layers change (a document opened or closed, a history step).
    /// </summary>
    public class LayersViewModel : LayersViewModelBase
    {
        private readonly LayersModel _layersModel;

        public LayersViewModel(SydalinContainer container, LayersModel layersModel)
        {
            _layersModel = layersModel;
            var layersCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().LayersCommands;
            AddCommand = layersCommands.Add.ToDelegateCommand();
            AddImageCommand = layersCommands.AddImage.ToDelegateCommand();
            AddStampedCommand = layersCommands.AddStamped.ToDelegateCommand();
            MergeVisibleCommand = layersCommands.MergeVisible.ToDelegateCommand();
            MergeAllCommand = layersCommands.MergeAll.ToDelegateCommand();
            _layersModel.LayersChanged += OnLayersChanged;
        }

        /// <summary>
        /// Read on each get, so each change notice gives the binding a new list; null while no
        /// document is open.
        /// </summary>
        public List<ILayer> Layers => _layersModel.GetLayers();

        public DelegateCommand AddCommand { get; }

        public DelegateCommand AddImageCommand { get; }

        public DelegateCommand AddStampedCommand { get; }

        public DelegateCommand MergeVisibleCommand { get; }

        public DelegateCommand MergeAllCommand { get; }

        private void OnLayersChanged()
        {
            RaisePropertyChanged(nameof(Layers));
            // The add commands depend on the layer limit and the merges on an open document, so
            // all five are asked again after any change.
            foreach (var command in new[] { AddCommand, AddImageCommand, AddStampedCommand, MergeVisibleCommand, MergeAllCommand })
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
