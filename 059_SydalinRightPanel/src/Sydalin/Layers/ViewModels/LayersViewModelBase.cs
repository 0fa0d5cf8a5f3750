using Common.MVVM;

namespace Sydalin.Layers.ViewModels
{
    /// <summary>
    /// The layers part of the right panel.
    /// </summary>
    public abstract class LayersViewModelBase : ObservableItem
    {
    }
}
