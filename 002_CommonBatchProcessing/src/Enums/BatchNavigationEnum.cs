/*
 * Names six navigation targets: load, settings, processing, error, error list and finish.
 */
namespace Common.BatchProcessing.Enums
{
    public enum BatchNavigationEnum
    {
        Load,
        Settings,
        Processing,
        Error,
        ErrorList,
        Finish
    }
}
