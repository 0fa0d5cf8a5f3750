namespace Common.Crop.ViewModels
{
    /// <summary>
    /// Crop toolbar of the catalog edition; it works as the common crop toolbar.
    /// </summary>
    public class L3CropToolbarViewModel : CropToolbarViewModel
    {
    }
}
