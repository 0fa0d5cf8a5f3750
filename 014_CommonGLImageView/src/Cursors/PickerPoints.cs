/*
 * Throttles pixel-colour picking so that one colour query is pending at a time. Cursor moves go
 * through IsNeedGetNextPoint, and after each paint IsNeedGetNextPointAfterPaint either queries the
 * newest position again or settles it as current, both under one lock.
 */
using Common.ImageProcessing.Primitives;

namespace Common.GLImageView.Cursors
{
    public class PickerPoints
    {
        #region Fields
        private readonly object _sync = new object();

        private IntPoint _nextPoint;
        private IntPoint _queryPoint;
        private IntPoint _currentPoint;
        #endregion

        #region Properties
        public IntPoint NextPoint
        {
            get
            {
                return _nextPoint;
            }
        }
        #endregion

        #region Methods

        public void CleanPoints()
        {
            _currentPoint = IntPoint.Empty;
            _nextPoint = IntPoint.Empty;
            _queryPoint = IntPoint.Empty;
        }

        public bool IsNeedGetNextPoint(IntPoint pixelCursorPosition)
        {
            bool isNeedGetColor = false;
            lock (_sync)
            {
                // Equal current and next means no query is pending, so the new position becomes
                // the query. Example: from all Empty, a move to (5,5) returns true, and a move to
                // (6,6) before the paint returns false.
                if (_currentPoint == _nextPoint)
                {
                    _queryPoint = pixelCursorPosition;
                    isNeedGetColor = true;
                }
                _nextPoint = pixelCursorPosition;
            }
            return isNeedGetColor;
        }

        public bool IsNeedGetNextPointAfterPaint()
        {
            bool isPicking = false;
            lock (_sync)
            {
                // After painting (5,5), next (6,6) differs from the query, so (6,6) is queried.
                // After that paint the two match and current becomes (6,6).
                if(_nextPoint != _queryPoint)
                {
                    _queryPoint = _nextPoint;
                    isPicking = true;
                }
                else
                {
                    _currentPoint = _nextPoint;
                }
            }
            return isPicking;
        }
        #endregion
    }
}
