using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using static Common.Infrastructure.Events.KeyDownEvents;

namespace Common.CloneAndStamp.Models
{
    /// <summary>
    /// A tool that takes the image view's strokes while it is shown, as the brush takes its own:
    /// entering readies the document's service for the tool (PrepareAsync) and gives the image
    /// view the tool's stroke handlers; a stroke starts once the service is ready. Escape or
    /// leaving the tool cancels a stroke under way; leaving then applies or drops the tool's work
    /// on the document (ApplyAsync).
    /// </summary>
    public abstract class StrokeToolModel : INavigateAware
    {
        private readonly IImageViewModel _imageViewModel;
        private readonly NavigationToViewEnum _controlType;
        private readonly Func<BrushSettingWrapper> _brushSetting;
        private readonly IEventAggregator _eventAggregator;
        private Task _prepareTask;
        private SubscriptionToken _escapeToken;
        private bool _isStroke;

        protected StrokeToolModel(IImageViewModel imageViewModel, NavigationToViewEnum controlType, Func<BrushSettingWrapper> brushSetting)
        {
            _imageViewModel = imageViewModel;
            _controlType = controlType;
            _brushSetting = brushSetting;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        protected IImageDocument Document { get; private set; }

        /// <summary>
        /// The tool's brush as its toolbar sets it, for the service's new brush controller.
        /// </summary>
        protected BrushSettingWrapper BrushSetting => _brushSetting();

        public void OnNavigateTo(IImageDocument document)
        {
            Document = document;
            if (document == null)
            {
                return;
            }

            _prepareTask = PrepareAsync(document);
            _escapeToken = _eventAggregator.GetEvent<EscapeKeyDownEvent>().Subscribe(OnEscapeKeyDown, ThreadOption.UIThread);
            _imageViewModel.LoadControlSettings(new ControlSettings
            {
                ControlType = _controlType,
                IsCanQuickCompare = true,
                StartDraw = OnStartDraw,
                Drawing = OnDrawing,
                StopDraw = OnStopDraw
            });
        }

        public void OnNavigateFrom()
        {
            if (Document == null)
            {
                return;
            }

            CancelStroke();
            _imageViewModel.ResetControlSettings();
            _eventAggregator.GetEvent<EscapeKeyDownEvent>().Unsubscribe(_escapeToken);
            ApplyAfterPrepareAsync(Document, _prepareTask).DontAwaitLogError();
            Document = null;
        }

        protected abstract Task PrepareAsync(IImageDocument document);

        /// <summary>
        /// False when the press does not start a stroke.
        /// </summary>
        protected abstract bool StartStroke(Point point);

        protected abstract void Stroke(Point point);

        protected abstract void FinishStroke();

        protected abstract void CancelBrush();

        protected abstract Task ApplyAsync(IImageDocument document);

        private async Task ApplyAfterPrepareAsync(IImageDocument document, Task prepareTask)
        {
            await prepareTask;
            await ApplyAsync(document);
        }

        private void OnStartDraw(Point point)
        {
            _isStroke = _prepareTask.IsCompletedSuccessfully && StartStroke(point);
        }

        private void OnDrawing(Point point)
        {
            if (_isStroke)
            {
                Stroke(point);
            }
        }

        private void OnStopDraw()
        {
            if (_isStroke)
            {
                _isStroke = false;
                FinishStroke();
            }
        }

        private void OnEscapeKeyDown(KeyEventArgs e)
        {
            CancelStroke();
        }

        private void CancelStroke()
        {
            if (_isStroke)
            {
                _isStroke = false;
                CancelBrush();
            }
        }
    }
}
