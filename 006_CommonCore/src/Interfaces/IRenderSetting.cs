/*
 * Render input: render kind and result size are settable, flip-rotate state and logger read-only.
 */
using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Core.Interfaces {

	public interface IRenderSetting {
		ProcessingRenderEnum ProcessingRender { get; set; }
		Size ImageResultSize { get; set; }
		FlipRotateInfo FlipRotateInfo { get; }
		IRenderTimeLogger RenderLogger { get; }
	}
}
