namespace Common.Filters.Helpers
{
    /// <summary> Color in unsigned Hue-Saturation-Lightness format </summary>
    public struct ColorHSL
    {
        /// <summary> In the range 0-360 </summary>
        public double Hue;

        /// <summary> In the range 0-1 </summary>
        public double Saturation;

        /// <summary> In the range 0-1 </summary>
        public double Lightness;
    }
}
