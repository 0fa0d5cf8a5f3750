/*
 * Contract for tracking freemium attempts. Callers query the remaining attempts for a tool or
 * feature, report use through the Change methods, and subscribe to the count-changed events. A
 * tool can also be looked up from its string name.
 */
using System;
using Common.Settings.Freemium;

namespace Common.Web.Interfaces
{
    public interface IFreemiumFeatureHelper
    {
        bool IsFreemium { get; }

        event Action ToolsAttemptsCountChanged;

        event Action<FreemiumFeatures> AttemptsCountChanged;

        event Action UpdateFreemiumInfoForUser;

        int GetToolRemainingAttemptsCount(FreemiumTools tool);

        int GetRemainingAttemptsCount(FreemiumFeatures feature);

        void ChangeAttemptsCount(FreemiumFeatures feature);

        void ChangeToolsAttemptsCount(FreemiumTools tool, string name);

        void ChangeAdjustmentsAttemptsCount(FreemiumFeatures feature, int attempts);

        bool IsFreemiumTool(FreemiumTools tool);

        FreemiumTools GetFreemiumTool(string name);

        void ShowUpgrade();

        bool CheckIsTutorialPhoto();

        /// <summary>
        /// isSync defaults to false when it is omitted.
        /// </summary>
        bool ShowAdjustmentsDialog(int selectedImagesCount, bool isSync = false);
    }
}
