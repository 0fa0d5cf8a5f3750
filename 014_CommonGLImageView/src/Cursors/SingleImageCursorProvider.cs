/*
 * Chooses the cursor for a single-image view from keyboard state, the image state and the current
 * navigation module. Holding Space gives the move cursor. Otherwise the move cursor needs a
 * movable image and the manual-rotate or crop-rotate module, and those modules show the zoom
 * cursor when the image cannot move. Elsewhere the cursor from SetCurrentModeCursor is used, or
 * the arrow cursor if none is set.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Cursors;
using Common.Infrastructure.Interfaces.Managers;
using System.Windows.Input;

namespace Common.GLImageView.Cursors
{
    public class SingleImageCursorProvider : ICursorProvider
    {
        private readonly IRenderManager _renderManager;
        private readonly INavigationManager _navigationManager;

        private readonly IDynamicCursor _moveCursor;
        private readonly IDynamicCursor _zoomCursor;
        private readonly IDynamicCursor _arrowCursor;

        private IDynamicCursor _currentModeCursor;

        private static bool IsSpacePressed => Keyboard.IsKeyDown(Key.Space);
        
        /// <summary>
        /// A null ImageState counts as not movable.
        /// </summary>
        private bool IsCanMoveImage => (_renderManager.ImageState != null) && _renderManager.ImageState.IsCanMoveImage();

        public SingleImageCursorProvider(IRenderManager renderManager, INavigationManager navigationManager)
        {
            _renderManager = renderManager;
            _navigationManager = navigationManager;

            _moveCursor = new MoveDynamicCursor();
            _zoomCursor = new ZoomCursor();
            _arrowCursor = new ArrowCursor();
        }

        public void SetCurrentModeCursor(IDynamicCursor cursor)
        {
            // Passing null clears the mode cursor, so GetCurrentCursor falls back to the arrow
            // cursor.
            _currentModeCursor = cursor;
        }

        public IDynamicCursor GetCurrentCursor()
        {
            if (CanMoveImage())
                return _moveCursor;

            if (CanZoomImage())
                return _zoomCursor;

            return _currentModeCursor ?? _arrowCursor;
        }

        private bool CanMoveImage()
        {
            if (IsSpacePressed)
                return true;
            
            return IsCanMoveImage && IsMoveMode();
        }

        private bool CanZoomImage()
        {
            return IsMoveMode();
        }

        private bool IsMoveMode()
        {
            return _navigationManager.IsCurrentModule(NavigationToViewEnum.MANUAL_ROTATE_VIEW_ID) ||
                   _navigationManager.IsCurrentModule(NavigationToViewEnum.CROP_ROTATE_VIEW_ID);
        }
    }
}
