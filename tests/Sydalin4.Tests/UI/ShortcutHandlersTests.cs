using System.Reflection;
using System.Runtime.CompilerServices;
using Common.Core.Controllers;
using Common.Core.Managers;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.Models.Image;
using Common.ExportDialog;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.ShowHotAndColdPixelsPanel.ViewModels;
using Common.UserControls.Controls.History.ViewModel;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin4.Gallery.ViewModels;
using Sydalin4.MainContent.Models;
using Sydalin4.Managers;
using Sydalin4.MainContent.ViewModels;
using Sydalin4.Tests.Catalog;
using Unity;
using S = Sydalin.DAM.AppBase.ViewModels.ShortcutsViewModel;

namespace Sydalin4.Tests.UI
{
    /// <summary>
    /// The shortcuts' commands as the program joins them at start. ShortcutsViewModel (053) wraps a
    /// mediator in each command (InitShortcuts) and takes WPF key events, so it is not built here:
    /// the table mirrors InitShortcuts, and the program's joins run on fresh mediators.
    /// </summary>
    public class ShortcutHandlersTests
    {
        /// <summary>Each shortcut command and the mediator InitShortcuts wraps in it.</summary>
        private static readonly Dictionary<string, Func<IDAMCommandMediatorContainer, object>> Mediators = new()
        {
            [nameof(S.IncreaseCommand)] = m => m.AttributesCommands.IncreaseCommand,
            [nameof(S.DecreaseCommand)] = m => m.AttributesCommands.DecreaseCommand,
            [nameof(S.SetUnrated)] = m => m.AttributesCommands.SetRating,
            [nameof(S.SetOneStar)] = m => m.AttributesCommands.SetRating,
            [nameof(S.SetTwoStar)] = m => m.AttributesCommands.SetRating,
            [nameof(S.SetThreeStar)] = m => m.AttributesCommands.SetRating,
            [nameof(S.SetFourStar)] = m => m.AttributesCommands.SetRating,
            [nameof(S.SetFiveStar)] = m => m.AttributesCommands.SetRating,
            [nameof(S.SetRedLabel)] = m => m.AttributesCommands.SetColor,
            [nameof(S.SetYellowLabel)] = m => m.AttributesCommands.SetColor,
            [nameof(S.SetGreenLabel)] = m => m.AttributesCommands.SetColor,
            [nameof(S.SetBlueLabel)] = m => m.AttributesCommands.SetColor,
            [nameof(S.SetColorLabelNoneCommand)] = m => m.AttributesCommands.SetColor,
            [nameof(S.SetFlagged)] = m => m.AttributesCommands.SetFlag,
            [nameof(S.SetUnflagged)] = m => m.AttributesCommands.SetFlag,
            [nameof(S.RejectOrSubtractCommand)] = m => m.AttributesCommands.RejectOrSubtractCommand,
            [nameof(S.MoveToTrashCommand)] = m => m.AttributesCommands.MoveToTrash,
            [nameof(S.ShowInExplorerCommand)] = m => m.AttributesCommands.ShowInExplorer,
            [nameof(S.CloseApp)] = m => m.FilesCommands.Close,
            [nameof(S.SwitchView)] = m => m.GalleryCommands.SwitchView,
            [nameof(S.NavigateToPrevImage)] = m => m.GalleryCommands.NavigateToPreviousImage,
            [nameof(S.NavigateToNextImage)] = m => m.GalleryCommands.NavigateToNextImage,
            [nameof(S.NavigateToUpperImage)] = m => m.GalleryCommands.NavigateToUpperImage,
            [nameof(S.NavigateToLowerImage)] = m => m.GalleryCommands.NavigateToLowerImage,
            [nameof(S.NavigateToFirstInRowImage)] = m => m.GalleryCommands.NavigateToFirstInRowImage,
            [nameof(S.NavigateToLastInRowImage)] = m => m.GalleryCommands.NavigateToLastInRowImage,
            [nameof(S.NavigateToFirstImage)] = m => m.GalleryCommands.NavigateToFirstImage,
            [nameof(S.NavigateToLastImage)] = m => m.GalleryCommands.NavigateToLastImage,
            [nameof(S.NavigateToPageUpImage)] = m => m.GalleryCommands.NavigateToPageUpImage,
            [nameof(S.NavigateToPageDownImage)] = m => m.GalleryCommands.NavigateToPageDownImage,
            [nameof(S.SelectAll)] = m => m.GalleryCommands.SelectAll,
            [nameof(S.DeselectAll)] = m => m.GalleryCommands.DeselectAll,
            [nameof(S.NavigateToGalleryCommand)] = m => m.GalleryCommands.NavigateToGalleryView,
            [nameof(S.SyncAdjustmentCommand)] = m => m.GalleryCommands.SyncAdjustment,
            [nameof(S.CopyAdjustmentCommand)] = m => m.GalleryCommands.CopyAdjustment,
            [nameof(S.PasteAdjustmentCommand)] = m => m.GalleryCommands.PasteAdjustment,
            [nameof(S.ResetAdjustmentCommand)] = m => m.GalleryCommands.ResetAdjustment,
            [nameof(S.ZoomOut)] = m => m.ContentCommands.ZoomOut,
            [nameof(S.ZoomIn)] = m => m.ContentCommands.ZoomIn,
            [nameof(S.Zoom100Command)] = m => m.ContentCommands.Zoom100,
            [nameof(S.FitToScreenCommand)] = m => m.ContentCommands.FitToScreen,
            [nameof(S.CompareCommand)] = m => m.ContentCommands.Compare,
            [nameof(S.QuickCompareCommand)] = m => m.ContentCommands.QuickCompare,
            [nameof(S.FullScreenCommand)] = m => m.ContentCommands.FullScreen,
            [nameof(S.Undo)] = m => m.DamHistoryCommands.Undo,
            [nameof(S.Redo)] = m => m.DamHistoryCommands.Redo,
            [nameof(S.NavigateToNextLook)] = m => m.PresetsCommands.SelectNext,
            [nameof(S.NavigateToPrevLook)] = m => m.PresetsCommands.SelectPrevious,
            [nameof(S.OpenImageCommand)] = m => m.DamFilesCommands.OpenImages,
            [nameof(S.ExportCommand)] = m => m.FilesCommands.Export,
            [nameof(S.PrintImageCommand)] = m => m.FilesCommands.Print,
            [nameof(S.BatchProcessingCommand)] = m => m.BatchCommands.ShowBatch,
            [nameof(S.NewAlbumCommand)] = m => m.NodeCommands.CreateCollection,
            [nameof(S.AddFolderCommand)] = m => m.NodeCommands.AddRefFolder,
            [nameof(S.RemoveFromCatalogCommand)] = m => m.NodeCommands.RemoveFromCollection,
            [nameof(S.BrushModeCommand)] = m => m.ToolsCommands.Brush,
            [nameof(S.CropCommand)] = m => m.ToolsCommands.Crop,
            [nameof(S.RadialModeCommand)] = m => m.ToolsCommands.Radial,
            [nameof(S.TransformCommand)] = m => m.ToolsCommands.Transform,
            [nameof(S.CloneCommand)] = m => m.ToolsCommands.CloneNStamp,
            [nameof(S.EraseCommand)] = m => m.ToolsCommands.Erase,
            [nameof(S.ColorPickerCommand)] = m => m.ToolsCommands.ColorPicker,
            [nameof(S.ShowClippingCommand)] = m => m.ToolsCommands.ShowHideClipping,
            // In the catalog module; the clone and stamp test module has its own pair.
            [nameof(S.DecreaseBrushSoftnessCommand)] = m => m.ModesCommands.DecreaseBrushSoftness,
            [nameof(S.IncreaseBrushSoftnessCommand)] = m => m.ModesCommands.IncreaseBrushSoftness,
            [nameof(S.InvertMaskCommand)] = m => m.MaskCommands.InvertMask,
            [nameof(S.RotateLeftCommand)] = m => m.ImageCommands.RotateLeft,
            [nameof(S.RotateRightCommand)] = m => m.ImageCommands.RotateRight,
        };

        /// <summary>
        /// Not over a mediator this test can make: the panel commands' manager names a WPF brush,
        /// preferences opens its window itself, the key commands take WPF key events.
        /// </summary>
        private static readonly string[] NotRunHere =
        {
            nameof(S.OpenSearchCommand), nameof(S.ImageInfoCommand), nameof(S.LibraryCommand), nameof(S.EditCommand),
            nameof(S.FiltersCatalogCommand), nameof(S.ChangePanelsVisibilityCommand), nameof(S.ShowPreferencesCommand),
            "LastKeyDownChangedCommand", "LastKeyUpChangedCommand",
        };

        /// <summary>
        /// The part (assembly) whose handler each command reaches after the joins below; a command
        /// joins this list when a join that runs without WPF sets its handler.
        /// </summary>
        private static readonly Dictionary<string, string> JoinedTo = new (string Part, string[] Commands)[]
        {
            ("Sydalin4", new[]
            {
                nameof(S.CloseApp), nameof(S.FullScreenCommand), nameof(S.SwitchView), nameof(S.NavigateToGalleryCommand),
                nameof(S.NavigateToPrevImage), nameof(S.NavigateToNextImage), nameof(S.NavigateToUpperImage), nameof(S.NavigateToLowerImage),
                nameof(S.NavigateToFirstInRowImage), nameof(S.NavigateToLastInRowImage), nameof(S.NavigateToFirstImage),
                nameof(S.NavigateToLastImage), nameof(S.NavigateToPageUpImage), nameof(S.NavigateToPageDownImage),
                nameof(S.SelectAll), nameof(S.DeselectAll), nameof(S.BrushModeCommand), nameof(S.CropCommand), nameof(S.RadialModeCommand),
                nameof(S.TransformCommand), nameof(S.CloneCommand), nameof(S.EraseCommand), nameof(S.ColorPickerCommand),
                nameof(S.InvertMaskCommand), nameof(S.RotateLeftCommand), nameof(S.RotateRightCommand),
                nameof(S.ExportCommand), nameof(S.PrintImageCommand), nameof(S.CopyAdjustmentCommand), nameof(S.PasteAdjustmentCommand),
                nameof(S.ResetAdjustmentCommand), nameof(S.SyncAdjustmentCommand),
            }),
            ("Sydalin.DAM.Core", new[]
            {
                nameof(S.IncreaseCommand), nameof(S.DecreaseCommand), nameof(S.SetUnrated), nameof(S.SetOneStar), nameof(S.SetTwoStar),
                nameof(S.SetThreeStar), nameof(S.SetFourStar), nameof(S.SetFiveStar), nameof(S.SetRedLabel), nameof(S.SetYellowLabel),
                nameof(S.SetGreenLabel), nameof(S.SetBlueLabel), nameof(S.SetColorLabelNoneCommand), nameof(S.SetFlagged),
                nameof(S.SetUnflagged), nameof(S.RejectOrSubtractCommand), nameof(S.MoveToTrashCommand), nameof(S.ShowInExplorerCommand),
                nameof(S.NewAlbumCommand), nameof(S.RemoveFromCatalogCommand),
            }),
            ("Common.ShowHotAndColdPixelsPanel", new[] { nameof(S.ShowClippingCommand) }),
            ("Common.UI", new[] { nameof(S.Undo), nameof(S.Redo) }),
        }.SelectMany(p => p.Commands.Select(c => (Command: c, p.Part))).ToDictionary(j => j.Command, j => j.Part);

        /// <summary>
        /// The program's command joins that run without WPF, on fresh mediators, in a catalog session
        /// with an event aggregator of its own: the catalog container's managers (made at start),
        /// the gallery (made when first shown), the tools, the clipping panel, save, export and print
        /// (made with MainContentViewModel), the history panel (made with the right panel) and the
        /// main content's window commands. The main content's other joins build WPF-bound parts: the
        /// batch dialog's model, the looks list and the render manager behind zoom (JoinParts), the
        /// open dialog, the import dialog and search (JoinCatalog), and the panel commands (their
        /// manager names a WPF brush).
        /// </summary>
        private sealed class Program : IDisposable
        {
            private readonly CatalogSession _session = new CatalogSession();

            public IDAMCommandMediatorContainer Commands { get; } = new DAMCommandMediatorContainer();
            public IEventAggregator Events { get; }

            public Program()
            {
                var previousContext = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null);
                Events = new EventAggregator();
                SynchronizationContext.SetSynchronizationContext(previousContext);

                var container = _session.Container;
                container.RegisterInstance(Events);
                container.RegisterFactory<IPreviewManager>(_ => null);
                container.RegisterFactory<OpenImagesModel>(_ => null);
                IOContainer.Init(container);
                CommandMediatorContainer.Instance.RegisterMediatorContainer(Commands);

                _session.Resolve();
                container.Resolve<GalleryViewModel>();
                container.RegisterInstance<IAdjustmentManager>(new AdjustmentManager(null, null, Events));
                container.Resolve<ToolsModel>();
                _ = new DocumentFilesManager(new DocumentManager(), new ExportDialog(), Events);
                _ = new HistoryStepsViewModel(Events, null);
                _ = new ShowHotAndColdPixelsViewModel();
                var mainContent = RuntimeHelpers.GetUninitializedObject(typeof(MainContentViewModel));
                typeof(MainContentViewModel).GetMethod("JoinWindowCommands", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainContent, null);
            }

            public void Dispose()
            {
                IOContainer.Init(TestProgram.Container);
                NavigationManager.Instance.ResetNavigation();
                _session.Dispose();
            }
        }

        private static Delegate Handler(object mediator) => (Delegate)mediator.GetType().GetProperty("ActionExecute").GetValue(mediator);

        [Fact]
        public void Each_joined_shortcut_reaches_the_part_that_does_its_work()
        {
            var commandNames = typeof(S).GetProperties().Select(p => p.Name);
            Assert.Equal(commandNames.Except(NotRunHere).OrderBy(n => n), Mediators.Keys.OrderBy(n => n));

            using var program = new Program();

            var joined = Mediators.Where(m => Handler(m.Value(program.Commands)) != null)
                                  .ToDictionary(m => m.Key, m => Handler(m.Value(program.Commands)).Method.DeclaringType.Assembly.GetName().Name);
            Assert.Equal(JoinedTo.OrderBy(j => j.Key), joined.OrderBy(j => j.Key));
        }

        [Fact]
        public void Switching_view_is_refused_until_an_image_is_open_then_goes_between_gallery_and_editor()
        {
            using var program = new Program();
            var switchView = program.Commands.GalleryCommands.SwitchView.ToDelegateCommand();
            NavigationManager.Instance.UnLockByLicense();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.GalleryView);

            Assert.False(switchView.CanExecute());
            switchView.Execute();
            Assert.True(NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.GalleryView));

            // As the open step announces a project opened, without its renderer.
            var document = new ImageDocument((SimpleProcessingManager)RuntimeHelpers.GetUninitializedObject(typeof(SimpleProcessingManager)),
                (CacheManager)RuntimeHelpers.GetUninitializedObject(typeof(CacheManager)), new ImageStorage(), Guid.NewGuid().ToString(), CancellationToken.None)
            {
                Name = Path.Combine(Path.GetTempPath(), "Opened.sydalin"),
            };
            new UIController(program.Events).RaiseCurrentDocumentChanged(document);
            Assert.True(switchView.CanExecute());
            switchView.Execute();
            Assert.True(NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Develop));
            switchView.Execute();
            Assert.True(NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.GalleryView));
        }
    }
}
