namespace Common.Infrastructure.Enums.Dialogs
{
    /// <summary>
    /// Dialog button presets for message box.
    /// </summary>
    public enum MessageBoxButton
    {
        OK,
        OKCancel,
        /// <summary>
        /// The explicit 3 skips the value 2, so OK is 0, OKCancel is 1 and YesNo follows as 4.
        /// </summary>
        YesNoCancel = 3,
        YesNo
    }
}
