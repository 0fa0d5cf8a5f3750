/*
 * Saves an edited document as a project file and reads it back, checking its history steps, layers
 * and document info. NewCache and NewDocument build a document over its own cache. Step writes a
 * step's layer state file into that cache. EditedDocument combines them into a document with three
 * history steps, the middle one current. The first test saves through the save command, which
 * works on the document last announced with NewDocumentCreated. The second test saves directly
 * through DocumentManager and also checks that a plain image is refused as a project.
 */
using System.Drawing;
using System.IO.Compression;
using Common.Core;
using Common.Core.Containers.Models;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.Models.Document;
using Common.Core.Models.History;
using Common.Core.Models.HistoryStep;
using Common.Core.Models.Image;
using Common.ExportDialog;
using Common.Infrastructure.Mediators;
using Common.Files.FileSystem;
using Common.Infrastructure.Enums;
using PListNet.Nodes;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Providers;
using Sydalin4.Managers;
using Sydalin4.Tests.Web;
using Unity;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Tests.Core
{
    public class ProjectFileTests
    {
        /// <summary>
        /// Shared by both tests; the bundle id and full version it supplies are checked in the
        /// unpacked document info.
        /// </summary>
        private static readonly TestAppInfo AppInfo = new TestAppInfo();
        /// <summary>
        /// Used both to check whether a path holds a project and to unpack one.
        /// </summary>
        private static readonly SydalinLoadManager LoadManager = new SydalinLoadManager(null, new DocumentInfoFactory(AppInfo));

        /// <summary>
        /// Each call makes a separate cache, so a document that is read back never shares files
        /// with the one that saved it; each test disposes the caches it creates.
        /// </summary>
        private static CacheManager NewCache() =>
            new CacheManager(new DAMPathsProvider("Sydalin4"), new FiltersPreviewCollection(), new FileSystemApi());

        // The editor's document with its history service. Building the processing manager and the
        // step serializer reads the WPF colour settings or layer transforms; saving and opening use
        // neither, so they are passed unbuilt.
        private static ImageDocument NewDocument(CacheManager cache)
        {
            var document = new ImageDocument(OpenStepTests.Unbuilt<SimpleProcessingManager>(), cache, new ImageStorage(), Guid.NewGuid().ToString(), CancellationToken.None);
            document.HistoryService = new HistoryService(document,
                new HistoryManager(new UIController(TestProgram.Container.Resolve<IEventAggregator>()), new HistoryStateLoader()),
                OpenStepTests.Unbuilt<HistoryStepSerializer>(), null, null, null);
            return document;
        }

        // A step's state file as HistoryService.SaveStep writes it: the layers go through HistoryLayersParser.
        private static HistoryStepInfo Step(CacheManager cache, string name, string info, string texture, params Guid[] layerIds)
        {
            // Only the first layer carries the texture's file name; every later layer has a null
            // TexturePath, which the first test reads back as { file name, null }.
            var layers = layerIds.Select((id, i) => new HistoryLayerInfo
            {
                Node = new DictionaryNode { { "LayerUUID", new StringNode(id.ToString()) } },
                TexturePath = i == 0 ? Path.GetFileName(texture) : null
            }).ToList();
            // The last layer is made active: with two layer ids CurrentLayerPos is 1, which is the
            // ActiveLayerIndex 1 checked after saving; with one id it is 0.
            var (state, _) = HistoryLayersParser.Serialize(new ParsedDocumentState { Layers = layers, CurrentLayerPos = layers.Count - 1 }, new Size(4, 3), AppInfo);
            var guid = Guid.NewGuid().ToString();
            // The state file is named after the new step guid, which is how the returned step info
            // finds it again.
            Assert.True(NodeSerializer.TrySaveSerializedDocumentState(state, cache.GetNameHistoryStepFile(guid)));
            // The texture is both the step's main resource and its only cached file.
            return new HistoryStepInfo(guid, name, info, null, new ResourcesInfo(texture, new List<string> { texture }));
        }

        private static (ImageDocument Document, List<HistoryStepInfo> Steps, Guid[] Layers, string Texture) EditedDocument(string source)
        {
            var cache = NewCache();
            var document = NewDocument(cache);
            // As SydalinLoadManager.InitDocumentWithImageAsync gives a new document its info.
            document.DocumentInfo = new DocumentInfoFactory(AppInfo).CreateDocumentInfo(null);
            // The returned cached path is the texture that every step below refers to.
            var texture = cache.AddImageFileToCache(source);
            var layers = new[] { Guid.NewGuid(), Guid.NewGuid() };
            var steps = new List<HistoryStepInfo>
            {
                Step(cache, "", null, texture, layers[0]),
                Step(cache, "Exposure", "+0.5", texture, layers),
                Step(cache, "Crop", null, texture, layers)
            };
            // Index 1 makes "Exposure" the current step. The first test expects index 1 after
            // reopening, and the second expects only this step to be kept.
            document.HistoryService.CreateHistory(steps, 1);
            return (document, steps, layers, texture);
        }

        [Fact]
        public void The_save_command_writes_the_open_image_as_a_project_beside_it_and_an_opened_project_back_to_its_file_unless_the_folder_is_gone()
        {
            // A fresh folder lets the test delete it later, together with the image and the
            // project inside it.
            var folder = Directory.CreateTempSubdirectory("sydalin-save-").FullName;
            var source = Path.Combine(folder, "trip.jpg");
            // The project is written beside the image, under the same name with the .sydalin
            // extension.
            var project = Path.ChangeExtension(source, ".sydalin");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
            var (document, steps, layers, texture) = EditedDocument(source);
            // As the open step names an image's document and gives it its image info.
            document.Name = Path.GetFileName(source);
            document.ImageStorage.ImageInfo = new ImageInfo { FileInfo = new FileInfo(source) };
            var commands = new DAMCommandMediatorContainer();
            // Registering the container makes its FilesCommands.Save reachable through the command
            // mediator.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            // Its own aggregator: the manager stays subscribed after the test.
            var events = TestProgram.NewEventAggregator();
            // The instance is not kept; the manager acts only through the events it subscribes to
            // on this aggregator.
            new DocumentFilesManager(new DocumentManager(), new ExportDialog(), events);
            var failed = new List<IImageDocument>();
            events.GetEvent<DocumentSaveFailed>().Subscribe(failed.Add, true);

            // Announcing the document makes it the one the save command writes.
            events.GetEvent<NewDocumentCreated>().Publish(document);
            commands.FilesCommands.Save.Execute();

            Assert.True(LoadManager.CheckLoadingFileDocument(project));
            // A successful save clears the unsaved-changes state.
            Assert.False(document.GetUnsavedChangesPresent());
            // Unpacked into a fresh cache, so the steps and files come only from the project.
            var opened = NewDocument(NewCache());
            var result = LoadManager.UnpackDocument(project, new DocumentManager(), opened.CacheManager, new DocumentInfoFactory(AppInfo));
            Assert.True(result.IsSuccess, result.ErrorInfo);
            opened.HistoryService.CreateHistory(result.HistorySteps, result.ActiveHistoryStepIndex);
            // Reversed so the list lines up with the steps in the order they were created.
            var history = opened.HistoryService.GetHistoryList().Reverse().ToList();
            Assert.Equal(steps.Select(s => s.Guid), history.Select(s => s.Guid));
            // The first step, saved with an empty name, comes back named "Original".
            Assert.Equal(new[] { "Original", "Exposure", "Crop" }, history.Select(s => s.StepName));
            Assert.Equal("+0.5", history[1].StepInfo);
            Assert.Equal(1, opened.HistoryService.GetIndexOfCurrentHistoryStep());
            Assert.Equal(AppInfo.BundleIdStr, result.DocumentInfo.CFBundleIdentifier);
            Assert.Equal(AppInfo.AppVersionFull, result.DocumentInfo.CFBundleVersion);
            // The cached files of the second step exist in the new cache after unpacking.
            Assert.All(result.HistorySteps[1].Resources.CachedFilesNames, file => Assert.True(File.Exists(file)));

            // HistoryLayersParser.Deserialize reads the layer masks through WPF, so the layer list is read as the step file holds it.
            var state = PListHelper.GetRootNodeFromFile(opened.CacheManager.GetNameHistoryStepFile(steps[1].Guid));
            var savedLayers = state.GetArrayNode("Layers").OfType<DictionaryNode>().ToList();
            Assert.Equal(layers.Select(id => id.ToString()), savedLayers.Select(l => l.GetValueStringNode("LayerUUID")));
            Assert.Equal(new[] { Path.GetFileName(texture), null }, savedLayers.Select(l => l.GetValueStringNode("TexturePath")));
            Assert.Equal(1, state.GetValueLongNode("ActiveLayerIndex"));

            // The document manager names a document opened from a project after the project's path.
            opened.Name = project;
            // Given the project's path as its name, the reopened document is saved back to that
            // same file; deleting the file first shows that this save recreates it.
            opened.DocumentInfo = result.DocumentInfo;
            File.Delete(project);
            events.GetEvent<NewDocumentCreated>().Publish(opened);
            commands.FilesCommands.Save.Execute();
            Assert.True(LoadManager.CheckLoadingFileDocument(project));
            Assert.Empty(failed);

            // The same document saved again once its folder is gone: nothing is written and the
            // failure is announced with the document.
            Directory.Delete(folder, true);
            // The folder is gone, so this save has nowhere to write.
            commands.FilesCommands.Save.Execute();
            // Only this last save failed; the two earlier saves added nothing to the list.
            Assert.Same(opened, Assert.Single(failed));
            Assert.False(File.Exists(project));

            document.CacheManager.Dispose();
            opened.CacheManager.Dispose();
        }

        [Fact]
        public void A_save_without_history_keeps_only_the_current_step_and_a_file_that_is_no_project_does_not_open()
        {
            // A unique name in the temp folder keeps runs from colliding.
            var source = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            var project = Path.ChangeExtension(source, ".project");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
            var (document, steps, _, _) = EditedDocument(source);

            // Saved directly through DocumentManager to a .project path, without the save command.
            Assert.True(new DocumentManager().SaveDocumentPluginSmart(project, document));
            using (var zip = ZipFile.OpenRead(project))
            {
                // Only one .history entry is written, named after the current step (index 1), not
                // one for each of the three steps.
                Assert.Equal(new[] { steps[1].Guid + ".history" }, zip.Entries.Where(e => e.Name.EndsWith(".history")).Select(e => e.Name));
            }

            var cache = NewCache();
            var result = LoadManager.UnpackDocument(project, new DocumentManager(), cache, new DocumentInfoFactory(AppInfo));
            // The single kept step becomes the whole history, so it is current at index 0.
            Assert.Equal(new[] { steps[1].Guid }, result.HistorySteps.Select(s => s.Guid));
            Assert.Equal(0, result.ActiveHistoryStepIndex);

            // The source image is not a project: the check refuses it, and unpacking fails with
            // OpenFailed.
            Assert.False(LoadManager.CheckLoadingFileDocument(source));
            var failed = LoadManager.UnpackDocument(source, new DocumentManager(), cache, new DocumentInfoFactory(AppInfo));
            Assert.False(failed.IsSuccess);
            Assert.Equal(DocumentErrorsEnum.OpenFailed, failed.ErrorCode);

            document.CacheManager.Dispose();
            cache.Dispose();
            File.Delete(source);
            File.Delete(project);
        }
    }
}
