/*
 * Page orientations; Portrait is an alias equal to Vertical.
 */
namespace Common.Infrastructure.DataModels.Print.Enums
{
    [System.Serializable]
    public enum PrintOrientations
    {
        Horizontal,
        Vertical,
        Portrait = Vertical
    }
}
