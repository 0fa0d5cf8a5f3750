/*
 * Declares the brush operations offered for an image document: creating a brush controller for a
 * mode and layout, passing brush, mask and gradient settings, running a brush session through
 * start, stroke, finish, save or cancel, receiving masks, and freeing resources.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Services
{
	public interface IBrushService
	{
		uint IDLayer { get; }

		/// <summary>
		/// Callers that leave out modeReinit pass false.
		/// </summary>
		void CreateMiplBrushController(BrushServiceMode mode, IImageDocument document, ILayout layout, bool modeReinit = false);
		void SetBrushSetting(IImageDocument document, BrushSettingWrapper brushSetting);
		void SetMaskSetting(IImageDocument document, MaskSettingWrapper maskSetting);
		void ForceDensityFeatherApplying(IImageDocument document);
		void SetBrushMode(IImageDocument document, MiplWrapper.BrushModeEnum brushMode);

		/// <summary>
		/// This is the only asynchronous member here, so callers get a Task to await.
		/// </summary>
		Task StartBrushAsync(IImageDocument document);
		void FinishBrush(IImageDocument document);
		void SaveLinearGradient(IImageDocument document);
		void SaveRadialGradient(IImageDocument document);
		void SaveBrush(IImageDocument document);
		/// <summary>
		/// This SaveBrush overload also takes a custom layout name.
		/// </summary>
		void SaveBrush(string customLayoutName, IImageDocument document);
		void CancelBrush(IImageDocument document);
		/// <summary>
		/// The isPreview flag is given on each call.
		/// </summary>
		void ApplyLinearGradient(IImageDocument document, LinearGradientSettingWrapper setting, bool isPreview);
		void ApplyRadialGradient(IImageDocument document, RadialGradientSettingWrapper setting, bool isPreview);
		void Stroke(IImageDocument document, Point point);

		void StartReceiveMask(IImageDocument document);
		void StopReceiveMask(IImageDocument document);

		void FreeResources(IImageDocument document);
		void SetImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo);
		bool IsBrushExist();
	}
}
