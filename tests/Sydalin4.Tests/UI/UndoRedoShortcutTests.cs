using System.Reflection;
using System.Runtime.CompilerServices;
using Common.Core.Controllers;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.Models.History;
using Common.Core.Models.Image;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.UserControls.Controls.History.ViewModel;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Unity;

namespace Sydalin4.Tests.UI
{
    public class UndoRedoShortcutTests
    {
        private static readonly HistoryStepInfo Original = new("original", "Original", null, "h0", null);
        private static readonly HistoryStepInfo Amount = new("amount", "Structure: Amount", "50", "h1", null);

        /// <summary>
        /// The document's history as far as the commands reach it: restoring a step renders the
        /// document's layers, whose types are WPF's and do not load here.
        /// </summary>
        public class RecordedHistory : DispatchProxy
        {
            public List<(string Call, object Document, object Reader, object Step)> Calls { get; } = new();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add((targetMethod.Name, args[0], args[1], args.Length == 4 ? args[2] : null));
                return Task.CompletedTask;
            }
        }

        [Fact]
        public void The_shortcuts_undo_and_redo_move_the_open_document_through_its_history_and_an_undo_without_history_is_refused()
        {
            var events = TestProgram.Container.Resolve<IEventAggregator>();
            var commands = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            NavigationManager.Instance.ResetNavigation();
            var reader = RuntimeHelpers.GetUninitializedObject(typeof(SydalinDeserializeSpecific));
            var container = TestProgram.Container.CreateChildContainer();
            container.RegisterInstance((IDeserializeSpecific<ISydalinImageDocument>)reader);
            IOContainer.Init(container);
            try
            {
                // The history panel as the right panel makes it; Undo and Redo as ShortcutsViewModel.InitShortcuts makes them.
                var panel = new HistoryStepsViewModel(events, null);
                var undo = commands.DamHistoryCommands.Undo.ToDelegateCommand();
                var redo = commands.DamHistoryCommands.Redo.ToDelegateCommand();
                var ui = new UIController(events);
                var history = new HistoryManager(ui, new HistoryStateLoader());
                var document = new ImageDocument((SimpleProcessingManager)RuntimeHelpers.GetUninitializedObject(typeof(SimpleProcessingManager)),
                    (CacheManager)RuntimeHelpers.GetUninitializedObject(typeof(CacheManager)), new ImageStorage(), "doc", CancellationToken.None);
                var recorded = DispatchProxy.Create<IHistoryService, RecordedHistory>();
                document.HistoryService = recorded;
                var calls = ((RecordedHistory)(object)recorded).Calls;

                // The open step makes the document current; its first step is the original.
                ui.RaiseCurrentDocumentChanged(document);
                history.HistoryStepsChanged(new IHistoryStepInfo[] { Original }, Original.Guid);
                Assert.False(undo.CanExecute());
                undo.Execute();
                Assert.Empty(calls);

                // One parameter changed: one step on top.
                history.HistoryStepsChanged(new IHistoryStepInfo[] { Amount, Original }, Amount.Guid);
                Assert.Equal((true, false), (undo.CanExecute(), redo.CanExecute()));
                undo.Execute();
                redo.Execute();
                Assert.Equal(new[] { ("UndoAsync", (object)document, reader, (object)null) }, calls);

                // The history reports the step it went back to; the panel follows and redo opens.
                history.HistoryStepsChanged(new IHistoryStepInfo[] { Amount, Original }, Original.Guid);
                Assert.Same(Original, panel.SelectedHistoryStep);
                Assert.Equal((false, true), (undo.CanExecute(), redo.CanExecute()));
                undo.Execute();
                redo.Execute();
                Assert.Equal(("RedoAsync", (object)document, reader, (object)null), calls[1]);
                Assert.Equal(2, calls.Count);
            }
            finally
            {
                IOContainer.Init(TestProgram.Container);
                container.Dispose();
            }
        }
    }
}
