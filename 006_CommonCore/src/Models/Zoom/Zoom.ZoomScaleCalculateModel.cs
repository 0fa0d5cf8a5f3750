namespace Common.Core.Models.Zoom
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Model for calculating scale for different actions on image
    /// </summary>
    public class ZoomScaleCalculateModel
    {
        /// <summary>
        /// Case of standard scale for image
        /// </summary>
        private readonly double[] ScaleSteps;

        /// <summary>
        /// Min scale value for zoom action
        /// </summary>
        private double _minScale;
        
        /// <summary>
        /// Max scale value for zoom action
        /// </summary>
        private readonly double MaxScale;

        /// <summary>
        /// Step for small scale value
        /// </summary>
        private readonly double StepForSmallScale;

        /// <summary>
        /// Step for big scale value
        /// </summary>
        private readonly double StepForBigScale;

        /// <summary>
        /// Current scale array for image
        /// </summary>
        private double[] _scaleStepArray;

        /// <summary>
        /// Calculating scale for fitting image on screen
        /// </summary>
        private double _fitToScreenScale;
        
        public ZoomScaleCalculateModel()
        {
            // Steps must stay sorted ascending because CalculateStepArray uses a binary search
            // over them.
            ScaleSteps = new[] { 0.25, 0.5, 1, 2, 3, 6, 12, 24, 30 };
            MaxScale = 30;
            StepForSmallScale = 0.0004;
            StepForBigScale = 0.005;
            Init();
        }

        /// <summary>
        /// Get min scale value
        /// </summary>
        public double GetMinScale()
        {
            return _minScale;
        }

        /// <summary>
        /// Get max scale value
        /// </summary>
        public double GetMaxScale()
        {
            return MaxScale;
        }

        /// <summary>
        /// Get scale for fit image to screen
        /// </summary>
        public double GetFitToScreenScale()
        {
            return _fitToScreenScale;
        }

        /// <summary>
        /// Calculate min scale
        /// </summary>
        public double CalculateMinScale()
        {
            var value = _fitToScreenScale;

            // Minimum zoom is the smaller of the first step and the fit-to-screen scale, so a
            // large image can still be zoomed out to fit entirely.
            if (value > ScaleSteps[0])
            {
                _minScale = ScaleSteps[0];
            }
            else
            {
                _minScale = value;
            }

            return _minScale;
        }

        /// <summary>
        /// Calculate scale by parameter
        /// </summary>
        /// <param name="scale">Scaling factor</param>
        /// <param name="currentScale">Current scale</param>
        public double ScaleCalculate(double scale, double currentScale)
        {
            var newScale = currentScale * scale;

            if (newScale < _minScale)
            {
                newScale = _minScale;
            }
            if (newScale > MaxScale)
            {
                newScale = MaxScale;
            }

            return newScale;
        }

        /// <summary>
        /// Calculate scale by step
        /// </summary>
        /// <param name="scale">Current scale</param>
        public double ScaleCalculate(int scaleDelta, double scale)
        {
            double newScale;
            // Wheel steps are finer below 100%: a delta of 120 moves scale by 0.048 below 1 and by
            // 0.6 at or above 1.
            if (scale < 1)
            {
                newScale = scale + scaleDelta * StepForSmallScale;
            }
            else
            {
                newScale = scale + scaleDelta * StepForBigScale;
            }

            if (newScale < _minScale)
            {
                newScale = _minScale;
            }
            if (newScale > MaxScale)
            {
                newScale = MaxScale;
            }

            return newScale;
        }

        /// <summary>
        /// Calculate scale by value
        /// </summary>
        /// <param name="newScale">New scale</param>
        /// <param name="scale">Scale</param>
        public double ScaleSetValue(double newScale, double scale)
        {
            // Only the upper bound is enforced here; the minimum scale is not applied.
            if (newScale > MaxScale)
            {
                newScale = MaxScale;
            }

            return newScale;
        }

        /// <summary>
        /// Calculate increasing scale for buttons
        /// </summary>
        public double ScaleIncrease(double scale)
        {
            // Next step above the current scale; when none exists FirstOrDefault yields 0, and the
            // fallback becomes MaxScale.
            var result = _scaleStepArray?.Where(x => x > scale && x >= _minScale).FirstOrDefault();

            return result > 0 && result <= MaxScale ? result.Value : MaxScale;
        }

        /// <summary>
        /// Calculate reducing scale for buttons
        /// </summary>
        public double ScaleReduce(double scale)
        {
            // Previous step below the current scale; 0 from LastOrDefault or a value under the
            // minimum falls back to _minScale.
            var result = _scaleStepArray?.Where(x => x < scale).LastOrDefault();

            return result > 0 && result >= _minScale ? result.Value : _minScale;
        }

        /// <summary>
        /// Get calculate fit to screen scale
        /// </summary>
        public double GetFitToScreenScale(System.Drawing.Size imagePixelSize, System.Windows.Size gridSize)
        {
            _fitToScreenScale = CalculateFitToScreenScale(imagePixelSize, gridSize);
            // The step array is rebuilt each time so the fit-to-screen scale is one of the button
            // stops.
            _scaleStepArray = CalculateStepArray(_fitToScreenScale);

            return _fitToScreenScale;
        }

        private void Init()
        {
            _minScale = ScaleSteps[0];
        }

        /// <summary>
        /// Calculate step array scales where includes fit to screen image scale
        /// </summary>
        private double[] CalculateStepArray(double fitToScreenScale)
        {
            //Try find index of value
            var index = Array.BinarySearch(ScaleSteps, fitToScreenScale);

            // An exact match means the fit scale is already a step and the base array is reused.
            if (index >= 0 && index < ScaleSteps.Length)
            {
                return ScaleSteps;
            }

            // The complement of a negative BinarySearch result is the insertion index; one is
            // subtracted to get the step just below.
            index = ~index - 1;

            // A fit scale below the first step gives -1 here and is not inserted, so the buttons
            // still reach it through _minScale.
            if (index < 0 || index >= ScaleSteps.Length)
            {
                return ScaleSteps;
            }

           //Insert value in scale array
            var result = new double[ScaleSteps.Length + 1];
            // Example: fit scale 0.7 gives insertion index 2, so the result is 0.25, 0.5, 0.7, 1,
            // 2 and so on.
            index++;
            var oldArray = index;
            Array.Copy(ScaleSteps, result, index);
            result[index] = fitToScreenScale;
            Array.Copy(ScaleSteps, oldArray, result, oldArray + 1, ScaleSteps.Length - oldArray);

            return result;
        }

        /// <summary>
        /// Calculate max scale for image fit to screen
        /// </summary>
        private double CalculateFitToScreenScale(System.Drawing.Size imageSize, System.Windows.Size gridSize)
        {
            // A zero image dimension leaves that ratio at 0, so the fit scale becomes 0.
            double x = 0;
            double y = 0;

            if (imageSize.Width != 0)
            {
                x = gridSize.Width / imageSize.Width;
            }

            if (imageSize.Height != 0)
            {
                y = gridSize.Height / imageSize.Height;
            }

            // The smaller ratio makes the whole image fit; e.g. a 2000x1000 image in an 800x800
            // grid gives min(0.4, 0.8) = 0.4.
            return Math.Min(x, y);
        }
    }
}
