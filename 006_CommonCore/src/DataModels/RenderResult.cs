/*
 * Holds the result of one render: the ID and the time logger are fixed at construction, while the
 * images, the histogram generator and the processing kind can be set and are filled in afterwards.
 */
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Core.DataModels
{
    /// <summary>
    /// What one render produced, filled in by the processing that ran it.
    /// </summary>
    public class RenderResult : IRenderResult
    {
        public RenderResult(long renderID, IRenderTimeLogger timeLogger)
        {
            RenderID = renderID;
            TimeLogger = timeLogger;
        }

        /// <summary>
        /// Until they are set, the three images and the histogram generator are null and both enums
        /// hold their default value.
        /// </summary>
        public ImageVary ImageOriginal { get; set; }
        public ImageVary ImageCurrent { get; set; }
        public ImageVary ImagePreview { get; set; }
        public IHistogramGenerator HistogramGenerator { get; set; }
        public ProcessingTypeEnum ProcessingType { get; set; }
        public ProcessingRenderEnum ProcessingRender { get; set; }
        public long RenderID { get; }
        public IRenderTimeLogger TimeLogger { get; }
    }
}
