namespace Common.Infrastructure.Enums
{
    public enum NavigationToViewLeftPanelEnum
    {
        /// <summary>
        /// None is 0, so an unset value reads as None.
        /// </summary>
        None,
    }
}
