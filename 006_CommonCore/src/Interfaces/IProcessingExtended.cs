/*
 * Extends IProcessing with the edits a document pipeline needs. It builds a layer tree of image,
 * adjustment and filter layers. It sets effect parameters, opacity, blend mode and enabled state,
 * and renders. Further groups cover processor copies, brush strokes, clone and stamp, gradients,
 * orientation, transforms, masks, pixel overlays, erase, export and canvas size. Brush and
 * clone-and-stamp work each expose controller creation, settings and mode, start, stroke, and
 * finish or cancel calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Processing;
using MiplWrapper;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Interfaces {
	public interface IProcessingExtended : IProcessing, IDisposable {
		/// <summary>
		/// The second overload places the new adjustment layer after the layer given by
		/// insertAfterId.
		/// </summary>
		void AddAdjustmentLayer(uint idLayer);
		void AddAdjustmentLayer(uint idLayer, uint insertAfterId);
		void SetImageAsOriginal(MiplImageData miplImage);
		void AddImageLayer(IMiplImage miplImage, uint idLayer);
		void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation);
		/// <summary>
		/// This AddImageLayer overload adds AddLayerParameters to the plain form.
		/// </summary>
		void AddImageLayer(IMiplImage miplImage, uint idLayer, AddLayerParameters parameters);
		/// <summary>
		/// Filter layers always go under a parent layer, either at the default spot or as its first
		/// child.
		/// </summary>
		void AddFilterLayer(uint idParentLayer, uint idLayer);
		void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer);
		void RemoveLayer(uint idLayer);
		void RemoveFilter(uint idFilter);
		void AddEffect(IMiplImage image, uint idLayer, uint idEffect, string nameEffect);
		void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value);
		void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData);
		void SetEffectContext(Dictionary<uint, IMiplImage> pairs);
		void RemoveEffect(uint idLayer, uint idEffect);
		List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect);
		/// <summary>
		/// Layers and filters move relative to another id, not to an index; GetLayerPosition
		/// returns the position as an int.
		/// </summary>
		void MoveLayer(uint idLayer, uint idMovedOver);
		void MoveFilter(uint idFilter, uint idMovedOver);
		int GetLayerPosition(uint idLayer);
		void ResetFilterParameters(uint idFilter);
		void RemoveAllAboveLayer(uint idLayer);
		bool IsLayerEnabled(uint idLayer);
		bool IsLayerNeedBlend(uint idLayer);
		bool IsLayerHasSky(uint idLayer);
		bool IsLayerHasSkin(uint idLayer);
		bool IsLayerHasPortrait(uint idLayer);
		void SetLayerEnabled(uint idLayer, bool enabled);
		void SetLayerOpacity(uint idLayer, float opacity);
		void SetFiltersAmount(uint idLayer, float amount);
		uint GetLayerLevel(uint idLayer);
		float GetLayerOpacity(uint idLayer);
		void SetBlendMode(uint layerID, MiplBlendMode blendMode);
		/// <summary>
		/// Current image by target Size; a second overload takes a full RenderSetting.
		/// </summary>
		IMiplImage GetCurrentImage(Size size);
		IMiplImage GetCurrentCroppedImage();
		void ClearCache();
		void SetCropDescription(ICropAdjustment cropAdjustment);

		/// <summary>
		/// The pipeline's MiplImageProcessor can be replaced or copied; the preview copy takes a
		/// list of effect names not to render.
		/// </summary>
		void SetMiplProcessor(MiplImageProcessor processor);
		MiplImageProcessor CopyMiplImageProcessor();
		MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames);
		CopyProcessorData GetLooksProcessor(Size looksPreviewsFitSize);
		/// <summary>
		/// Render takes an operation id with the settings for this render.
		/// </summary>
		IRenderResult Render(long operationID, RenderSetting renderSetting);
		/// <summary>
		/// While render is disabled, Render produces no result.
		/// </summary>
		void DisableRender();
		void ResumeRender();
		void ShowMaskLayerInResult(uint idLayer);
		/// <summary>
		/// Brush sequence: CreateMiplBrushController for a layer, brush, mask and mode settings,
		/// StartBrush, Stroke with one point or a list, then FinishBrush or CancelBrush.
		/// </summary>
		void CreateMiplBrushController(uint idLayer);
		void SetBrushSetting(BrushSettingWrapper brushSetting);
		void SetMaskSetting(MaskSettingWrapper brushSetting);
		void ForceDensityFeatherApplying();
		void SetBrushMode(BrushModeEnum brushMode);
		void StartBrush();
		void Stroke(Point point);
		void Stroke(List<Point> points);
		void FinishBrush();
		void CancelBrush();
		void ResetBrush();
		void SetLayerNeedReblend(uint layerID);

		/// <summary>
		/// Clone and stamp: Prepare returns an image, either whole or for a processing rectangle
		/// and result size with optional crop. The controller then takes clone and stamp points,
		/// strokes and previews. GetCloneAndStampFullResult returns the final image.
		/// </summary>
		IMiplImage PrepareCloneAndStamp();
		IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop);
		void CreateMiplCloneAndStampController(uint idLayer);
		void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting);
		void SetCloneAndStampBrushMode(BrushModeEnum brushMode);
		void SetClonePoint(Point point);
		void SetStampPoint(Point point);
		void StartCloneAndStampBrush();
		void StrokeCloneAndStamp(Point point);
		void PreviewCloneAndStamp(Point point);
		void CancelPreviewCloneAndStamp();
		void FinishCloneAndStampBrush();
		void CancelCloneAndStampBrush();
		void ResetCloneAndStampBrush();
		IMiplImage GetCloneAndStampFullResult();

		/// <summary>
		/// Each gradient call takes its settings and an isPreview flag.
		/// </summary>
		void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview);
		void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview);

		void SetImageOrientation(ImageOrientationEnum imageOrientationEnum);

		/// <summary>
		/// Prepares a transform for one layer from foreground and background processor settings and
		/// a flip-rotate state. The matrix calls then set it, or read it back as a nullable Matrix.
		/// </summary>
		TransformImages PrepareTransform(uint layerID,
			ImageProcessorSettingsWrapper foregroundSettings,
			ImageProcessorSettingsWrapper backgroundSettings,
			Infrastructure.Models.FlipRotate.FlipRotateInfo flipRotateInfo);
		void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform);
		Matrix? GetTransformMatrix(uint idLayer, bool matrixForDoc);

		/// <summary>
		/// GetMask returns the mask as a byte list, and SetMask takes one back as compressedMask.
		/// Clear, remove, fill, invert, copy and paste act on a layer in place.
		/// </summary>
		List<byte> GetMask(uint layerID);
		void SetMask(uint layerID, List<byte> compressedMask);
		void ClearMask(uint layerID);
		void RemoveMask(uint layerID);
		void FillMask(uint layerID);
		void CreateMaskWithSize(uint layerID, float value);
		void InvertMask(uint layerID);
		void CopyMask(uint layerID);
		void PasteMask(uint layerID);
		BitmapSource GetMaskThumbnail(uint idLayer, Infrastructure.Models.FlipRotate.FlipRotateInfo flipRotateInfo);

		void SetShowHotPixels(bool show);
		void SetShowColdPixels(bool show);
		void SetOverlayPixelsType(OverlayPixelsTypeEnum pixelsType);

		MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID);

		/// <summary>
		/// Erase follows the clone-and-stamp pattern: PrepareErase returns the image to work on.
		/// Erase then runs the chosen inpaint method on a layer, with an optional progress delegate
		/// that defaults to null.
		/// </summary>
		IMiplImage PrepareErase();
		IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop);
		IMiplImage Erase(uint operateOnLayerID, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate? progress = null);
		IMiplMaskImage GetLuminosityMask();
		void SetMask(uint layerId, IMiplMaskImage mask);
		void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings);
		/// <summary>
		/// The second ExportImage overload also takes a list of layers.
		/// </summary>
		void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers);


		void SetBrushImageOrientation(ImageOrientationEnum imageOrientation);

		bool GetCanAbortRendering();
		void AbortProcessing();
		/// <summary>
		/// Receives the old canvas size and the texture layers.
		/// </summary>
		void ChangeCanvasSize(Size oldCanvasSize, List<ILayer> textureLayers);
		IMiplImage GetCurrentImage(RenderSetting renderSetting);
		List<IMiplParameter> GetSuggestedParameters(uint idLayer, uint idEffect);
		void SetParameterOptionalData(uint adjustmentLayerId, uint effectId, Dictionary<string, object> parameters);
		float GetAutoHorizonAngle();
		/// <summary>
		/// The aspect is given as two floats, for example 3 and 2 for a 3:2 ratio.
		/// </summary>
		Rect GetAutoCropRect(float aspectX, float aspectY);
	}
}
