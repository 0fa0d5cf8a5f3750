namespace Common.Infrastructure.Enums
{
    public enum TestCrashActionEnum
    {
        /// <summary>
        /// None is 0, the default for an unset field.
        /// </summary>
        None,
        UiThreadException,
        BackgroundThreadException,
        UnobservedTaskException,
        OutOfMemory,
        AccessViolation,
        FailFast,
    }
}
