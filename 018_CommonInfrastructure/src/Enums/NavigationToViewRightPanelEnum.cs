namespace Common.Infrastructure.Enums
{
    public enum NavigationToViewRightPanelEnum
    {
        /// <summary>
        /// Edit is 0, so a default value of this type reads as Edit.
        /// </summary>
        Edit,
        PDF,
        Cairo,
    }
}
