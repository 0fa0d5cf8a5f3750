/*
 * Output of one render: original, current and preview images, histogram generator, producing
 * pipeline type and render kind, render id and time logger.
 */
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Loggers;
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IRenderResult {
		ImageVary ImageOriginal { get; }
		ImageVary ImageCurrent { get; }
		ImageVary ImagePreview { get; }
		IHistogramGenerator HistogramGenerator { get; }
		ProcessingTypeEnum ProcessingType { get; }
		ProcessingRenderEnum ProcessingRender { get; }
		long RenderID { get; }
		IRenderTimeLogger TimeLogger{get;}
	}
}
