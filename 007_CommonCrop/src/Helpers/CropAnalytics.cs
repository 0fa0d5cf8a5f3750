/*
 * Turns Crop & Rotate tool actions into analytics events. Each Send method builds a string label,
 * and in some cases a string dictionary, and passes them to Analytics.Send. The Get helpers map
 * enums and angles to fixed lowercase strings. Composition keys try the grid first and fall back
 * to the rule. Numbers use invariant culture so labels do not depend on locale. The class holds no
 * state, so the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;

namespace Common.Crop.Helpers
{
    /// <summary>Analytics keys and trigger for the Crop &amp; Rotate tool.</summary>
    public static class CropAnalytics
    {
        public const string NoneKey = "none";
        public const string UnknownKey = "unknown";
        public const string AlwaysShowKey = "always_show";
        public const string NeverShowKey = "never_show";
        private const string LegacyCropLabel = "1";
        private const string Crop2Label = "2";

        /// <summary>
        /// Crop2 opens are labelled "2" and legacy crop opens "1".
        /// </summary>
        public static void SendOpen(bool isCrop2) => Analytics.Send(AnalyticsEventsEnum.CropOpen, isCrop2 ? Crop2Label : LegacyCropLabel);

        public static void SendCompositionsShown(int count, TimeSpan waitTime, CompositionsTriggerEnum trigger)
        {
            var payload = new Dictionary<string, string>
            {
                ["Wait Time"] = ((long) waitTime.TotalMilliseconds).ToString(CultureInfo.InvariantCulture),
                ["Trigger"] = GetTriggerKey(trigger)
            };
            // The suggestion count is the event label and the dictionary rides along with it.
            Analytics.Send(AnalyticsEventsEnum.CropCompositionsShown, (count.ToString(CultureInfo.InvariantCulture), payload));
        }

        public static void SendCompositionSelect(CompositionSuggestion suggestion, int position, bool isFromMore)
        {
            var payload = new Dictionary<string, string>
            {
                ["composition_position"] = position.ToString(CultureInfo.InvariantCulture),
                ["composition_source"] = isFromMore ? "more" : "main"
            };
            Analytics.Send(AnalyticsEventsEnum.CropCompositionSelect, (GetCompositionKey(suggestion), payload));
        }

        /// <summary>
        /// Grid values without a key in GetGridKey are reported as "unknown" rather than sending a
        /// null label.
        /// </summary>
        public static void SendOverlayGridChange(CompositionGridEnum grid) => Analytics.Send(AnalyticsEventsEnum.CropOverlaySettings, GetGridKey(grid) ?? UnknownKey);

        /// <summary>
        /// This shares the overlay-settings event with grid changes, and the always_show and
        /// never_show labels keep the two apart.
        /// </summary>
        public static void SendOverlayVisibilityChange(bool isVisible) => Analytics.Send(AnalyticsEventsEnum.CropOverlaySettings, isVisible ? AlwaysShowKey : NeverShowKey);

        public static void SendStraighten(double angle) => Analytics.Send(AnalyticsEventsEnum.CropStraighten, GetAngleLabel(angle));

        public static void SendAutoStraighten() => Analytics.Send(AnalyticsEventsEnum.CropAutoStraighten);

        public static void SendClose(CompositionSuggestion selectedComposition, bool isChanged)
        {
            // An explicit null check sends "none" when nothing was selected, instead of the
            // "unknown" that GetCompositionKey returns for null.
            var compositionKey = selectedComposition != null ? GetCompositionKey(selectedComposition) : NoneKey;
            var payload = new Dictionary<string, string>
            {
                ["Changed"] = isChanged ? "true" : "false"
            };
            Analytics.Send(AnalyticsEventsEnum.CropClose, (compositionKey, payload));
        }

        /// <summary>
        /// Any value other than AspectRatio, including an undefined cast integer, falls through to
        /// the lowercased name of Open, which is "open".
        /// </summary>
        public static string GetTriggerKey(CompositionsTriggerEnum trigger) => trigger == CompositionsTriggerEnum.AspectRatio ? "aspect_ratio" : $"{CompositionsTriggerEnum.Open}".ToLower();

        /// <summary>
        /// Rounding is away from zero, so 2.5 becomes "3", -2.5 becomes "-3" and 2.4 becomes "2".
        /// </summary>
        public static string GetAngleLabel(double angle) => ((int) Math.Round(angle, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);

        public static string GetGridKey(CompositionGridEnum grid)
        {
            return grid switch
            {
                CompositionGridEnum.Thirds => "rule_of_thirds",
                CompositionGridEnum.GoldenSection => "golden_ratio",
                CompositionGridEnum.GoldenSectionSpiral => "golden_spiral",
                CompositionGridEnum.GoldenTriangle => "golden_triangle",
                CompositionGridEnum.Center => "centered",
                _ => null
            };
        }

        public static string GetCompositionKey(CompositionSuggestion suggestion)
        {
            if (suggestion == null)
            {
                return UnknownKey;
            }

            // A recognised grid takes precedence, and the rule is consulted only when the grid
            // maps to null.
            var gridKey = GetGridKey(suggestion.Grid);
            if (gridKey != null)
            {
                return gridKey;
            }

            // Rules map onto the same five keys as grids, so a suggestion lands in the same bucket
            // whichever field identifies it.
            return suggestion.Rule switch
            {
                CompositionRuleEnum.RuleOfThirds => "rule_of_thirds",
                CompositionRuleEnum.PhiGrid => "golden_ratio",
                CompositionRuleEnum.SpiralFibonacci1 or CompositionRuleEnum.SpiralFibonacci2 or CompositionRuleEnum.SpiralFibonacci3 or CompositionRuleEnum.SpiralFibonacci4 => "golden_spiral",
                CompositionRuleEnum.Triangle1 or CompositionRuleEnum.Triangle2 => "golden_triangle",
                CompositionRuleEnum.Center1 or CompositionRuleEnum.Center2 => "centered",
                _ => UnknownKey
            };
        }
    }
}
