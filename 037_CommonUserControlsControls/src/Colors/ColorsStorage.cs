namespace Common.UserControls.Colors
{
    /// <summary>
    /// Holds the colours provider chosen by the application at start-up.
    /// </summary>
    public static class ColorsStorage
    {
        private static IColorsProvider _provider;

        public static void Init(IColorsProvider provider)
        {
            _provider = provider;
        }
    }
}
