/*
 * Render request flags, combined with bitwise OR. Each base member is a distinct bit from 0x01 to
 * 0x10000, and the rest are aliases of those bits or unions of two of them. A mask test therefore
 * matches every alias of the same bit.
 */
using System;

namespace Common.Infrastructure.Enums
{
	[Flags] public enum ProcessingRenderEnum
	{
		NoSpecialFlag       = 0,
		NoRender            = 0x01,
		RenderOriginal      = 0x02,
		RenderCurrentPart   = 0x04,
		RenderHistogram     = 0x08,
		CopyResultToZoom    = 0x10,
        RenderMask          = 0x20,
        RenderOnlyMask      = 0x40,
        FitToScreenResult   = 0x80,
		None = NoSpecialFlag,
		Original = RenderOriginal,
		Cancel = 0x100,
		Zoom = CopyResultToZoom,
		Histogram = RenderHistogram,
		HighReal = 0x200,
		HighNoRes = 0x400,
		PartZoom = RenderCurrentPart,
		UpdateOnly = 0x800,
		/// <summary>
		/// Equals 0x90, the FitToScreenResult and CopyResultToZoom bits. C# allows the reference to
		/// FitToScreen, which is declared further down.
		/// </summary>
		FitToScreenAndZoomWithAutoWhiteBalance = FitToScreen | Zoom,
		RenderOriginalWithWaitRender = RenderOriginal,
		HighFit = 0x1000,
		DoNotRender = NoRender,
		/// <summary>
		/// Equals 0x420, the HighNoRes and RenderMask bits together.
		/// </summary>
		HighNoResMask = HighNoRes | RenderMask,
		OnlySmoothMaskForBrush = RenderOnlyMask,
		FitToScreen = FitToScreenResult,
		MaskZoom = RenderOnlyMask,
		OnlyNonZoomedRender = 0x2000,
		ReturnHistogram = RenderHistogram,
		ReturnOriginalImage = RenderOriginal,
		RenderOriginalImage = RenderOriginal,
		ImageMaskOnly = RenderOnlyMask,
		NoRenderImage = NoRender,
		OnlyUpdateRect = 0x4000,
		Crop = 0x8000,
		CloneAndStamp = 0x10000,
	}
}
