namespace Common.Core.DataModels.Layers
{
    using Infrastructure.Interfaces.Image;

    using Interfaces.Filters;

    /// <summary>
    /// Дефолтный слой
    /// Используется только для картинок, которые не могут быть открыты MIPl
    /// </summary>
    public class DefaultLayer : Layer
    {
        public DefaultLayer(IImageSizeCalculator imageSizeCalculator, IFiltersGroupFactory filtersGroupFactory)
            : base(imageSizeCalculator, filtersGroupFactory, null)
        {
        }
    }
}
