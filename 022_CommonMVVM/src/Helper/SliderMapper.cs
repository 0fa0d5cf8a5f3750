using System;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Maps slider positions between ranges: linearly, or exponentially from the internal range
    /// onto the UI range.
    /// </summary>
    public class SliderMapper
    {
        private readonly double _uiMin;
        private readonly double _uiMax;
        private readonly double _internalMin;
        private readonly double _internalMax;

        public SliderMapper(double uiMin, double uiMax, double internalMin, double internalMax)
        {
            _uiMin = uiMin;
            _uiMax = uiMax;
            _internalMin = internalMin;
            _internalMax = internalMax;
        }

        public double MapValue(double value, double fromMin, double fromMax, double toMin, double toMax)
        {
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }

        /// <summary>
        /// An internal value (internalMin..internalMax) onto the UI range along e^x, so the low end
        /// moves in fine steps and the high end in coarse ones.
        /// </summary>
        public double MapValueExponential(double value)
        {
            var expMin = Math.Exp(_internalMin);
            var expMax = Math.Exp(_internalMax);
            return MapValue(Math.Exp(value), expMin, expMax, _uiMin, _uiMax);
        }
    }
}
