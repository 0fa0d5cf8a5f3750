using System;

namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// These flags combine bitwise; NoSpecialFlag (0) means no flag is set.
	/// </summary>
	[Flags] public enum ProcessingRenderEnum
	{
		NoSpecialFlag       = 0,
		NoRender            = 0x01,
		RenderOriginal      = 0x02,
		RenderCurrentPart   = 0x04,
		RenderHistogram     = 0x08,
		CopyResultToZoom    = 0x10,
        /// <summary>
        /// The mask flags 0x20 and 0x40 are separate bits and can be combined with the render flags
        /// above.
        /// </summary>
        RenderMask          = 0x20,
        RenderOnlyMask      = 0x40,
        FitToScreenResult   = 0x80,
		None,
		Original,
		Cancel,
		Zoom,
		Histogram,
		HighReal,
		HighNoRes,
		PartZoom,
		UpdateOnly,
		FitToScreenAndZoomWithAutoWhiteBalance,
		RenderOriginalWithWaitRender,
		HighFit,
		DoNotRender,
		HighNoResMask,
		OnlySmoothMaskForBrush,
		FitToScreen,
		MaskZoom,
		OnlyNonZoomedRender,
		ReturnHistogram,
		ReturnOriginalImage,
		RenderOriginalImage,
		ImageMaskOnly,
		NoRenderImage,
		OnlyUpdateRect,
		Crop,
		CloneAndStamp,
	}
}
