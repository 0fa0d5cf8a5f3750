using System.IO;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Operations.Layers;
using Common.Files.Export;
using Common.Infrastructure.Common;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;
using Sydalin.DAM.Core.Models;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Managers
{
    /// <summary>
    /// Save, export and print of the image open in the editor: the handlers of the shared file
    /// commands. Save writes the document as a project through the document manager: back to the
    /// project it was opened from, else beside its image under the image's name.
    /// </summary>
    public class DocumentFilesManager
    {
        private readonly IDocumentManager _documentManager;
        private readonly IExportDialog _exportDialog;
        private readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;
        private string _projectPath;

        public DocumentFilesManager(IDocumentManager documentManager, IExportDialog exportDialog, IEventAggregator eventAggregator)
        {
            _documentManager = documentManager;
            _exportDialog = exportDialog;
            _eventAggregator = eventAggregator;

            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(() => _document = null, ThreadOption.UIThread, true);

            var filesCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
            filesCommands.Save.ActionExecute = Save;
            filesCommands.Export.ActionExecute = Export;
            filesCommands.Print.ActionExecute = Print;
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
            _projectPath = GetProjectPath(document);
        }

        /// <summary>
        /// The document manager names a document opened from a project after the project's full
        /// path; an image's document has the file name only, its project sits beside the image.
        /// </summary>
        public static string GetProjectPath(IImageDocument document)
        {
            return Path.IsPathRooted(document.Name)
                ? document.Name
                : Path.ChangeExtension(document.ImageStorage.ImageInfo.FileInfo.FullName, OpenImagesModel.ProjectExtension);
        }

        /// <summary>
        /// A save that fails (its folder gone, no room) is announced: the document keeps its
        /// changes, the main window tells the user and whatever waited on the save does not go on.
        /// </summary>
        private void Save()
        {
            if (_document != null && !_documentManager.SaveDocument(_projectPath, _document))
            {
                _eventAggregator.GetEvent<DocumentSaveFailed>().Publish(_document);
            }
        }

        private void Export()
        {
            if (_document != null)
            {
                _exportDialog.Show(new[] { new DocumentExportInformationProvider(_document, _projectPath) }, ExportParametersType.Previous);
            }
        }

        /// <summary>
        /// The engine renders the image on its queue; the print dialog is shown on the UI thread.
        /// </summary>
        private void Print()
        {
            _document?.ProcessingManager.EnqueueOperationMain(new PrintOperation(image => Application.Current.Dispatcher.Invoke(() => PrintHelper.Print(image))));
        }

        /// <summary>
        /// The open document as the export dialog takes it, named after its project; it stays open
        /// after the export.
        /// </summary>
        private class DocumentExportInformationProvider : IExportInformationProvider
        {
            private readonly string _projectPath;

            public DocumentExportInformationProvider(IImageDocument document, string projectPath)
            {
                Document = document;
                _projectPath = projectPath;
            }

            public IImageDocument Document { get; }
            public string OriginalImagePath => Document.ImageStorage.ImageInfo.FileInfo.FullName;
            public string ExportFileName => Path.GetFileName(_projectPath);
            public int OriginalImageWidth => Document.ImageStorage.ImageInfo.CurrentImageSize.Width;
            public int OriginalImageHeight => Document.ImageStorage.ImageInfo.CurrentImageSize.Height;
            public bool IsConstructed => true;
            public FlipRotateInfo FlipRotateInfo => Document.FlipRotateImageManager.FlipRotateInfo;
            public ICommonLayersManager GetLayersManager() => Document.LayersManager;
            public IExportManager GetExportManager() => Document.ExportManager;
            public void SetSaveCheckPoint() => Document.SetSaveCheckPoint();

            public void Dispose()
            {
            }
        }
    }
}
