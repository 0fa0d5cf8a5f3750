/*
 * Tracks and spends freemium usage allowances. Remaining counts are read from the freemium
 * loader's Info, which has one field per feature plus a list of named tools. Spending goes through
 * the loader's change methods, then raises the matching event, then sends an analytics event with
 * the name and the count read back after the change. The constructor subscribes to the license
 * checker's user change, which rereads the config for freemium users. ShowAdjustmentsDialog picks
 * one of three dialogs for paste or sync adjustments and sends any upgrade choice to the
 * ShowUpgrade event.
 */
using System;
using System.Linq;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Settings.Freemium;
using Common.Web.Freemium;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Events;

namespace Common.Web.Helpers
{
    public class FreemiumFeatureHelper : IFreemiumFeatureHelper
    {
        /// <summary>
        /// Verbs put into the adjustments dialog text; they are translated where they are used.
        /// </summary>
        private const string _usePaste = "Paste";
        private const string _useSync = "Sync";

        /// <summary>
        /// These are translated once, when the instance is built, and the stored strings are reused
        /// afterwards.
        /// </summary>
        private readonly string _remainingSync = "Remaining uses after syncing:".Translate();
        private readonly string _remainingPast = "Remaining uses after pasting:".Translate();

        private readonly IFreemiumLoader _freemiumLoader;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly IDialogCreator _dialogCreator;

        public event Action UpdateFreemiumInfoForUser;
        public event Action ToolsAttemptsCountChanged;
        public event Action<FreemiumFeatures> AttemptsCountChanged;

        public bool IsFreemium => _licenseChecker.IsFreemium;

        public FreemiumFeatureHelper(IFreemiumLoader freemiumLoader, ILicenseChecker licenseChecker, IEventAggregator eventAggregator, IImageComposerStorage imageComposerStorage, IDialogCreator dialogCreator)
        {
            _freemiumLoader = freemiumLoader;
            _licenseChecker = licenseChecker;
            _eventAggregator = eventAggregator;
            _imageComposerStorage = imageComposerStorage;
            _dialogCreator = dialogCreator;
            // Because of this subscription, switching users reloads the freemium config and
            // notifies listeners through OnUserChanged.
            _licenseChecker.UserChanged += OnUserChanged;
        }

        public bool CheckIsTutorialPhoto()
        {
            // A missing composer counts as not a tutorial.
            return _imageComposerStorage.CurrentImageComposer?.IsImageTutorial ?? false;
        }

        public bool IsFreemiumTool(FreemiumTools tool)
        {
            // Every tool except None counts as freemium; GetFreemiumTool maps unknown names to
            // None.
            return tool != FreemiumTools.None;
        }

        public int GetToolRemainingAttemptsCount(FreemiumTools tool)
        {
            // Matches the tool's enum member name as a string, case-sensitively. Missing Info, a
            // missing tool list or no matching entry all give 0, the same as an exhausted tool.
            return _freemiumLoader.Info?.Tools?.FirstOrDefault(x => x.Name == tool.ToString())?.Count ?? 0;
        }

        public FreemiumTools GetFreemiumTool(string name)
        {
            // Removes spaces and ampersands, then parses ignoring case, so "Foo & Bar" becomes
            // "FooBar". A null name parses as an empty string, which fails and gives None.
            // Enum.TryParse also accepts numeric text such as "3".
            return Enum.TryParse((name?.Replace(" ", string.Empty)?.Replace("&", string.Empty)) ?? "", true, out FreemiumTools result)
                ? result
                : FreemiumTools.None;
        }

        public int GetRemainingAttemptsCount(FreemiumFeatures feature)
        {
            // Before the loader has Info, every feature reports 0 remaining.
            if (_freemiumLoader.Info == null)
            {
                return 0;
            }

            switch (feature)
            {
                case FreemiumFeatures.Presets:
                    return _freemiumLoader.Info.Presets;
                case FreemiumFeatures.Images:
                    return _freemiumLoader.Info.Images;
                // The generative features read differently named fields: GenSwap reads SceneSwap
                // and GenExpand reads SceneExpand. Features without a case fall through to 0.
                case FreemiumFeatures.GenSwap:
                    return _freemiumLoader.Info.SceneSwap;
                case FreemiumFeatures.GenExpand:
                    return _freemiumLoader.Info.SceneExpand;
                case FreemiumFeatures.GenErase:
                    return _freemiumLoader.Info.GenErase;
                case FreemiumFeatures.HDRMerge:
                    return _freemiumLoader.Info.HDRMerge;
                case FreemiumFeatures.FocusStacking:
                    return _freemiumLoader.Info.FocusStacking;
                case FreemiumFeatures.UpscaleAI:
                    return _freemiumLoader.Info.UpscaleAI;
                case FreemiumFeatures.PhotoRestoration:
                    return _freemiumLoader.Info.PhotoRestoration;
                case FreemiumFeatures.PanoramaStitching:
                    return _freemiumLoader.Info.PanoramaStitching;
                case FreemiumFeatures.CompositionAI:
                    return _freemiumLoader.Info.CompositionAI;
                case FreemiumFeatures.PortraitBackground:
                    return _freemiumLoader.Info.PortraitBackground;
                case FreemiumFeatures.BackgroundRemovalAI:
                    return _freemiumLoader.Info.BackgroundRemovalAI;
                default:
                    return 0;
            }
        }

        public void ChangeAttemptsCount(FreemiumFeatures feature)
        {
            // Tutorial images never spend an attempt, and no event or analytics is sent for them.
            if (_imageComposerStorage.CurrentImageComposer != null && _imageComposerStorage.CurrentImageComposer.IsImageTutorial)
            {
                return;
            }

            // Asks the loader to change this feature's count by 1. The event and the analytics
            // that follow see the count after that change.
            _freemiumLoader.ChangeRemainingAttempts(feature, 1);
            AttemptsCountChanged?.Invoke(feature);
            SendAnalytics((feature.ToString(), GetRemainingAttemptsCount(feature)));
        }

        /// <summary>
        /// Unlike ChangeAttemptsCount, this has no tutorial check and passes the caller's amount
        /// straight to the loader.
        /// </summary>
        public void ChangeAdjustmentsAttemptsCount(FreemiumFeatures feature, int attempts)
        {
            _freemiumLoader.ChangeRemainingAttempts(feature, attempts);
            AttemptsCountChanged?.Invoke(feature);
            SendAnalytics((feature.ToString(), GetRemainingAttemptsCount(feature)));
        }

        public void ChangeToolsAttemptsCount(FreemiumTools tool, string name)
        {
            // Spends only for a freemium tool on a loaded, non-tutorial image. Here a missing
            // composer skips the spend, while ChangeAttemptsCount would spend.
            if (IsFreemiumTool(tool) && _imageComposerStorage.CurrentImageComposer != null && !_imageComposerStorage.CurrentImageComposer.IsImageTutorial)
            {
                _freemiumLoader.ChangeRemainingAttemptsForTools(tool);
                ToolsAttemptsCountChanged?.Invoke();
                // The analytics label is the caller's display name, not the enum member name.
                SendAnalytics((name, GetToolRemainingAttemptsCount(tool)));
            }
        }

        private void OnUserChanged(string obj)
        {
            // The config is reread only for freemium users, but listeners are notified in every
            // case.
            if (_licenseChecker.IsFreemium)
            {
                _freemiumLoader.ReadConfig();
            }

            UpdateFreemiumInfoForUser?.Invoke();
        }

        /// <summary>
        /// Each selected image costs one Images attempt. With 5 remaining and 3 selected, 2 would
        /// remain, so the success dialog shows. With 7 selected, -2 would remain, so the failure
        /// dialog shows 5 uses left. With 0 remaining, only the upgrade dialog shows.
        /// </summary>
        public bool ShowAdjustmentsDialog(int selectedImagesCount, bool isSync = false)
        {
            int remainingAttemptsCount = GetRemainingAttemptsCount(FreemiumFeatures.Images);
            MessageBoxInfo dialogInfo;
            bool isSuccessfulUsing = false;
            if (remainingAttemptsCount <= 0)
            {
                dialogInfo = GetAdjustmentsUpgradeDialog();
            }
            else
            {
                int willRemainAttemptsCount = remainingAttemptsCount - selectedImagesCount;
                if (willRemainAttemptsCount >= 0)
                {
                    isSuccessfulUsing = true;
                    dialogInfo = GetSuccessfulAdjustmentsDialog(selectedImagesCount, willRemainAttemptsCount, isSync);
                }
                else
                {
                    dialogInfo = GetUnsuccessfulAdjustmentsDialog(selectedImagesCount, remainingAttemptsCount, isSync);
                }
            }

            var result = _dialogCreator.CustomMessageBox.ShowDialog(dialogInfo);
            // In the success dialog the No button is labelled Upgrade; in the other two dialogs
            // Yes is Upgrade. This condition follows that button layout.
            if ((isSuccessfulUsing && result == DialogResult.No) || (!isSuccessfulUsing && result == DialogResult.Yes))
            {
                ShowUpgrade();
            }

            // Returns true only when the user confirms in the success dialog. The method itself
            // changes no counts.
            return isSuccessfulUsing && result == DialogResult.Yes;
        }

        private MessageBoxInfo GetSuccessfulAdjustmentsDialog(int selectedImagesCount, int willRemainAttemptsCount, bool isSync)
        {
            string useType = isSync ? _useSync : _usePaste;
            string leftType = isSync ? _remainingSync : _remainingPast;
            return new MessageBoxInfo(
                    string.Format("{0} Adjustments?".Translate(), useType.Translate()),
                    $"Selected images:".Translate()
                    + $" {selectedImagesCount}"
                    + "\n" + leftType + $" {willRemainAttemptsCount}")
                {
                    // Yes applies the adjustments, No is labelled Upgrade, and Cancel dismisses
                    // with a "No" label. The check after ShowDialog relies on this mapping.
                    Buttons = System.Windows.MessageBoxButton.YesNoCancel,
                    YesButtonText = string.Format("{0} Adjustments".Translate(), useType.Translate()),
                    NoButtonText = "Upgrade".Translate(),
                    CancelButtonText = "No".Translate()
                };
        }

        private MessageBoxInfo GetUnsuccessfulAdjustmentsDialog(int selectedImagesCount, int remainingAttemptsCount, bool isSync)
        {
            string useType = isSync ? _useSync : _usePaste;
            return new MessageBoxInfo(
                    string.Format("To {0} Adjustments, select fewer images or upgrade".Translate(), useType.Translate()),
                    "Selected images:".Translate()
                    + $" {selectedImagesCount}"
                    + "\n" + "Uses left:".Translate() + $" {remainingAttemptsCount}")
                {
                    // Here Yes means upgrade, so a Yes answer publishes ShowUpgrade.
                    Buttons = System.Windows.MessageBoxButton.YesNo,
                    YesButtonText = "Upgrade".Translate(),
                };
        }

        private MessageBoxInfo GetAdjustmentsUpgradeDialog()
        {
            return new MessageBoxInfo(
                    "Upgrade to use Paste and Sync Adjustments".Translate(),
                    "Upgrade now to use this and other features without limits".Translate())
                {
                    Buttons = System.Windows.MessageBoxButton.YesNo,
                    YesButtonText = "Upgrade".Translate(),
                };
        }

        public void ShowUpgrade()
        {
            // Publishes a payload-free ShowUpgrade event for whichever subscriber shows the
            // upgrade screen.
            _eventAggregator.GetEvent<ShowUpgrade>().Publish();
        }

        private void SendAnalytics(object data)
        {
            Analytics.Send(AnalyticsEventsEnum.FreemiumEvent, data);
        }
    }
}
