/*
 * Turns export-mode user actions and results into analytics events, each built from an optional
 * label, an optional attribute dictionary and an optional photo id. Every event goes through one
 * private Send into Analytics.Send. Enum values are turned into lowercase or snake_case strings,
 * or into their descriptions, so the attributes share one vocabulary.
 */
using Common.Enums.Analytics;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Logics.Special;
using Common.ImageProcessing.Primitives;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Common.Web.Helpers;

/// <summary>
/// Analytics for Export Mode.
/// </summary>
public static class ExportModeAnalytics
{
   private const string WatermarkOff = "off";

   public static void SendOpen(ExportCallPlaceEnum callPlace, int photosCount)
   {
      Send(AnalyticsEventsEnum.ExportModeOpen, appData: new Dictionary<string, object>
      {
         ["call_place"] = callPlace.GetDescription(),
         ["photos_count"] = photosCount
      });
   }

   public static void SendQueueRemove(ExportQueueRemoveSourceEnum source, int photosCount, string photoId)
   {
      // The removal source is the label, while the remaining photo count and the removed photo's
      // id travel as an attribute and as the photo id.
      Send(AnalyticsEventsEnum.ExportModeQueueRemove, source.GetDescription(),
         new Dictionary<string, object> { ["photos_count"] = photosCount },
         photoId);
   }

   public static void SendWatermarkEnable(SignatureTypes type) =>
      Send(AnalyticsEventsEnum.ExportModeWatermarkEnable, type.ToString().ToLowerInvariant());

   public static void SendWatermarkImport() =>
      Send(AnalyticsEventsEnum.ExportModeWatermarkImport);

   public static void SendWatermarkPosition(SignatureAlignments alignment)
   {
      // The analytics vocabulary uses "center", the enum member is "Centre".
      var label = alignment == SignatureAlignments.Centre
         ? "center"
         : ToSnakeCase(alignment.ToString());

      Send(AnalyticsEventsEnum.ExportModeWatermarkPosition, label);
   }

   /// <summary>
   /// Slider values are rounded to whole numbers with Math.Round's default to-even rule, so 2.5
   /// sends 2 and 3.5 sends 4.
   /// </summary>
   public static void SendWatermarkAdjust(ExportWatermarkControlEnum control, double value) =>
      SendWatermarkAdjustValue(control, (int)Math.Round(value));

   public static void SendWatermarkAdjust(SignatureBlendModes blendMode) =>
      SendWatermarkAdjustValue(ExportWatermarkControlEnum.BlendMode, ToSnakeCase(blendMode.ToString()));

   public static void SendWatermarkAdjust(SignatureColors color) =>
      SendWatermarkAdjustValue(ExportWatermarkControlEnum.Color, color.ToString().ToLowerInvariant());

   /// <summary>
   /// A null font name is sent as an empty string, so the value attribute is always present.
   /// </summary>
   public static void SendWatermarkAdjust(string fontFamilyName) =>
      SendWatermarkAdjustValue(ExportWatermarkControlEnum.FontName, fontFamilyName ?? string.Empty);

   /// <summary>
   /// Value for the <c>watermark</c> attribute of the started event: "off" for a native raw
   /// export or a disabled watermark, otherwise the watermark type.
   /// </summary>
   public static string GetWatermarkValue(FileFormats format, bool isEnabled, SignatureTypes type)
   {
      // A native raw export reports "off" even when a watermark is enabled, because the format
      // check comes first.
      return format == FileFormats.NativeRaw || !isEnabled
         ? WatermarkOff
         : GetWatermarkType(type);
   }

   public static void SendStarted(int photosCount, FileFormats format, string watermark) =>
      Send(AnalyticsEventsEnum.ExportModeStarted, appData: new Dictionary<string, object>
      {
         ["photos_count"] = photosCount,
         ["format"] = GetFormat(format),
         ["watermark"] = watermark
      });

   public static void SendSuccess(string photoId, FileFormats format, ResizeTypes resizeType,
      SharpenTypes sharpen, ColorSpaces colorSpace)
   {
      // The format is always sent; resize, sharpen and color space are added only for formats
      // other than native raw, so a native raw success carries just the format.
      var appData = new Dictionary<string, object> { ["Format"] = GetFormat(format) };
      if (format != FileFormats.NativeRaw)
      {
         appData["Resize"] = GetResize(resizeType);
         appData["Sharpen"] = sharpen.ToString();
         appData["color_space"] = colorSpace.ToString();
      }

      Send(AnalyticsEventsEnum.ExportModeSuccess, appData: appData, photoId: photoId);
   }

   public static void SendFailed(string photoId, ExportFailReasonEnum reason, FileFormats format) =>
      Send(AnalyticsEventsEnum.ExportModeFailed, reason.GetDescription(),
         new Dictionary<string, object> { ["format"] = GetFormat(format) },
         photoId);

   public static void SendComplete(int photosCount, int photosFailed, int durationSec, FileFormats format) =>
      Send(AnalyticsEventsEnum.ExportModeComplete, appData: new Dictionary<string, object>
      {
         ["photos_count"] = photosCount,
         ["photos_failed"] = photosFailed,
         ["duration_sec"] = durationSec,
         ["format"] = GetFormat(format)
      });

   public static void SendCancelExporting(int photosCount, int photosExported) =>
      Send(AnalyticsEventsEnum.ExportModeCancelExporting, appData: new Dictionary<string, object>
      {
         ["photos_count"] = photosCount,
         ["photos_exported"] = photosExported
      });

   public static void SendPostAction(ExportPostActionEnum action) =>
      Send(AnalyticsEventsEnum.ExportModePostAction, action.GetDescription());

   public static void SendClose(ExportCloseReasonEnum reason) =>
      Send(AnalyticsEventsEnum.ExportModeClose, reason.GetDescription());

   /// <summary>
   /// All watermark adjustments share one event: the control's description is the label, and the
   /// value, a number or a string, sits under "value".
   /// </summary>
   private static void SendWatermarkAdjustValue(ExportWatermarkControlEnum control, object value) =>
      Send(AnalyticsEventsEnum.ExportModeWatermarkAdjust, control.GetDescription(),
         new Dictionary<string, object> { ["value"] = value });

   /// <summary>
   /// Single exit point for every event in this class; any part a caller omits stays null in the
   /// data object.
   /// </summary>
   private static void Send(AnalyticsEventsEnum analyticsEvent, string label = null,
      Dictionary<string, object> appData = null, string photoId = null) =>
      Analytics.Send(analyticsEvent,
         new ExportModeAnalyticsData(label, appData, photoId));

   private static string GetWatermarkType(SignatureTypes type) => type.ToString().ToLowerInvariant();

   private static string GetFormat(FileFormats format) => format.ToString().ToLowerInvariant();

   /// <summary>
   /// Spells out each listed resize type; any other value reports "Unknown" rather than failing.
   /// </summary>
   private static string GetResize(ResizeTypes resizeType) => resizeType switch
   {
      ResizeTypes.Original => "Original",
      ResizeTypes.LongEdge => "LongEdge",
      ResizeTypes.ShortEdge => "ShortEdge",
      ResizeTypes.Dimensions => "Dimensions",
      _ => "Unknown"
   };

   /// <summary>
   /// Inserts an underscore before each capital preceded by a lowercase letter or digit, then
   /// lowercases, so "BottomRight" becomes "bottom_right", while a run of capitals such as "RGB"
   /// becomes "rgb" with no underscores.
   /// </summary>
   private static string ToSnakeCase(string value) =>
      Regex.Replace(value, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant();
}
