using System;
using System.Windows.Media;
using MiplWrapper;

namespace Common.Filters.Interfaces
{
    using Brush = System.Windows.Media.Brush;

    /// <summary>
    /// Интерфейс, для реализации слайдера для фильтров.
    /// Предполагается использовать с <see cref=" SliderEffectModelBase{TEffectDTO}"/>
    /// </summary>
    public interface ISliderEffectModel : IValueEffectModel<double>
    {
        /// <summary>
        /// Raised when the displayed slider value changes; ValueModelChanged separately tracks the
        /// value held in the DTO.
        /// </summary>
        event Action ValueUIChanged;

        event Action ValueModelChanged;

        /// <summary>
        /// Carries the new enabled state.
        /// </summary>
        event Action<bool> IsEnabledChanged;

        bool IsEnabled { get; }

        double MinValue { get; }

        double MaxValue { get; }

        double ValueUI { get; }

        double ValueModel { get; }

        Brush SliderBackground { get; }

        /// <summary>
        /// Формат отображения текста в контроле
        /// </summary>
        string ValueFormatString { get; }

        /// <summary>
        /// Изменяет значение слайдера без изменения значения Dto и запускает прменение фильтра
        /// </summary>
        void SetValueUI(double value);

        /// <summary>
        /// Изменяет значение слайдера и Dto
        /// </summary>
        void SetValueModel(double value);

        /// <summary>
        /// The pixel type defaults to BgraAllZeroIfMatteIs255 when the caller does not give one.
        /// </summary>
        void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.BgraAllZeroIfMatteIs255);
    }
}
