/*
 * Models one built-in preset in a presets list, keeping its favorite and order data in a presets
 * storage keyed by its uuid and passing preview work to a preview manager. The constructor reads
 * the favorite and user-preset records once, so later storage changes reach this object only
 * through its own Update methods. Hover previews are gated by a cancellation token source:
 * ShowSinglePreview creates it, StopShowSinglePreview cancels it, and while it is uncancelled the
 * item counts as under the mouse. Applying the preset goes to a TemplateApplier built from the
 * preset's folder.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Enums;
using Common.Core.Extensions;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.PresetPreview.Cache;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Images;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Localizer.Helpers;
using Common.Files.Helpers;
using Sydalin.DAM.Core.Settings;

namespace Common.PresetsList.Models
{
    internal class NewPresetItemModel : INewPresetItemModel
    {
        private const string ParamName = "Amount";
        /// <summary>
        /// Wait before drawing a hover preview of an unselected item with a ready preview.
        /// </summary>
        private const int DelayBetweenUserMoveMs = 100;

        private readonly TemplateApplier _templateApplier;

        /// <summary>
        /// Null until the first ShowSinglePreview, replaced on every call and cancelled by
        /// StopShowSinglePreview; its state alone decides IsMouseOver.
        /// </summary>
        private CancellationTokenSource _token;
        private readonly IPresetsStorage _presetsStorage;
        private readonly IPresetPreviewManager _presetPreviewManager;
        /// <summary>
        /// Allows one holder at a time; released for good in Dispose(true).
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new(1, 1);

        private bool _disposed;

        #region properties

        public bool IsSelected { get; set; }

        public int Amount => DelayBetweenUserMoveMs;

        public int Position { get; set; }

        public string Path { get; }

        public string DirectoryName { get; }

        public bool IsUserPreset => false;

        public string Name { get; private set; }

        public bool IsFavorite { get; set; }

        public bool IsPreviewReady { get; set; }

        public DateTime AddToFavoritesDate { get; }
        public double FavoritesOrder { get; }
        public double PresetOrder { get; }
        public string Uuid { get; }
        /// <summary>
        /// False when no token exists yet or the current one was cancelled.
        /// </summary>
        private bool IsMouseOver => _token is { IsCancellationRequested: false };
        #endregion

        public NewPresetItemModel(
            string name,
            string uuid,
            IPresetsStorage presetsStorage,
            IDirectoryInfo directoryInfo,
            INavigationManager navigationManager,
            IInstrumentCollapser instrumentCollapser,
            IImageComposerStorage composerStorage,
            IDAMSettings damSettings,
            ILockedToolsHelper lockedToolsHelper,
            ILockedToolsDialog lockedToolsDialog,
            IPresetPreviewManager presetPreviewCache)
        {
            _presetsStorage = presetsStorage;
            _presetPreviewManager = presetPreviewCache;

            // Path is the parent folder's full name and DirectoryName the preset folder's own
            // name; both go to the TemplateApplier. A folder with no parent makes this line throw.
            Path = directoryInfo.Parent.FullName;
            DirectoryName = directoryInfo.Name;

            _templateApplier = new TemplateApplier(composerStorage, navigationManager, instrumentCollapser,
                damSettings, lockedToolsHelper, lockedToolsDialog, Path, DirectoryName);

            // The given name is translated here; UpdateName later stores names as given.
            Name = name.Translate();
            Uuid = uuid;
            Position = -1;

            // A non-empty first item marks the preset as favorite and supplies its date and order;
            // otherwise they keep their defaults (DateTime.MinValue and 0).
            var favoritesDates = _presetsStorage.GetIsFavorite(Uuid);
            if (!string.IsNullOrEmpty(favoritesDates.Item1))
            {
                IsFavorite = true;
                AddToFavoritesDate = favoritesDates.Item2;
                FavoritesOrder = favoritesDates.Item3;
            }

            // A non-empty first item supplies the user order; otherwise PresetOrder stays 0.
            var userPreset = _presetsStorage.GetUserPreset(Uuid);
            if (!string.IsNullOrEmpty(userPreset.Item1))
            {
                PresetOrder = userPreset.Item2;
            }
        }

        /// <summary>
        /// Acts only while hovered: a ready preview is drawn with the given settings, otherwise the
        /// manager shows the current image.
        /// </summary>
        public void UpdatePreview(PresetSettings presetSettings, bool isNeedUpdateImage)
        {
            if (IsMouseOver)
            {
                if (IsPreviewReady)
                {
                    SetImagePreviewLook(presetSettings);
                }
                else
                {
                    _presetPreviewManager?.ShowCurrentImage(IsSelected, isNeedUpdateImage);
                }
            }
        }

        public Task<bool> GetIsChangedAsync()
        {
            return null;
        }

        public void StopShowSinglePreview()
        {
            _token?.Cancel();
        }

        /// <summary>
        /// For an unselected item with a ready preview it waits 100 ms, then SetImagePreviewLook
        /// checks IsMouseOver again, so a StopShowSinglePreview during the wait means nothing is
        /// drawn. Selected or not-ready items show the current image at once with the update flag
        /// set.
        /// </summary>
        public async void ShowSinglePreview(PresetSettings presetSettings)
        {
            _token = new CancellationTokenSource();
            if (!IsSelected && IsPreviewReady)
            {
                await Task.Delay(DelayBetweenUserMoveMs);
                SetImagePreviewLook(presetSettings);
            }
            else
            {
                _presetPreviewManager?.ShowCurrentImage(IsSelected, true);
            }
        }

        public virtual IPreviewImage GetPresetPreviewImage(PresetSettings presetSettings)
        {
            return _presetPreviewManager?.GetPresetPreviewImage(presetSettings, false);
        }

        public virtual void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator,
            PresetSettings presetSettings, CancellationToken cancellationToken, bool isNeedUpdateInCache)
        {
            _presetPreviewManager?.GeneratePreview(presetPreviewGenerator, presetSettings, cancellationToken,
                isNeedUpdateInCache);
        }


        /// <summary>
        /// The current token goes to the manager so a preview in progress can be stopped when the
        /// hover ends.
        /// </summary>
        private void SetImagePreviewLook(PresetSettings presetSettings)
        {
            if (IsMouseOver)
            {
                _presetPreviewManager?.ShowPreview(presetSettings, IsSelected, _token.Token);
            }
        }

        public void AddUserPresetToStorage()
        {
            _presetsStorage.AddUserPreset(Uuid);
        }

        public void RemoveUserPresetFromStorage()
        {
            _presetsStorage.RemoveUserPreset(Uuid);
        }

        /// <summary>
        /// Updates the local flag and writes value, date and order to storage; AddToFavoritesDate
        /// and FavoritesOrder keep their constructor values.
        /// </summary>
        public void UpdateFavorite(in bool value, DateTime date, double order)
        {
            IsFavorite = value;
            _presetsStorage.UpdatePresetFavorite(Uuid, value, date, order);
        }

        /// <summary>
        /// Only storage changes; FavoritesOrder still holds the value read at construction.
        /// </summary>
        public void UpdatePresetFavoriteOrder(double order)
        {
            _presetsStorage.UpdatePresetFavoriteOrder(Uuid, order);
        }

        /// <summary>
        /// Only storage changes; PresetOrder still holds the value read at construction.
        /// </summary>
        public void UpdateUserPresetOrder(double order)
        {
            _presetsStorage.UpdateUserPresetOrder(Uuid, order);
        }

        public void UpdateName(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The amount is handed unchanged to the TemplateApplier, whose result is returned.
        /// </summary>
        public bool ApplyTemplate(float amount)
        {
            return _templateApplier.ApplyTemplate(amount);
        }

        public void ShowInFolder()
        {
            FileSystemHelper.FileSelect(string.Empty);
        }

        protected string GetName()
        {
            return string.Empty;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing; the semaphore is released only on
        /// the Dispose path, since during finalization other managed objects may already be gone.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _semaphoreSlim?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// Finalizer path, skipped after Dispose because of GC.SuppressFinalize.
        /// </summary>
        ~NewPresetItemModel()
        {
            Dispose(false);
        }
    }
}
