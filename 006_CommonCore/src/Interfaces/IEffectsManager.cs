using System.Threading.Tasks;
using Common.ImageProcessing.Primitives;
namespace Common.Core.Interfaces
{
    using System.Collections.Generic;

    using Common.Core.Interfaces.Filters;

    using MiplWrapper;

    /// <summary>
    /// Preview methods update the image for immediate display, while SetEffectsParameters reports
    /// per effect whether the operation was applied.
    /// </summary>
    public interface IEffectsManager : IFiltersManager, ICommonLayersManager
    {       
        /// <summary>
        /// pixelsType defaults to the enum's zero value.
        /// </summary>
        void PreviewSetEffectParameter(IImageDocument document, IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = default);

        /// <summary>
        /// Sets several effect values in one call so they can be previewed together.
        /// </summary>
        Task PreviewSetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs);

        void PreviewSetFiltersAmount(IImageDocument document, uint layerID, double newAmount);

        void PreviewSetOpacity(IImageDocument document, uint layerID, double newOpacity);

        void PreviewSetOpacityFilter(IImageDocument document, uint layerID, uint filterID, double newOpacity);

        void PreviewSetOptionalData(IImageDocument document, IEffectDTO effect, object newOptionalData);

        /// <summary>
        /// Get temperature and tint info from a pixel
        /// </summary>
        TemperatureTintData GetTemperatureTint(IImageDocument document, IntPoint pixelPosition);

        /// <summary>
        /// Getting temperature and tint info from a pixel
        /// </summary>
        TemperatureTintData GetTemperatureTint(IImageDocument document, PixelRGBFloat pixel);

        /// <summary>
        /// Searches for a DCP in the FiltersGroup and return it.
        /// If the required DCP is not found, the MakeDcpEffect method is called.
        /// </summary>
        IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw);

        /// <summary>
        /// Returns a collection of suggested parameters by skin detection
        /// </summary>       
        Task<List<IMiplParameter>> GetSuggestedParametersAsync(IImageDocument document, IEffectDTO effect);

        /// <summary>
        /// Returns a list of effects with a flag whether the operation was performed or not
        /// </summary>
        Task<List<(IEffectDTO Effect, bool OperationDone)>> SetEffectsParameters(IImageDocument document, IList<(IEffectDTO Effect, double Value)> effectValuePairs);
    }
}
