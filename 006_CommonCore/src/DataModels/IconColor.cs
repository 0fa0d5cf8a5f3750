namespace Common.Core.DataModels
{
    /// <summary>
    /// Filter ident colors.
    /// </summary>
    public readonly struct IconColor
    {
        /// <summary>
        /// Color of upper part.
        /// </summary>
        public string UpperColor
        { get; }

        /// <summary>
        /// Color of lower part.
        /// </summary>
        public string LowerColor
        { get; }

        /// <summary>
        /// Count all colors.
        /// </summary>
        public int TotalCount
        { get; }

        /// <summary>
        /// Index.
        /// </summary>
        public int Index
        { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="upperColor">Upper color.</param>
        /// <param name="lowerColor">Lower color.</param>
        /// <param name="totalCount">Total count.</param>
        /// <param name="index">Index.</param>
        public IconColor(string upperColor, string lowerColor, int totalCount, int index)
        {
            // Values are stored as given, with no checks. Index is not checked against TotalCount,
            // and the colors may be null. A default IconColor has null colors and zero counts.
            UpperColor = upperColor;
            LowerColor = lowerColor;
            TotalCount = totalCount;
            Index = index;
        }
    }
}
