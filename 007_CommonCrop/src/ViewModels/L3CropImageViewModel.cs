using Common.Core.Interfaces;
using Common.Crop.Models;
using Unity;

namespace Common.Crop.ViewModels
{
    /// <summary>
    /// Crop surface of the catalog edition, registered for ICropImageViewModel; DAMCropImageView
    /// calls InitDefaultSettings on it once loaded.
    /// </summary>
    public class L3CropImageViewModel : CropImageViewModel
    {
        [InjectionConstructor]
        public L3CropImageViewModel(IRenderManager renderManager,
            ILayersManager layersManager,
            CropImageModel model,
            IUIController uiController)
            : base(renderManager, layersManager, model, uiController)
        {
        }
    }
}
