using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Mediators;
using Prism.Events;
using Unity;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;

namespace Sydalin.Layers.Models
{
    /// <summary>
    /// The layers of the document open in the editor. They are read again for each new document
    /// and each history step, since every layer edit, undo and redo makes one. The layer commands
    /// (add, add an image, stamp, merge) act on the open document through its layers service,
    /// which writes each one's history step; with no image open they are refused.
    /// </summary>
    public class LayersModel
    {
        private IImageDocument _document;

        public LayersModel(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(SetDocument, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(() => SetDocument(null), ThreadOption.UIThread, true);
            eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(_ => LayersChanged?.Invoke(), ThreadOption.UIThread, true);

            var layersCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().LayersCommands;
            layersCommands.Add.ActionExecute = () => _document.LayersService.AddAdjustmentLayerAfterCurrent(_document, _document.CancellationToken);
            layersCommands.Add.FunctionCanExecute = CanAddLayer;
            layersCommands.AddImage.ActionExecute = AddImageLayer;
            layersCommands.AddImage.FunctionCanExecute = CanAddLayer;
            layersCommands.AddStamped.ActionExecute = () => _document.LayersService.StampLayers(_document, _document.CancellationToken).DontAwaitLogError();
            layersCommands.AddStamped.FunctionCanExecute = CanAddLayer;
            layersCommands.MergeVisible.ActionExecute = () => _document.LayersService.MergeLayersAsync(_document, true, _document.CancellationToken).DontAwaitLogError();
            layersCommands.MergeVisible.FunctionCanExecute = () => _document != null;
            layersCommands.MergeAll.ActionExecute = () => _document.LayersService.MergeLayersAsync(_document, false, _document.CancellationToken).DontAwaitLogError();
            layersCommands.MergeAll.FunctionCanExecute = () => _document != null;
        }

        public event Action LayersChanged;

        /// <summary>
        /// A copy, bottom layer first; null while no document is open.
        /// </summary>
        public List<ILayer> GetLayers() => _document?.Layers.ToList();

        private void SetDocument(IImageDocument document)
        {
            _document = document;
            LayersChanged?.Invoke();
        }

        /// <summary>
        /// The layers service is asked before each add: a document holds only so many layers.
        /// </summary>
        private bool CanAddLayer() => _document?.LayersService.CanAddNewLayer(_document) == true;

        /// <summary>
        /// The image the open dialog picks becomes a layer above the current one, named after its
        /// file; an image that cannot be read adds nothing.
        /// </summary>
        private void AddImageLayer()
        {
            var document = _document;
            using (var dialog = FileDialogHelper.CreateOpenFileDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                var container = IOContainer.Instance;
                var image = container.Resolve<ITextureLoader>().LoadImage(container.Resolve<IImageReaderWrapper>(), dialog.FileName, true, true, CancellationToken.None);
                if (image != null)
                {
                    document.LayersService.AddImageLayerAfterCurrent(document, image, Path.GetFileNameWithoutExtension(dialog.FileName), dialog.FileName,
                        document.CancellationToken);
                }
            }
        }
    }
}
