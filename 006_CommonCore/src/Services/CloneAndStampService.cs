using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using MiplWrapper;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using Unity;

namespace Common.Core.Services
{
    /// <summary>
    /// A service class for stamping clone and stamp
    /// </summary>
    public class CloneAndStampService
    {
        private IHistoryService _historyService;
        private CloneAndStampManager _manager;
        private string _layoutName;
        private bool _isStroke;

        public uint IDLayer => _manager.IDLayer;

        public CloneAndStampService(IHistoryService historyService, CloneAndStampManager manager)
        {
            _historyService = historyService ?? throw new ArgumentNullException(nameof(historyService));
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        #region Brush Controller Functions

        /// <summary>
        /// Creates native brush controller for clone and stamp
        /// </summary>
        public Task CreateMiplCloneAndStampControllerAsync(ILayout layout)
        {
            // A new controller starts a new session, so earlier strokes must not count toward it.
            _isStroke = false;
            _layoutName = layout.Name;
            return _manager.CreateMiplCloneAndStampControllerAsync(layout.ID);
        }

        /// <summary>
        /// Creates native brush controller for clone and stamp
        /// </summary>
        public Task CreateMiplCloneAndStampControllerAsync(uint layoutID)
        {
            // This overload leaves the cached layout name unchanged, so it still holds the name
            // from the last call that took a layout.
            _isStroke = false;
            return _manager.CreateMiplCloneAndStampControllerAsync(layoutID);
        }

        /// <summary>
        /// Sets brush setting
        /// </summary>
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _manager.SetBrushSetting(brushSetting);
        }

        /// <summary>
        /// Sets brush mode
        /// </summary>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _manager.SetBrushMode(brushMode);
        }

        /// <summary>
        /// Sets clone point to clone and stamp manager
        /// </summary>
        public void SetClonePoint(Point point)
        {
            _manager.SetClonePoint(point);
        }

        /// <summary>
        /// Sets stamp point to clone and stamp manager
        /// </summary>
        public void SetStampPoint(Point point)
        {
            _manager.SetStampPoint(point);
        }

        /// <summary>
        /// Starts applying the clone and stamp on the image
        /// </summary>
        public void StartBrush()
        {
            _manager.StartBrush();
        }

        /// <summary>
        /// Finishes applying the clone and stamp on the image
        /// </summary>
        public void FinishBrush(Action<BitmapSource> action)
        {
            _manager.FinishBrush(action);
        }

        /// <summary>
        /// Cancels applying the clone and stamp on the image
        /// </summary>
        public void CancelBrush()
        {
            // The returned task is dropped, so callers cannot wait for the cancel to finish.
            _manager.CancelBrushAsync();
        }

        /// <summary>
        /// Stroke on the received point from the active layer using the clone and stamp
        /// </summary>
        public void Stroke(Point point)
        {
            // The stroke is started but not awaited, so the flag is set before the stroke finishes
            // and whether or not it succeeds.
            _manager.StrokeAsync(point);
            if (!_isStroke)
                _isStroke = true;
        }

        /// <summary>
        /// Stroke preview on the received point from the active layer using the clone and stamp
        /// </summary>
        public void Preview(Point point)
        {
            _manager.PreviewAsync(point);
        }

        /// <summary>
        /// Cancels clone and stamp preview
        /// </summary>
        public Task CancelPreviewAsync()
        {
            return _manager.CancelPreviewAsync();
        }

        #endregion
    }
}
