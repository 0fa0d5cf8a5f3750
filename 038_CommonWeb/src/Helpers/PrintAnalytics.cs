/*
 * Sends print-mode analytics events, reusing ExportModeAnalyticsData with a label and an attribute
 * dictionary but never a photo id. Destinations, printer models, profile and signature settings
 * are reduced to fixed strings such as "none", "unknown", "on" and "off" before sending. The
 * public call-place constants are values for SendOpen, and GetProfileSource yields the source
 * label that SendIccProfileSelect takes.
 */
using Common.Enums.Analytics;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Print.Enums;
using Common.Infrastructure.Logics.Special;
using System;
using System.Collections.Generic;

namespace Common.Web.Helpers;

/// <summary>
/// Analytics for Printing Mode.
/// </summary>
public static class PrintAnalytics
{
   public const string CallPlaceFileMenu = "file_menu";
   public const string CallPlaceShortcut = "shortcut";
   public const string CallPlaceTopbar = "topbar";

   private const string None = "none";
   private const string Unknown = "unknown";
   private const string On = "on";
   private const string Off = "off";

   /// <param name="isFromCatalog">
   /// <c>true</c> when opened from the catalog, <c>false</c> when opened from the editor.
   /// </param>
   public static void SendOpen(string callPlace, bool isFromCatalog, int photosCount)
   {
      // Opening from the catalog and opening from the editor are separate events, and
      // source_screen repeats that distinction as "catalog" or "edit".
      Send(isFromCatalog ? AnalyticsEventsEnum.PrintModeOpenFromCatalog : AnalyticsEventsEnum.PrintModeOpen,
         appData: new Dictionary<string, object>
         {
            ["call_place"] = callPlace,
            ["source_screen"] = isFromCatalog ? "catalog" : "edit",
            ["photos_count"] = photosCount
         });
   }

   public static void SendStarted(
      PrintDestinations destination,
      string printerModel,
      int photosCount,
      int paperWidthMm,
      int paperHeightMm,
      bool isColorManaged,
      string profileSource,
      string profileName,
      bool isSoftProofingEnabled,
      SignatureTypes? signature)
   {
      var appData = new Dictionary<string, object>
      {
         ["printer_model"] = GetPrinterModel(destination, printerModel),
         ["photos_count"] = photosCount,
         ["paper_size"] = $"{Math.Min(paperWidthMm, paperHeightMm)}x{Math.Max(paperWidthMm, paperHeightMm)}",
         ["color_mode"] = isColorManaged ? "icc" : "printer_managed",
         // Both parameters are sent as "none" without ICC color management.
         ["profile_source"] = isColorManaged ? profileSource : None,
         ["icc_profile_name"] = isColorManaged ? profileName ?? string.Empty : None,
         ["soft_proofing"] = isSoftProofingEnabled ? On : Off,
         ["signature"] = signature.HasValue ? GetSignatureType(signature.Value) : Off
      };

      // The mapped destination is the event label, while everything else goes in the attributes.
      Send(AnalyticsEventsEnum.PrintModeStarted, GetDestination(destination), appData);
   }

   public static void SendComplete(PrintDestinations destination, int photosCount, int photosFailed) =>
      Send(AnalyticsEventsEnum.PrintModeComplete, GetDestination(destination),
         new Dictionary<string, object>
         {
            ["photos_count"] = photosCount,
            ["photos_failed"] = photosFailed
         });

   /// <summary>
   /// Here the failure reason is the label, so the destination moves into an attribute instead.
   /// </summary>
   public static void SendFailed(ExportFailReasonEnum reason, PrintDestinations destination) =>
      Send(AnalyticsEventsEnum.PrintModeFailed, reason.GetDescription(),
         new Dictionary<string, object> { ["destination"] = GetDestination(destination) });

   /// <summary>
   /// Profile source label: standard, database, built_in or custom.
   /// </summary>
   public static string GetProfileSource(bool isWorkingSpace, bool isCustom, bool isRecommended)
   {
      // The checks are ordered: a working-space profile is "standard" even if it is also
      // recommended or custom, and a recommended one is "database" even if it is custom.
      if (isWorkingSpace)
      {
         return "standard";
      }

      if (isRecommended)
      {
         return "database";
      }

      return isCustom ? "custom" : "built_in";
   }

   /// <summary>
   /// ICC profile selection, with the profile source as the event label.
   /// </summary>
   /// <param name="profileSource">standard, database, built_in or custom.</param>
   public static void SendIccProfileSelect(string profileSource, string profileName,
      PrintDestinations destination, string printerModel) =>
      Send(AnalyticsEventsEnum.PrintModeIccProfileSelect, profileSource, new Dictionary<string, object>
      {
         ["icc_profile_name"] = profileName ?? string.Empty,
         ["printer_model"] = GetPrinterModel(destination, printerModel)
      });

   public static void SendSoftProofingToggle(bool isEnabled) =>
      Send(AnalyticsEventsEnum.PrintModeSoftProofingToggle, isEnabled ? On : Off);

   /// <summary>
   /// The label records the direction of the change, and the attribute holds the lowercased
   /// signature type.
   /// </summary>
   public static void SendSignature(bool isAdded, SignatureTypes type) =>
      Send(AnalyticsEventsEnum.PrintModeSignature, isAdded ? "added" : "removed",
         new Dictionary<string, object> { ["signature_type"] = GetSignatureType(type) });

   /// <summary>
   /// Order-print button click. <paramref name="isFromCatalog"/> true is the catalog button,
   /// false is the edit button.
   /// </summary>
   public static void SendOrderPrintClick(bool isFromCatalog) =>
      Send(isFromCatalog ? AnalyticsEventsEnum.PrintModeOrderPrintClickFromCatalog
                         : AnalyticsEventsEnum.PrintModeOrderPrintClickFromEditor);

   private static void Send(
      AnalyticsEventsEnum analyticsEvent,
      string label = null,
      Dictionary<string, object> appData = null) =>
      Analytics.Send(analyticsEvent, new ExportModeAnalyticsData(label, appData));

   /// <summary>
   /// Only Pdf and Jpeg get their own labels; every other destination is reported as "printer".
   /// </summary>
   private static string GetDestination(PrintDestinations destination) => destination switch
   {
      PrintDestinations.Pdf => "pdf",
      PrintDestinations.Jpeg => "jpeg",
      _ => "printer"
   };

   private static string GetPrinterModel(PrintDestinations destination, string printerModel)
   {
      // Any destination other than Printer reports "none" as its model, and a printer with a null
      // or blank model name reports "unknown".
      if (destination != PrintDestinations.Printer)
      {
         return None;
      }

      return string.IsNullOrWhiteSpace(printerModel) ? Unknown : printerModel;
   }

   private static string GetSignatureType(SignatureTypes type) => type.ToString().ToLowerInvariant();
}
