using Common.MVVM;

namespace Sydalin4.Filters.ViewModels.Textures
{
    /// <summary>
    /// The texture picker button of a filter.
    /// </summary>
    public class TexturesViewModel : ObservableItem
    {
    }
}
