using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Filters.Interfaces
{
    /// <summary>
    /// Filter model whose parameter changes are either previews, which record no history, or
    /// committed changes, where saveToHistory decides whether an undo step is kept. The preview
    /// methods take the new value directly. SetOptionalData takes no new value, so the data must
    /// already be set on effectData.
    /// </summary>
    public interface IFilterModel
    {
        /// <summary>
        /// Добавляет фильтр в модель документа, если он состоит из нескольких последовательных эффектов,
        /// то добавляет все фильтры из последовательности
        /// </summary>
        void AddToDocumentIfNeed();

        /// <summary>
        /// Временно (без истории) изменяет параметр конкретного эффекта
        /// </summary>
        void PreviewSetEffectParameter(IEffectDTO effectData, double value, OverlayPixelsTypeEnum pixelsType);

        /// <summary>
        /// Временно (без истории) изменяет дополнительный параметр конкретного эффекта
        /// </summary>
        void PreviewSetOptionalData(IEffectDTO effectData, object newOptionalData);

        /// <summary>
        /// Изменяет параметр конкретного эффекта
        /// </summary>
        void SetEffectParameter(IEffectDTO effectData, double value, bool saveToHistory);

        /// <summary>
        /// Изменяет дополнительный параметр конкретного эффекта
        /// </summary>
        void SetOptionalData(IEffectDTO effectData, bool saveToHistory);

        /// <summary>
        /// Изменяет сразу несколько параметров эффектов; previousParameters - прежние значения для истории
        /// </summary>
        void SetEffectParameters(Dictionary<IEffectDTO, double> parameters, Dictionary<IEffectDTO, double> previousParameters, bool isPreview);

        /// <summary>
        /// Делает фильтр по умолчанию
        /// </summary>
        void Reset(bool saveToHistory);

        /// <summary>
        /// Возвращает <seealso cref="IFilterDTO"/> общей модели фильтра
        /// </summary>
        IFilterDTO GetDTO();
    }
}
