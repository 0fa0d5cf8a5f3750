namespace Common.Infrastructure.Consts
{
    public static class ApplicationNameConsts
    {
        /// <summary>
        /// AppNameSydalin holds "Sydalin3", not a version-free name.
        /// </summary>
        public const string AppNameSydalinCN = "Sydalin3cn";

        public const string AppNameSydalin4 = "Sydalin4";

        public const string AppNameSydalin = "Sydalin3";

        public const string AppNameSydalinFlex = "SydalinFlex";
    }
}
