/*
 * View model for the extensions shop web window. At construction it records which extensions are
 * installed or available. When the window closes it refreshes license data and raises a
 * notification for each extension that became installed or available in the meantime. It forwards
 * the asset loader's download finished and failed events and widens the browser by a scrollbar
 * allowance. On close it asks for confirmation if a download is still running, and after closing
 * it refreshes templates and discards the loader's downloads.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Prism.Events;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using static Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM.Commands;
using Common.Web.Interfaces;
using Common.Web.Licensing;

namespace Common.WebBrowser.ViewModels;

public class ExtensionsShopWebViewModel : WebViewModel
{
    private readonly IExtensionsManager _extensionsManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAssetsLoader _assetsLoader;
    private readonly IDialogCreator _dialogCreator;
    private readonly ILicenseChecker _licenseChecker;

    /// <summary>
    /// Snapshot flags from the constructor; Close compares each one with the manager's current
    /// value to find changes made while the shop was open.
    /// </summary>
    private readonly bool _isHDRMergeInstalled;
    private readonly bool _isFocusStackingInstalled;
    private readonly bool _isUpscaleInstalled;
    private readonly bool _isPanoramaInstalled;
    private readonly bool _isBackgroundRemovalInstalled;
    private readonly bool _isGenEraseAvailable;
    private readonly bool _isGenSwapAvailable;
    private readonly bool _isGenExpandAvailable;
    private readonly bool _isPhotoRestorationAvailable;

    private AsyncCommand<Window> _closeCommand;
    public AsyncCommand<Window> CloseCommand => _closeCommand ??= new AsyncCommand<Window>(CloseCommandExecute);

    /// <summary>
    /// Extra width added to every requested browser width.
    /// </summary>
    private readonly int _scrollWidth = 10;

    /// <summary>
    /// Guards Close so it runs at most once; Close sets it false at its start, before any await.
    /// </summary>
    private bool _isOpened;

    public string HeaderBackground => "#1E1E1E";

    public ExtensionsShopWebViewModel(
        IWebBrowserSettings webBrowserSettings,
        IExtensionsManager extensionsManager,
        IAssetsLoader assetsLoader,
        IEventAggregator eventAggregator,
        IDialogCreator dialogCreator,
        ILicenseChecker licenseChecker,
        string data,
        ISpecialWebHelper specialWebHelper,
        IInternetConnectionMonitor connectionMonitor, IDispatcher dispatcher
    ) : base(webBrowserSettings, specialWebHelper, connectionMonitor, dispatcher, data) 
    {
        _isHDRMergeInstalled = extensionsManager.IsHDRMergeInstalled;
        _isFocusStackingInstalled = extensionsManager.IsFocusStackingInstalled;
        _isUpscaleInstalled = extensionsManager.IsUpscaleInstalled;
        _isPanoramaInstalled = extensionsManager.IsPanoramaInstalled;
        _isBackgroundRemovalInstalled = extensionsManager.IsBackgroundRemovalInstalled;
        _isGenEraseAvailable = extensionsManager.IsGenEraseAvailable;
        _isGenSwapAvailable = extensionsManager.IsGenSwapAvailable;
        _isGenExpandAvailable = extensionsManager.IsGenExpandAvailable;
        _isPhotoRestorationAvailable = extensionsManager.IsPhotoRestorationAvailable;
        _extensionsManager = extensionsManager;
        _eventAggregator = eventAggregator;
        _assetsLoader = assetsLoader;
        _dialogCreator = dialogCreator;
        _licenseChecker = licenseChecker;

        // The loader's download events are re-raised through this view model's
        // AssetDownloadFinished and AssetDownloadFailed events.
        _assetsLoader.AssetDownloadFinished += RaiseAssetDownloadFinished;
        _assetsLoader.AssetDownloadFailed += RaiseAssetDownloadFailed;

        _isOpened = true;
    }

    public override void SetBrowserSize(int width, int height)
    {
        // With no dispatcher set, the size is not updated.
        Dispatcher?.Invoke(() =>
        {
            // For example, width 800 and height 600 give BrowserWidth 810, BrowserHeight 600 and
            // HasSize true; width 0 gives HasSize false even though BrowserWidth is 10.
            BrowserWidth = width + _scrollWidth;
            BrowserHeight = height;
            HasSize = width > 0 && BrowserHeight > 0;
        });
    }

    public void RaiseAssetDownloadFailed(string id)
    {
        AssetDownloadFailed?.Invoke(id);
    }

    public void RaiseAssetDownloadFinished(string id)
    {
        AssetDownloadFinished?.Invoke(id);
    }

    private async Task CloseCommandExecute(Window window)
    {
        if (_isOpened)
        {
            // While a download runs, choosing Cancel in the leave dialog keeps the window open and
            // _isOpened true, so the user can try to close again.
            if (_assetsLoader.IsDownloadInProgress)
            {
                if (LeaveDialog())
                {
                    await Close(window);
                }
            }
            else
            {
                await Close(window);
            }
        }
    }

    private async Task Close(Window window)
    {
        // Clearing the flag first makes repeated close commands during the awaits below do
        // nothing.
        _isOpened = false;
        _eventAggregator.GetEvent<ModalWebWindowClosed>().Publish();
        window?.Close();

         // License data is refreshed before the comparisons so that the flags read below reflect
         // the refreshed license state.
         await _licenseChecker.UpdateUserExtensionsLicenseDataAsync();

        // Each check fires only on a change from false to true; an extension that went from
        // installed to not installed raises nothing.
        if (!_isHDRMergeInstalled && _extensionsManager.IsHDRMergeInstalled)
        {
            _extensionsManager.RaiseHRDMergeInstalled();
        }

        if (!_isFocusStackingInstalled && _extensionsManager.IsFocusStackingInstalled)
        {
            _extensionsManager.RaiseFocusStackingInstalled();
        }

        if (!_isUpscaleInstalled && _extensionsManager.IsUpscaleInstalled)
        {
            _extensionsManager.RaiseUpscaleInstalled();
        }

        if (!_isBackgroundRemovalInstalled && _extensionsManager.IsBackgroundRemovalInstalled)
        {
            _extensionsManager.RaiseBackgroundRemovalInstalled();
        }

        if (!_isPanoramaInstalled && _extensionsManager.IsPanoramaInstalled)
        {
            _extensionsManager.RaisePanoramaInstalled();
        }

        if (!_isGenEraseAvailable && _extensionsManager.IsGenEraseAvailable)
        {
            _extensionsManager.RaiseGenEraseAvailabilityChanged();
        }

        if (!_isGenSwapAvailable && _extensionsManager.IsGenSwapAvailable)
        {
            _extensionsManager.RaiseGenSwapAvailabilityChanged();
        }

        if (!_isGenExpandAvailable && _extensionsManager.IsGenExpandAvailable)
        {
            _extensionsManager.RaiseGenExpandAvailabilityChanged();
        }

        if (!_isPhotoRestorationAvailable && _extensionsManager.IsPhotoRestorationAvailable)
        {
            _extensionsManager.RaisePhotoRestorationAvailabilityChanged();
        }

        // Templates are refreshed and pending downloads discarded on every close, whether or not
        // any flag changed.
        _extensionsManager.RaiseUpdateTemplates();
        _assetsLoader.DiscardDownloads();
    }

    private bool LeaveDialog()
    {
        // The object initializer runs after the constructor, so Buttons ends up as OKCancel and
        // the OK button reads Leave.
        MessageBoxInfo messageBox = new(
            "Leaving already?".Translate(),
            "If you leave now, your content will not finish downloading".Translate(),
            System.Windows.MessageBoxButton.OK)
        {
            Buttons = System.Windows.MessageBoxButton.OKCancel,
            OkButtonText = "Leave".Translate()
        };

        // Only OK counts as leaving; Cancel or any other result keeps the window open.
        return _dialogCreator.CustomMessageBox.ShowDialog(messageBox) == DialogResult.OK;
    }
}
