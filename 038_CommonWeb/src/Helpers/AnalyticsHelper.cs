/*
 * Turns application events into flat string dictionaries and sends them to statistics endpoints.
 * The public SendAnalyticsAsync returns false at once when analytics are off, except for the
 * AnalyticsSetting event. Otherwise it picks a URL from UrlManager and builds the payload with one
 * of the private builders. Most builders fix the Screen and Category texts and pass them to
 * GetAnalyticsData, which adds the user, client, date and version fields. The caller then appends
 * Photo_id and isTrial and hands the dictionary to the virtual transport overload, which reports
 * success only when the server's result is SuccessfullyValidated.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Plugin;
using Common.Plugin.Enums;
using Common.Settings;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Stateless apart from its two injected dependencies, so a single instance can serve repeated
    /// calls. Each call builds a new dictionary.
    /// </summary>
    public class AnalyticsHelper: IAnalyticsHelper
    {
        /// <summary>
        /// Hardware source for the UID field that every GetAnalyticsData payload carries, and for
        /// all fields of the hardware payload.
        /// </summary>
        private readonly IHardwareHelper _hardwareHelper;

        /// <summary>
        /// Set by Unity property injection after the constructor runs. SendAnalyticsAsync reads it
        /// before anything else, so calling it on an instance built without the container throws
        /// NullReferenceException.
        /// </summary>
        [Dependency]
        public IInstallerSettings InstallerSettings { get; set; }

        /// <summary>
        /// Only the hardware helper comes through the constructor. InstallerSettings arrives later
        /// through property injection.
        /// </summary>
        public AnalyticsHelper(IHardwareHelper hardwareHelper)
        {
            _hardwareHelper = hardwareHelper;
        }


        /// <summary>
        /// Maps analyticsEvent to a URL and payload through the switch, then adds the shared
        /// trailing keys and sends. This method is not async, so exceptions thrown while the
        /// payload is built reach the caller directly instead of a faulted Task. An event with no
        /// case leaves the default URL and an empty dictionary, so only isTrial, and Photo_id when
        /// given, are sent. additionalData is read per case: a bool, int, TimeSpan, enum, string or
        /// tuple, and a value of the wrong type mostly yields an empty label or value.
        /// </summary>
        public Task<bool> SendAnalyticsAsync(AnalyticsEventsEnum analyticsEvent, object additionalData = null, string photoId = "")
        {
            // The AnalyticsSetting event passes this gate even when analytics are disabled, so a
            // change to the tracking setting is still reported. Every other event returns a
            // completed false Task without any network call.
            if (InstallerSettings.IsAnalyticsDisabled && analyticsEvent != AnalyticsEventsEnum.AnalyticsSetting)
            {
                return Task.FromResult(false);
            }

            // Default endpoint for ordinary events. Only the HardwareStatistic, FirstTrial and
            // Activation cases replace it.
            var url = UrlManager.Instance.GetUrlStatisticEvents();
            // Starts empty and each handled case replaces it. The empty one is sent only for
            // events without a case.
            var dict = new Dictionary<string, string>();

            // These locals start as empty strings, so a case that never assigns label sends an
            // empty Label, for example TopmenuEditSingleImage.
            var screen = string.Empty;
            var category = string.Empty;
            var action = string.Empty;
            var label = string.Empty;
            var value = string.Empty;
            var appData = string.Empty;

            switch (analyticsEvent)
            {
                case AnalyticsEventsEnum.AppTrialLaunched:
                    // A null or non-bool additionalData counts as false and reports "Full Version
                    // Started".
                    var isTrial = additionalData is bool && (bool)additionalData;
                    action = isTrial ? "Trial Version Started" : "Full Version Started";
                    // label is still empty here, so this launch event carries no label.
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;
                case AnalyticsEventsEnum.AppLaunched:
                    action = "App Launched";
                    // The label describes how the app was started: standalone or inside a host
                    // plugin.
                    label = GetAppLaunchedLabel();
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;
                case AnalyticsEventsEnum.AppLaunchTime:
                    action = "Launch End";
                    label = "Time";
                    if (additionalData is TimeSpan)
                    {
                        // The fractional part of the milliseconds is cut off by the int cast.
                        // 1234.7 ms becomes "1234". A non-TimeSpan argument leaves value empty,
                        // and GetAnalyticsData then omits the Value key.
                        value = ((int)((TimeSpan)additionalData).TotalMilliseconds).ToString();
                    }
                    dict = GetAnalyticsDataAtLaunch(action, label, value);
                    break;
                case AnalyticsEventsEnum.AppLaunchImageMode:
                    action = "Image mode on Launch";
                    if (additionalData is ViewModesEnum)
                    {
                        var viewmode = (ViewModesEnum)additionalData;
                        // Any view mode other than Gallery is reported as "Single Image". A
                        // non-ViewModesEnum argument leaves the label empty.
                        label = viewmode == ViewModesEnum.Gallery ? "Gallery" : "Single Image";
                    }
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;
                case AnalyticsEventsEnum.AppLaunchImageQuantity:
                    action = "Image in library";
                    label = "Quantity";
                    // The quantity is sent only when the argument is a boxed int. Otherwise the
                    // Value key is left out.
                    if (additionalData is int)
                    {
                        var quantity = (int)additionalData;
                        value = quantity.ToString();
                    }
                    dict = GetAnalyticsDataAtLaunch(action, label, value);
                    break;
                case AnalyticsEventsEnum.AppLaunchLocale:
                    action = "Locale at launch";
                    // A missing or non-string locale becomes an empty label rather than null.
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataAtLaunch(action, label);
                    break;
                case AnalyticsEventsEnum.HardwareStatistic:
                    // Hardware statistics go to a separate endpoint with a payload that has no
                    // Date, Version, Screen or Category fields.
                    url = UrlManager.Instance.GetUrlStatisticOnHardware();
                    dict = GetAnalyticsDataHardware();
                    break;
                case AnalyticsEventsEnum.FirstTrial:
                    url = UrlManager.Instance.GetUrlStatisticOnFirstTrial();
                    // The first-trial payload carries only the client id, plus the isTrial key
                    // added below.
                    dict = new Dictionary<string, string>
                           {
                               { "id", ApplicationHelper.ClientId },
                           };
                    break;
                case AnalyticsEventsEnum.Activation:
                    url = UrlManager.Instance.GetUrlStatisticOnActivation();
                    // A null or non-string argument sends an empty email field.
                    var email = additionalData as string ?? string.Empty;
                    dict = new Dictionary<string, string>
                           {
                               { "id", ApplicationHelper.ClientId },
                               { "email", email },
                           };
                    break;
                case AnalyticsEventsEnum.OnboardingLaunched:
                // All these onboarding events share one screen and category. Only the action text,
                // looked up per event, tells them apart.
                case AnalyticsEventsEnum.OnboardingGetStartedClicked:
                case AnalyticsEventsEnum.OnboardingAddFolderClicked:
                case AnalyticsEventsEnum.OnboardingEditImageClicked:
                case AnalyticsEventsEnum.OnboardingSupportedCatalogClicked:
                case AnalyticsEventsEnum.OnboardingModifyCatalogClicked:
                case AnalyticsEventsEnum.Onboarding2ScreenPassed:
                case AnalyticsEventsEnum.Onboarding3ScreenPassed:
                case AnalyticsEventsEnum.Onboarding4ScreenPassed:
                case AnalyticsEventsEnum.Onboarding5ScreenPassed:
                case AnalyticsEventsEnum.Onboarding6ScreenPassed:
                case AnalyticsEventsEnum.Onboarding7ScreenPassed:
                case AnalyticsEventsEnum.Onboarding8ScreenPassed:
                case AnalyticsEventsEnum.OnboardingLetsGoClicked:
                    screen = "Onboarding";
                    category = "Onboarding";
                    action = GetOnboardingAction(analyticsEvent);
                    dict = GetAnalyticsData(screen, category, action);
                    break;
                case AnalyticsEventsEnum.OnboardingSyncAdjustments:
                    action = "Sync Adjustments";
                    // The adjustment count travels as Value only when additionalData is an int.
                    dict = GetAnalyticsDataAdjustments(action, additionalData);
                    break;
                case AnalyticsEventsEnum.OnboardingCopyPasteAdhustments:
                    action = "Copy/Paste Adhustments";
                    dict = GetAnalyticsDataAdjustments(action, additionalData);
                    break;
                case AnalyticsEventsEnum.OnboardingResetAdjustments:
                    action = "Reset Adjustments";
                    dict = GetAnalyticsDataAdjustments(action, additionalData);
                    break;
                case AnalyticsEventsEnum.EditPanelExportToImage:
                case AnalyticsEventsEnum.ExportToImageTapQuantity:
                    screen = "Edit Image Screen";
                    category = "Global";
                    // The two export events differ only in action text. Both report the int
                    // quantity as Value.
                    action = analyticsEvent == AnalyticsEventsEnum.EditPanelExportToImage ? "Exported To Image" : "Export To Image Tap";
                    label = "Quantity";
                    if (additionalData is int)
                    {
                        var quantity = (int)additionalData;
                        value = quantity.ToString();
                    }
                    dict = GetAnalyticsData(screen, category, action, label, value);
                    break;
                case AnalyticsEventsEnum.ExportShareReview:
                    // All export-share outcomes use the fixed Export-Share action. The destination
                    // or outcome goes in the label.
                    label = "Share to Mail";
                    dict = GetAnalyticsDataExportShare(label);
                    break;
                case AnalyticsEventsEnum.ExportShareSmugmug:
                    label = "Share to SmugMug";
                    dict = GetAnalyticsDataExportShare(label);
                    break;
                case AnalyticsEventsEnum.ExportShare500px:
                    label = "Share to 500px";
                    dict = GetAnalyticsDataExportShare(label);
                    break;
                case AnalyticsEventsEnum.ExportShareExport:
                    label = "Export";
                    dict = GetAnalyticsDataExportShare(label);
                    break;
                case AnalyticsEventsEnum.ExportShareCancel:
                    label = "Cancel";
                    dict = GetAnalyticsDataExportShare(label);
                    break;
                case AnalyticsEventsEnum.PresetsPresetSelected:
                case AnalyticsEventsEnum.PresetsPresetCategorySelected:
                    screen = "Edit Image Screen";
                    category = "Presets Panel";
                    action = analyticsEvent == AnalyticsEventsEnum.PresetsPresetSelected ? "Preset Selected" : "Presets Category Selected";
                    // The preset or category name becomes the label. A non-string argument gives
                    // an empty label.
                    var presetName = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsData(screen, category, action, presetName);
                    break;
                case AnalyticsEventsEnum.TopmenuImageMode:
                    action = "Image mode selected";
                    if (additionalData is NavigationToViewEnum)
                    {
                        var navigation = (NavigationToViewEnum)additionalData;
                        // IndividualEdits maps to "Gallery" and Image to "Single Image". Any other
                        // navigation target, or a non-enum argument, gives an empty label.
                        label = navigation == NavigationToViewEnum.IndividualEdits ? "Gallery" : navigation == NavigationToViewEnum.Image ? "Single Image" : string.Empty;
                    }
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuEditSingleImage:
                    action = "Edit Single Image";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuAddFolder:
                    action = "Add folder";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuImportImages:
                    action = "Import Images";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuExportShare:
                    action = "Export-Share";
                    label = "Open Export Menu";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuOpenImage:
                case AnalyticsEventsEnum.TopmenuOpenImageRaw:
                    action = "Open Image";
                    // TopmenuOpenImage is reported as "non-RAW", and its RAW twin as "RAW".
                    label = analyticsEvent == AnalyticsEventsEnum.TopmenuOpenImage ? "non-RAW" : "RAW";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuBatchProcessingProcessed:
                case AnalyticsEventsEnum.TopmenuBatchProcessingCanceled:
                    action = "Batch Processing";
                    label = analyticsEvent == AnalyticsEventsEnum.TopmenuBatchProcessingProcessed ? "Processed" : "Canceled";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.CropRotateFlipHorizontally:
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Flip Horizontal");
                    break;
                case AnalyticsEventsEnum.CropRotateFlipVertically:
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Flip Vertical");
                    break;
                case AnalyticsEventsEnum.CropRotateRotate:
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Rotate");
                    break;
                case AnalyticsEventsEnum.CropRotateAspectRotate:
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Aspect Rotate");
                    break;
                case AnalyticsEventsEnum.CropRotateReset:
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Reset");
                    break;
                case AnalyticsEventsEnum.CropRotateApply:
                    // A null argument sends no appData key, because GetAnalyticsData drops empty
                    // appData.
                    if (additionalData != null)
                    {
                        // The argument's ToString is wrapped into a one-field JSON object by
                        // concatenation. An argument whose text is 16:9 yields {"Aspect
                        // Ratio":"16:9"}.
                        appData = "{\"Aspect Ratio\":\"" + (additionalData?.ToString()) + "\"}";
                    }
                    
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Apply", appData: appData);
                    break;
                case AnalyticsEventsEnum.CropRotateCancel:
                    dict = GetAnalyticsDataEditPanel("Crop & Rotate", "Cancel");
                    break;
                case AnalyticsEventsEnum.TopmenuFreeTransformToolApply:
                case AnalyticsEventsEnum.TopmenuFreeTransformToolCancel:
                    action = "Free Transform Tool";
                    // The Apply member gives "Apply", and the paired cancel event gives "Cancel".
                    // The same pattern holds for the two tools below.
                    label = analyticsEvent == AnalyticsEventsEnum.TopmenuFreeTransformToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuCloneStampToolApply:
                case AnalyticsEventsEnum.TopmenuCloneStampToolCancel:
                    action = "Clone & Stamp Tool";
                    label = analyticsEvent == AnalyticsEventsEnum.TopmenuCloneStampToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuEraseToolApply:
                case AnalyticsEventsEnum.TopmenuEraseToolCancel:
                    action = "Erase Tool";
                    label = analyticsEvent == AnalyticsEventsEnum.TopmenuEraseToolApply ? "Apply" : "Cancel";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuAddCustomPresetpack:
                    action = "Add Custom Presetpack";
                    var param = additionalData as string ?? string.Empty;
                    // The preset pack text becomes the Label of the top-bar payload.
                    dict = GetAnalyticsDataTopbarMenu(action, param);
                    break;
                case AnalyticsEventsEnum.TopmenuLooks:
                    action = "Looks";
                    if (additionalData is bool)
                    {
                        var isOpened = (bool)additionalData;
                        // Only a boxed bool sets Opened or Closed. Any other argument leaves the
                        // label empty.
                        label = isOpened ? "Opened" : "Closed";
                    }
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuPluginUsed:
                    action = "Plugin Used";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuRevertOpened:
                case AnalyticsEventsEnum.TopmenuRevertImage:
                    // Both revert events use the plugin builder, which takes its action text from
                    // the enum member's description.
                    dict = GetAnalyticsDataPlugin(analyticsEvent);
                    break;
                case AnalyticsEventsEnum.TopmenuSplitScreenCompare:
                    action = "Side by Side Compare";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuZoomIncrease:
                    action = "Zoom";
                    // The three zoom events share the action "Zoom" and differ only in label.
                    label = "Increase";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuZoomDecrease:
                    action = "Zoom";
                    label = "Decrease";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuZoomSelectPercent:
                    action = "Zoom";
                    label = "Select percent";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuBuyNow:
                    action = "Buy Now clicked";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.TopmenuCancelPurchase:
                    action = "Cancel purchase clicked";
                    dict = GetAnalyticsDataTopbarMenu(action, label);
                    break;
                case AnalyticsEventsEnum.LibraryAddFolder:
                    action = "Add folder";
                    dict = GetAnalyticsDataLibrary(action, label);
                    break;
                case AnalyticsEventsEnum.LibrarySelectFolder:
                    action = "Select folder";
                    // Root is the fallback when additionalData is not a NodeTypeEnum. Root has no
                    // case in GetSelectedNodeLabel, so it is reported as "Smart Filter".
                    var nodeType = NodeTypeEnum.Root;
                    if (additionalData is NodeTypeEnum)
                    {
                        nodeType = (NodeTypeEnum)additionalData;
                    }
                    label = GetSelectedNodeLabel(nodeType);
                    dict = GetAnalyticsDataLibrary(action, label);
                    break;
                case AnalyticsEventsEnum.LibraryFilterImages:
                    action = "Filter images";
                    // The filter and sort texts come straight from the caller. A non-string gives
                    // an empty label.
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataLibrary(action, label);
                    break;
                case AnalyticsEventsEnum.LibrarySortImages:
                    action = "Sort images";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataLibrary(action, label);
                    break;
                case AnalyticsEventsEnum.NewOnboardingGetStarted:
                case AnalyticsEventsEnum.NewOnboardingAddPhotos:
                case AnalyticsEventsEnum.NewOnboardingSkipTutorial:
                case AnalyticsEventsEnum.NewOnboardingOnboardingFinished:
                    screen = "New Onboarding";
                    category = "Onboarding";
                    // The new onboarding flow has its own screen name but shares the "Onboarding"
                    // category with the older flow.
                    action = GetNewOnboardingAction(analyticsEvent);
                    dict = GetAnalyticsData(screen, category, action);
                    break;
                case AnalyticsEventsEnum.ImageShowContextMenu:
                    action = "Show Context Menu";
                    // Uses the Image screen and category with no label.
                    dict = GetAnalyticsDataImage(action);
                    break;
                case AnalyticsEventsEnum.FilterPresetCreated:
                    action = "Preset Created";
                    label = "Custom";
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.FilterResetFilter:
                case AnalyticsEventsEnum.FilterResetCategoryFilter:
                    action = "Reset Filters";
                    // The whole-reset event always sends "Reset All". The per-category reset sends
                    // the category name passed in, or empty.
                    label = analyticsEvent == AnalyticsEventsEnum.FilterResetFilter
                             ? "Reset All"
                             : additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.FilterAdvancedSettings:
                    action = "Filter Advanced Settings";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.FilterQuickCompare:
                    action = "Filter Quick Compare";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.LayerAdjustment:
                case AnalyticsEventsEnum.LayerImage:
                case AnalyticsEventsEnum.LayerStamped:
                    action = "Layer Added";
                    // The inner switch covers exactly the three layer events admitted by the outer
                    // case labels, so label is always set.
                    switch (analyticsEvent)
                    {
                        case AnalyticsEventsEnum.LayerAdjustment:
                            label = "New Adjustment Layer";
                            break;
                        case AnalyticsEventsEnum.LayerImage:
                            label = "New Image Layer";
                            break;
                        case AnalyticsEventsEnum.LayerStamped:
                            label = "Stamped Layer";
                            break;
                    }

                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.LayerRemoved:
                    action = "Layer Removed";
                    // The removed-layer text is passed as the second argument, so it lands in the
                    // Label field, not Value.
                    value = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, value);
                    break;
                case AnalyticsEventsEnum.LayerBlendSelected:
                    action = "Layer Blend Selected";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.FilterAdjusted:
                    action = "Filter Adjusted";
                    if (additionalData != null)
                    {
                        // additionalData must be exactly a (string, Dictionary<string, string>)
                        // tuple. Any other non-null type throws InvalidCastException out of this
                        // method.
                        var (name, parameters) = ((string name, Dictionary<string, string> parameters))additionalData;
                        label = name;
                        // The parameter dictionary is serialized by Json.NET into an object
                        // string, for example {"Exposure":"0.5"}, which becomes the appData field.
                        var appDataString = JsonConvert.SerializeObject(parameters);
                        appData = "" + appDataString;
                    }
                    dict = GetAnalyticsDataEditPanel(action, label, appData: appData);
                    break;
                case AnalyticsEventsEnum.FilterBlendSelected:
                    action = "Filter Blend Selected";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.GradientMaskEnable:
                // Enable and Apply events of each mask tool are reported with the same Apply
                // action, so the server cannot tell them apart.
                case AnalyticsEventsEnum.GradientMaskApply:
                    action = "Gradient Mask Apply";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.RadialMaskEnable:
                case AnalyticsEventsEnum.RadialMaskApply:
                    action = "Radial Mask Apply";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.MaskingBrushEnable:
                case AnalyticsEventsEnum.MaskingBrushApply:
                    action = "Masking Brush Apply";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.LuminosityMaskCreate:
                    action = "Create Luminosity Mask";
                    label = additionalData as string ?? string.Empty;
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.HistoryOpen:
                    action = "History Open";
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.HistoryPreviousStateSelected:
                    action = "History previous state selected";
                    dict = GetAnalyticsDataEditPanel(action, label);
                    break;
                case AnalyticsEventsEnum.ScreenOpened:
                    screen = "Edit Image Screen";
                    category = "Info";
                    action = "Open";
                    // label is empty here, so the info screen event carries an empty Label.
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                case AnalyticsEventsEnum.AnalyticsSetting:
                    screen = "Settings";
                    category = "Analytics";
                    action = "Tracking";
                    // Only a boxed true reports "On". Null or any non-bool reports "Off".
                    var isEnabled = additionalData is bool && (bool)additionalData;
                    label = isEnabled ? "On" : "Off";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                case AnalyticsEventsEnum.SearchDays:
                    // For search events the fixed text names the search kind and goes in Label,
                    // while the caller's string becomes the Action.
                    dict = GetAnalyticsDataSearch("Calendar", additionalData);
                    break;
                case AnalyticsEventsEnum.SearchName:
                    dict = GetAnalyticsDataSearch("Name", additionalData);
                    break;
                case AnalyticsEventsEnum.SearchByFolder:
                    dict = GetAnalyticsDataSearch("Folders", additionalData);
                    break;
                case AnalyticsEventsEnum.ExtendedSearchClear:
                    dict = GetAnalyticsDataSearch("None", additionalData);
                    break;
                case AnalyticsEventsEnum.TrialViewActivateButtonClicked:
                    screen = "Trial Window";
                    category = "Trial Window";
                    action = "Activate button clicked";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                // category is not set in this and the next two trial cases, so Category is sent as
                // an empty string. The activate case sets it to "Trial Window".
                case AnalyticsEventsEnum.TrialViewTrialButtonClicked:
                    screen = "Trial Window";
                    action = "Trial button clicked";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                case AnalyticsEventsEnum.TrialViewContinueTrialClicked:
                    screen = "Trial Window";
                    action = "Continue Trial Clicked";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                case AnalyticsEventsEnum.TrialViewBuyFromTrialClicked:
                    screen = "Trial Window";
                    action = "Buy from trial";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                case AnalyticsEventsEnum.NewsViewShowScreen:
                    // Both news events use "News Screen" as screen and category and differ only in
                    // action.
                    screen = "News Screen";
                    category = "News Screen";
                    action = "Show Screen";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
                case AnalyticsEventsEnum.NewsViewClosed:
                    screen = "News Screen";
                    category = "News Screen";
                    action = "Close";
                    dict = GetAnalyticsData(screen, category, action, label);
                    break;
            }

            // Photo_id is added only for a non-empty id. No builder produces this key or isTrial,
            // so these Add calls do not hit a duplicate key.
            if (!string.IsNullOrEmpty(photoId))
            {
                dict.Add("Photo_id", photoId);
            }

            // The license state at send time becomes "1" for trial or "0" otherwise. It is
            // appended to every payload, including hardware, first-trial and activation ones.
            var trialParametr = LicenseChecker.Instance.IsTrial ? "1" : "0";
            dict.Add("isTrial", trialParametr);

            return SendAnalyticsAsync(dict, url);
        }

        /// <summary>
        /// Plugin-screen payload. Screen and Category are both "Plugin", and the label records how
        /// the app was launched.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataPlugin(AnalyticsEventsEnum analyticsEvent)
        {
            var label = GetAppLaunchedLabel();
            var screen = "Plugin";
            // The action text is the enum member's description from the GetDescription extension,
            // not a fixed string.
            var action = analyticsEvent.GetDescription();
            return GetAnalyticsData(screen, screen, action, label);
        }

        /// <summary>
        /// Transport step, virtual so a subclass can replace the network call. It returns true only
        /// when the server result equals SuccessfullyValidated. Any other result is false, and
        /// exceptions from the helper calls surface through the returned Task.
        /// </summary>
        protected virtual async Task<bool> SendAnalyticsAsync(Dictionary<string, string> dict, string url)
        {
            // The dictionary is converted by SpecialWebHelper.BuildRequestData, and that result is
            // passed with the url to GetServerResultAsync.
            var json = SpecialWebHelper.BuildRequestData(dict);
            var response = await SpecialWebHelper.GetServerResultAsync(url, json);
            return response.Result == Enums.SerialValidationResultEnum.SuccessfullyValidated;
        }

        /// <summary>
        /// Common builder behind nearly every event. It always emits nine keys, with Label present
        /// even when empty, and adds Value and appData only when they are non-empty. The default
        /// label is "" but value and appData default to null. Both an empty string and null count
        /// as absent for the optional keys.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsData(string screen, string category, string action, string label = "", string value = null, string appData = null)
        {
            // The hardware-derived user id is read on every payload build, not cached.
            string UID = _hardwareHelper.GetUserHID();
            // UTC timestamp with no separators, 14 digits from year down to second, so ordering by
            // text matches ordering by time.
            string Date = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            string CID = ApplicationHelper.ClientId;
            string Version = ApplicationHelper.FullAppVersion;
            // The bundle id is sent as the enum's numeric value, not its name.
            string Bundle_id = ((int)ApplicationHelper.AppInfo.BundleId).ToString();

            var result = new Dictionary<string, string>
                         {
                            { "UID", UID },
                            { "Date", Date },
                            { "CID", CID },
                            { "Screen", screen },
                            { "Category",category },
                            { "Action", action },
                            { "Label", label },
                            { "Version", Version },
                            { "Bundle_id", Bundle_id }
                         };

            // A launch-time value of "" from GetAnalyticsDataAtLaunch and a null from the other
            // builders both skip this key.
            if (!string.IsNullOrEmpty(value))
            {
                result.Add("Value", value);
            }

            if (!string.IsNullOrEmpty(appData))
            {
                result.Add("appData", appData);
            }

            return result;
        }

        /// <summary>
        /// Maps the current host plugin to a launch label. Any plugin value without a case returns
        /// an empty string.
        /// </summary>
        private string GetAppLaunchedLabel()
        {
            var label = string.Empty;
            switch (PluginHelper.Instance.CurrentPlugin)
            {
                case PluginEnum.Standalone:
                    label = "as Standalone";
                    break;
                case PluginEnum.Photoshop:
                    label = "as Plugin - Photoshop";
                    break;
                case PluginEnum.PsElements:
                    label = "as Plugin - Photoshop Elements";
                    break;
                case PluginEnum.Lightroom:
                    label = "as Plugin - Lightroom";
                    break;
            }
            return label;
        }

        /// <summary>
        /// Launch events use the fixed "Load Image Screen" screen and "At Launch" category. The
        /// value defaults to "", which GetAnalyticsData treats as absent.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataAtLaunch(string action, string label, string value = "")
        {
            var screen = "Load Image Screen";
            var category = "At Launch";
            return GetAnalyticsData(screen, category, action, label, value);
        }

        /// <summary>
        /// Builds the hardware profile payload directly, without GetAnalyticsData, so it lacks
        /// Date, Version, Bundle_id and the Screen, Category, Action and Label fields.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataHardware()
        {
            string UID = _hardwareHelper.GetUserHID();
            string CID = ApplicationHelper.ClientId;
            string OsVersion = _hardwareHelper.GetWindowsVersion();
            string DeviceModel = _hardwareHelper.GetDeviceModel();
            string Processors = _hardwareHelper.GetProcessorsNames();
            string Ram = _hardwareHelper.GetRam();
            string Videos = _hardwareHelper.GetVideos();
            string CurrentResolution = _hardwareHelper.GetCurrentResolution();
            string AllResolutions = _hardwareHelper.GeAllResolutions();

            // The culture name of the calling thread's UI culture, such as "en-US", so the
            // reported locale depends on the thread that sends.
            string Locale = Thread.CurrentThread.CurrentUICulture.Name;

            return new Dictionary<string, string>
                   {
                       { "UID", UID },
                       { "CID", CID },
                       { "OsVersion", OsVersion },
                       { "DeviceModel", DeviceModel },
                       { "Processors", Processors },
                       { "RAM", Ram },
                       { "Videos", Videos },
                       { "CurrentResolution", CurrentResolution },
                       { "AllResolutions", AllResolutions },
                       { "Locale", Locale }
                   };
        }

        /// <summary>
        /// Maps each older onboarding event to its action text. The default branch is only reached
        /// if this method is called with an event outside the onboarding case labels, and then
        /// returns an empty action.
        /// </summary>
        private string GetOnboardingAction(AnalyticsEventsEnum analyticsEvent)
        {
            string stepName;

            switch (analyticsEvent)
            {
                case AnalyticsEventsEnum.OnboardingLaunched:
                    stepName = "Onboarding launched";
                    break;
                case AnalyticsEventsEnum.OnboardingGetStartedClicked:
                    stepName = "GetStarted clicked";
                    break;
                case AnalyticsEventsEnum.OnboardingAddFolderClicked:
                    stepName = "Add folder";
                    break;
                case AnalyticsEventsEnum.OnboardingEditImageClicked:
                    stepName = "Edit Single Image";
                    break;
                case AnalyticsEventsEnum.OnboardingSupportedCatalogClicked:
                    stepName = "Change catalog";
                    break;
                case AnalyticsEventsEnum.OnboardingModifyCatalogClicked:
                    stepName = "Modify";
                    break;
                case AnalyticsEventsEnum.Onboarding2ScreenPassed:
                    stepName = "2screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding3ScreenPassed:
                    stepName = "3screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding4ScreenPassed:
                    stepName = "4screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding5ScreenPassed:
                    stepName = "5screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding6ScreenPassed:
                    stepName = "6screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding7ScreenPassed:
                    stepName = "7screen passed";
                    break;
                case AnalyticsEventsEnum.Onboarding8ScreenPassed:
                    stepName = "8screen passed";
                    break;
                case AnalyticsEventsEnum.OnboardingLetsGoClicked:
                    stepName = "Let's go clicked";
                    break;
                default:
                    stepName = string.Empty;
                    break;
            }
            return stepName;
        }

        /// <summary>
        /// Shared by the three adjustment events. Screen, category and label are fixed, and the
        /// count becomes Value only for an int argument.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataAdjustments(string action, object additionalData = null)
        {
            var screen = "Image";
            var category = "Adjustments";
            var label = "Quantity";

            string value = null;
            if (additionalData is int)
            {
                value = ((int)additionalData).ToString();
            }

            return GetAnalyticsData(screen, category, action, label, value);
        }
        /// <summary>
        /// All export-share events share screen, category and action. Only the label varies.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataExportShare(string label, string value = null)
        {
            var screen = "Edit Image Screen";
            var category = "Global";
            var action = "Export-Share";
            return GetAnalyticsData(screen, category, action, label, value);
        }

        /// <summary>
        /// Unlike the other builders, this one takes the action from the caller's argument. A
        /// non-string argument gives an empty Action.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataSearch(string label, object additionalData, string value = null)
        {
            var screen = "Edit Image Screen";
            var category = "Global";
            var action = additionalData as string ?? string.Empty;
            return GetAnalyticsData(screen, category, action, label, value);
        }

        /// <summary>
        /// Top-bar menu events all report the "Edit Image Screen" screen with the "Topbar_Menu"
        /// category.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataTopbarMenu(string action, string label, string value = null)
        {
            var screen = "Edit Image Screen";
            var category = "Topbar_Menu";
            return GetAnalyticsData(screen, category, action, label, value);
        }
        /// <summary>
        /// Sends no label, so the Label field falls back to an empty string.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataImage(string action)
        {
            var screen = "Image";
            var category = "Image";
            return GetAnalyticsData(screen, category, action);
        }

        /// <summary>
        /// Edit-panel builder and the only one besides GetAnalyticsData that forwards appData,
        /// which the crop-apply and filter-adjusted cases use.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataEditPanel(string action, string label, string value = null, string appData = null)
        {
            var screen = "Edit Image Screen";
            var category = "Edit Panel";
            return GetAnalyticsData(screen, category, action, label, value, appData);
        }

        /// <summary>
        /// Turns the selected library node type into its label. Every type without a case,
        /// including Root, falls to "Smart Filter". Note that Organize is reported as "Recently
        /// edited".
        /// </summary>
        private string GetSelectedNodeLabel(NodeTypeEnum nodeType)
        {
            string value = string.Empty;
            switch (nodeType)
            {
                case NodeTypeEnum.Folder:
                    value = "Folders";
                    break;
                case NodeTypeEnum.Album:
                    value = "Albums";
                    break;
                case NodeTypeEnum.SingleEdits:
                    value = "Single Image Edits";
                    break;
                case NodeTypeEnum.RecentlyAdded:
                    value = "Recently added";
                    break;
                case NodeTypeEnum.Organize:
                    value = "Recently edited";
                    break;
                case NodeTypeEnum.LostEdits:
                    value = "Lost Edits";
                    break;
                case NodeTypeEnum.ExtendedSearch:
                    value = "Recently Searched";
                    break;
                default:
                    value = "Smart Filter";
                    break;
            }
            return value;
        }

        /// <summary>
        /// Library events share the "Edit Image Screen" screen and the "Library" category.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsDataLibrary(string action, string label)
        {
            var screen = "Edit Image Screen";
            var category = "Library";
            return GetAnalyticsData(screen, category, action, label);
        }

        /// <summary>
        /// Maps the four new-onboarding events to their action texts. The default empty text is
        /// reached only for other events.
        /// </summary>
        private string GetNewOnboardingAction(AnalyticsEventsEnum analyticsEvent)
        {
            string stepName;

            switch (analyticsEvent)
            {
                case AnalyticsEventsEnum.NewOnboardingGetStarted:
                    stepName = "Get Started";
                    break;
                case AnalyticsEventsEnum.NewOnboardingSkipTutorial:
                    stepName = "Skip Tutorial";
                    break;
                case AnalyticsEventsEnum.NewOnboardingAddPhotos:
                    stepName = "Add Photos";
                    break;
                case AnalyticsEventsEnum.NewOnboardingOnboardingFinished:
                    stepName = "Onboarding Finished";
                    break;
                default:
                    stepName = string.Empty;
                    break;
            }
            return stepName;
        }
    }
}
