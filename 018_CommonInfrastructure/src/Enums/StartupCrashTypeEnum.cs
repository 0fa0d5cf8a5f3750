namespace Common.Infrastructure.Enums
{
    public enum StartupCrashTypeEnum
    {
        /// <summary>
        /// None is 0; an unset value reads as None.
        /// </summary>
        None,
        Exception,
        ApplicationControl,
        BrokenInstall,
        OutOfMemory,
    }
}
