/*
 * Keeps the looks list in step with the open image. It tracks the current document and view
 * through Prism events delivered on the UI thread, picks which preset group is shown, applies,
 * saves, renames and deletes presets, and stores per-layer preset amounts. Thumbnails are built by
 * cloning the working document through the presets manager and asking each item model to update
 * under one shared CancellationTokenSource, which is cancelled whenever a newer batch starts or
 * the panel hides. In the presets-preview view, a loaded image preview goes through two one-shot
 * timer steps: first the bare image is shown, then a preview document is built that replaces the
 * working document.
 */
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Models.Document;
using Common.Core.Models.Presets;
using Common.Core.Models.Presets.Models;
using Common.Files.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using static Common.Infrastructure.Events.FlipRotateEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Common.Plugin;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.ViewModels;
using Common.Settings;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Unity;
using Application = System.Windows.Application;
using Timer = System.Threading.Timer;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// Holds the built group id, the working document, the single pending preview timer and the
    /// single batch cancellation source. Event handlers and timer ticks are routed to the UI
    /// thread, where these fields are read and replaced.
    /// </summary>
    public class PresetsListModel : IPresetsListModel
    {
        /// <summary>
        /// Preview requests and ready images for listeners; RequestPreviewForceUpdate is raised
        /// only while the presets panel is visible.
        /// </summary>
        public event Action RequestPreviewUpdate;
        public event Action RequestPreviewForceUpdate;
        public event Action RequestPreviewForceUpdateWithoutUI;
        public event Action<BitmapSource> PreviewUpdateWithoutRequestPreset;
        public event Action<BitmapSource> PreviewLookChanged;

        /// <summary>
        /// Re-raised from the matching event-aggregator handlers below, mostly unchanged;
        /// GroupPresetChanged carries the group to show and the refreshed group list.
        /// </summary>
        public event Action PresetAdded;
        public event Action<bool> HistoryStepChanged;
        public event Action<IImageDocument> DocumentUnloaded;
        public event Action<IImageDocument> DocumentLoaded;
        public event Action<ILayer> CurrentLayerCanged;
        public event Action<ILayer> FiltersInLayerCanged;
        public event Action<FiltersAmountChangedParameters> FiltersAmountChanged;
        public event Action<PresetsGroupChangedParameters> GroupPresetChanged;

        private readonly IImageSizeCalculator _imageSizeCalculator;
        private readonly IPresetsService _presetsService;
        private readonly IPresetsManager _presetsManager;
        private readonly ILayersManager _layersManager;
        private readonly IProcessingSettings _processingSettings;
        private readonly ICacheManager _cacheManager;
        /// <summary>
        /// Strategy handed to CloneDocuments. It is the preview variant after a preview document is
        /// built, the normal variant after a new editor document, and null once the document
        /// unloads.
        /// </summary>
        private ICreatePresetDocumentModel _createPresetDocumentModel;
        /// <summary>
        /// Id of the group whose item models were last built; 0 means none, so the next
        /// CreateOrUpdateGroupPreset rebuilds for any nonzero id it gets.
        /// </summary>
        private int _idGroupSelected;
        /// <summary>
        /// Either the editor's document or, in the presets-preview view, the preview document built
        /// from the loaded image preview.
        /// </summary>
        private IImageDocument _document;
        private OpenFileDialog _openFileDialog;
        private bool _isPresetsPanelVisible;
        /// <summary>
        /// Shared by every item update started in one batch; cancelling or replacing it stops the
        /// whole batch.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private NavigationToViewEnum _currentView;
        private bool _isSubscribeOnLoadImage;

        private readonly PreviewImageModel _previewImageModel;
        /// <summary>
        /// At most one pending preview step at a time; see RestartPreviewTimer.
        /// </summary>
        private Timer _timer;
        private readonly PreviewPresetSizeModel _previewSizeModel;
        private readonly SinglePreviewPresetModel _singlePreviewPresetModel;

        public IImageDocument ImageDocument => _document;
        public BitmapSource PreviewImage => _previewImageModel?.PreviewImage;

        public PresetsListModel(ICacheManager cacheManager,
            IPresetsService presetsService,
            IPresetsManager presetsManager,
            ILayersManager layersManager,
            IImageSizeCalculator imageSizeCalculator,
            IApplicationInfo applicationInfo,
            IEventAggregator eventAggregator)
        {
            // Injected services are checked with OrThrowIfNull. The three helper models below are
            // created here and kept for the life of this model.
            _imageSizeCalculator = imageSizeCalculator.OrThrowIfNull(nameof(imageSizeCalculator));
            _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
            _presetsManager = presetsManager.OrThrowIfNull(nameof(presetsManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _cacheManager = cacheManager.OrThrowIfNull(nameof(cacheManager));

            _processingSettings = AppSettings.ProcessingSettings;
            _previewImageModel = new PreviewImageModel(_presetsManager);
            _previewSizeModel = new PreviewPresetSizeModel();
           _singlePreviewPresetModel = new SinglePreviewPresetModel(_presetsManager);

            // Subscriptions start last, once every field the handlers read has been set.
            Init(applicationInfo, eventAggregator);
        }

        /// <summary>
        /// Prefers the group of the preset applied to the current layer. With no layer, or when the
        /// service does not know that uuid, it falls back to GetSelectedPresetGroup.
        /// </summary>
        public int GetSelectedPresetGroupFromDocument()
        {
            if (_document?.CurrentLayer is { } layer)
            {
                var idGroup = _presetsService.GetPreset(layer.FiltersGroup.Uuid)?.IdGroup;
                return idGroup ?? GetSelectedPresetGroup();
            }
            else
            {
                return GetSelectedPresetGroup();
            }
        }

        /// <summary>
        /// Order of preference: the group built most recently (any id above 0), then the group of
        /// the preset passed in plugin mode, then the id stored in common settings.
        /// </summary>
        public int GetSelectedPresetGroup()
        {
            if (_idGroupSelected > 0)
            {
                return _idGroupSelected;
            }
            else
            {
                if (TryGetPresetIfPluginMode(out IFiltersGroupDTO dto))
                {
                    return dto.IdGroup;
                }
                else
                {
                    return CommonSettings.Instance.GetLastSelectedGroupPresetId();
                }
            }
        }

        /// <summary>
        /// Returns new item models only when the group differs from the one already built. For the
        /// same group it returns null, so callers keep their current list.
        /// </summary>
        public IEnumerable<IPresetItemModel> CreateOrUpdateGroupPreset(int idGroup)
        {
            List<IPresetItemModel> presetItemModels = null;

            // An id that is not among the service's groups is replaced by the application's
            // default group id.
            bool groupNotExist = _presetsService.GetGroups().All(g => g.Id != idGroup);

            if (groupNotExist)
            {
                idGroup = ApplicationHelper.AppInfo.DefaultPresetGroupId;
            }

            if (idGroup != _idGroupSelected)
            {
                presetItemModels = _presetsService.GetGroupPreset(idGroup).Select(CreatePresetItemModel).ToList();
                // Runs before _idGroupSelected is updated, so inside
                // CreateCopiesDocumentForPreviewPresets idGroup still differs from it and the
                // documents are cloned for the new group. For example, switching from group 3 to
                // group 5 compares 5 with 3 there.
                ForceUpdatePreviewPresets(presetItemModels);
                _idGroupSelected = idGroup;
            }

            return presetItemModels;
        }

        /// <summary>
        /// Shows an amount on the current layer without committing it; UpdatePresetAmount is the
        /// committing counterpart. Does nothing without a layers service or current layer, or once
        /// the document's token is cancelled.
        /// </summary>
        public void PreviewUpdateAmount(IPresetItemModel itemModel)
        {
            if (_document?.LayersService != null && _document?.CurrentLayer != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                _document.LayersService.PreviewUpdateFiltersAmount(_document, _document.CurrentLayer.ID, itemModel.DTO.Amount);
            }
        }

        /// <summary>
        /// Commits the item's amount to the current layer's filters with the document token, then
        /// records it per layer so GetPresetAmountForLayer can return it later.
        /// </summary>
        public void UpdatePresetAmount(IPresetItemModel itemModel)
        {
            if (_document?.LayersService != null && _document?.CurrentLayer != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                _document.LayersService.SetCurrentFiltersAmount(_document, itemModel.DTO.Amount, _document.CancellationToken);
                UpdateLayerPresetAmount(itemModel);
            }
        }

        /// <summary>
        /// Keeps LayerPresetAmounts keyed by preset uuid. An amount below 1 is stored, one that
        /// IsCloseTo treats as 1 with 1e-05 removes the entry, and any larger amount leaves the
        /// entry untouched.
        /// </summary>
        public void UpdateLayerPresetAmount(IPresetItemModel itemModel)
        {
            if (_document?.CurrentLayer != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var layer = _document.CurrentLayer;
                if (itemModel.DTO.Amount < 1d)
                {
                    // Removing first means Add never meets the key already present, so an older
                    // amount is replaced.
                    if (layer.LayerPresetAmounts.ContainsKey(itemModel.DTO.Uuid))
                    {
                        layer.LayerPresetAmounts.Remove(itemModel.DTO.Uuid);
                    }

                    layer.LayerPresetAmounts.Add(itemModel.DTO.Uuid, itemModel.DTO.Amount);
                }
                else if (itemModel.DTO.Amount.IsCloseTo(1d, 1e-05))
                {
                    // Dropping the entry makes GetPresetAmountForLayer fall back to the layer's
                    // FiltersAmount.
                    if (layer.LayerPresetAmounts.ContainsKey(itemModel.DTO.Uuid))
                    {
                        layer.LayerPresetAmounts.Remove(itemModel.DTO.Uuid);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a percentage: the stored per-layer amount of the applied preset if present,
        /// otherwise the layer's FiltersAmount, or 100 with no layer. The int cast truncates, so
        /// 0.5 gives 50 and 0.999 gives 99.
        /// </summary>
        public int GetPresetAmountForLayer()
        {
            var amount = 1d;

            if (_document?.CurrentLayer is { } layer)
            {
                if (layer.LayerPresetAmounts.ContainsKey(layer.FiltersGroup.Uuid))
                {
                    amount = layer.LayerPresetAmounts[layer.FiltersGroup.Uuid];
                }
                else
                {
                    amount = layer.FiltersAmount;
                }
            }

            return (int)(amount * 100);
        }

        /// <summary>
        /// Returns an already finished task holding false when nothing is applied; otherwise
        /// returns the task from SetSelectedPresetAsync.
        /// </summary>
        public Task PresetSelectedAsync(IFiltersGroupDTO selectedItem)
        {
            Task<bool> task = Task.FromResult(false);

            // In the custom adjustment view a selection is ignored entirely, without navigating.
            if (_currentView == NavigationToViewEnum.CustomAdjustment)
            {
                return task;
            }

            // Any other view switches to the Looks module before the preset is applied; Looks and
            // PresetsPreview stay where they are.
            if (_currentView != NavigationToViewEnum.Looks && _currentView != NavigationToViewEnum.PresetsPreview && selectedItem != null)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Looks);
            }

            try
            {
                if (selectedItem != null && _document != null)
                {
                    if (_document.CancellationToken.IsCancellationRequested)
                    {
                        return task;
                    }

                    // Reselecting the preset already applied to the current layer starts nothing.
                    if (!selectedItem.Uuid.Equals(_document?.CurrentLayer?.FiltersGroup?.Uuid))
                    {
                        task = SetSelectedPresetAsync(_document, _presetsService, _layersManager, selectedItem);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }

            return task;
        }

        /// <summary>
        /// Subscribes every handler on the UI thread; the false argument tells Prism to hold the
        /// subscriber by a weak reference.
        /// </summary>
        private void Init(IApplicationInfo applicationInfo, IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<FiltersAmountChanged>().Subscribe(OnFiltersAmountChanged, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<FiltersInLayerChanged>().Subscribe(OnFiltersInLayerChanged, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<LoadNewGroup>().Subscribe(OnLoadNewGroup, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(OnFlipRotateChanged, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(OnSelectedImageChanged, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<PresetsPreviewUpdated>().Subscribe(OnPresetPreviewsUpdated, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<DocumentContentChangedEvent>().Subscribe(OnDocumentContentChangedEvent, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<ImagePreviewLoaded>().Subscribe(OnImagePreviewLoaded, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<UserChangedStep>().Subscribe(OnHistoryUserChangedStep, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            // The dialog is built once and reused for every later load request.
            _openFileDialog = CreateLoadPresetPackDialog();

            // A presets path placed in application properties is loaded right away. OnLoadNewGroup
            // clears that property, so the path is used once.
            if (Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                OnLoadNewGroup();
            }
        }

        /// <summary>
        /// The looks storage reads the looks and their groups again when the licence state changes
        /// (the user's only for a member); the list then takes the groups, and the looks of the
        /// group it shows are made again from the storage.
        /// </summary>
        [InjectionMethod]
        public void ReloadOnLicenseChange(ILicenseChecker licenseChecker)
        {
            // Queues the reload on the UI dispatcher, where the other handlers of this model run.
            licenseChecker.LicenseStateChanged += () => Application.Current.Dispatcher.BeginInvoke(new Action(OnLicenseStateChanged));
        }

        private void OnLicenseStateChanged()
        {
            // GetSelectedPresetGroup is read before _idGroupSelected is reset, so listeners are
            // told to show the group that is already shown.
            RaiseGroupPresetChanged(new PresetsGroupChangedParameters(GetSelectedPresetGroup(), AddPresetsResultEnum.None, GetGroups(), string.Empty));
            // No group built yet, so the one shown is built again from the storage's new looks.
            _idGroupSelected = 0;
            RaiseForceUpdatePreviewPresets();
        }

        /// <summary>
        /// Acts only on a real change of visibility.
        /// </summary>
        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            if (_isPresetsPanelVisible != isVisible)
            {
                _isPresetsPanelVisible = isVisible;

                if (isVisible)
                {
                    // In PresetsPreview, the stored image is shown and the preview document build
                    // is scheduled; other views ask listeners for an ordinary refresh.
                    if (_currentView == NavigationToViewEnum.PresetsPreview)
                    {
                        RaiseSetPreviewWithoutPresetAndUpdatePresetForPreview(_previewImageModel);
                    }
                    else
                    {
                        RequestPreviewUpdate?.Invoke();
                    }
                }
                else
                {
                    // Hiding the panel cancels the running thumbnail batch and the service's
                    // preview work.
                    StopUpdatePresetsPreview();
                }
            }
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            _currentView = view;
        }

        /// <summary>
        /// Accepts a new image preview only while the preview model generates presets for previews.
        /// Earlier thumbnail work is cancelled before the image is stored.
        /// </summary>
        private void OnImagePreviewLoaded(ImagePreviewLoadedArgs args)
        {
            if (args == null)
            {
                return;
            }

            if (_previewImageModel.IsGeneratePresetsForPreview == false)
            {
                return;
            }

            StopUpdatePresetsPreview();
            _previewImageModel.SetPreviewImage(args);

            if (_isPresetsPanelVisible)
            {
                // First of two delayed steps. After PreviewWithoutPresetDelayMilliseconds the bare
                // image is shown, and that step schedules the preview document build.
                RestartPreviewTimer(_previewImageModel, _previewImageModel.PreviewWithoutPresetDelayMilliseconds, RaiseSetPreviewWithoutPresetAndUpdatePresetForPreview);
            }
        }

        /// <summary>
        /// Does nothing once the preview token is cancelled; otherwise it disposes the previous
        /// timer so its step is abandoned.
        /// </summary>
        private void RestartPreviewTimer(PreviewImageModel previewImageModel, int tickDelay, Action<PreviewImageModel> timerTickCallback)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (_timer != null)
            {
                _timer.Dispose();
            }

            // One-shot timer: the due time is tickDelay and the period is infinite, so the
            // callback fires once. The tick is passed to the UI thread before the step runs.
            // Replacing the timer drops any pending tick, so only the latest scheduled step runs.
            Timer timer = null;
            timer = new Timer(_ =>
            {
                Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Compares against the timer that created this tick, so a tick from a replaced
                    // timer that was already queued on the dispatcher is ignored.
                    if (_timer == timer)
                    {
                        timerTickCallback(previewImageModel);
                    }
                }));
            });
            _timer = timer;
            _timer.Change(tickDelay, Timeout.Infinite);
        }

        /// <summary>
        /// Second delayed step: builds a preview document from the loaded preview image and makes
        /// it the working document, so later cloning and thumbnails use it. Each guard aborts when
        /// the preview was cancelled, generation is off, the panel is hidden, the view is not
        /// PresetsPreview, or no image is loaded.
        /// </summary>
        private void UpdatePreviewPresetsForImagePreview(PreviewImageModel previewImageModel)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (previewImageModel.IsGeneratePresetsForPreview == false)
            {
                return;
            }

            if (_isPresetsPanelVisible == false)
            {
                return;
            }

            if (_currentView != NavigationToViewEnum.PresetsPreview || previewImageModel.PreviewMiplImage == null)
            {
                return;
            }

            try
            {
                var createPreviewModel = new CreatePresetDocumentForPreviewModel(_imageSizeCalculator);
                var previewImageDocument = _presetsManager.CreatePreviewDocument(createPreviewModel, previewImageModel.PreviewMiplImage, _cacheManager, previewImageModel.ImageModelGuid, previewImageModel.PreviewCancellationToken);
                previewImageModel.SetPreviewImageDocument(previewImageDocument);
                // Both fields switch together, so CloneDocuments gets the preview strategy along
                // with the preview document.
                _createPresetDocumentModel = createPreviewModel;
                _document = previewImageDocument;
                DocumentLoaded?.Invoke(previewImageDocument);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Shows the bare preview image, then schedules UpdatePreviewPresetsForImagePreview after
        /// PreviewGenerateDelayMilliseconds; this runs only in the PresetsPreview view.
        /// </summary>
        private void RaiseSetPreviewWithoutPresetAndUpdatePresetForPreview(PreviewImageModel previewImageModel)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (previewImageModel.IsGeneratePresetsForPreview == false || _currentView != NavigationToViewEnum.PresetsPreview)
            {
                return;
            }

            SetPreviewWithoutPreset(previewImageModel);
            RestartPreviewTimer(previewImageModel, previewImageModel.PreviewGenerateDelayMilliseconds, UpdatePreviewPresetsForImagePreview);
        }

        /// <summary>
        /// Pushes the stored preview image through PreviewUpdateWithoutRequestPreset; it is skipped
        /// when cancelled, when not generating, or when there is no image yet.
        /// </summary>
        private void SetPreviewWithoutPreset(PreviewImageModel previewImageModel)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (previewImageModel.IsGeneratePresetsForPreview == false)
            {
                return;
            }

            if (previewImageModel.PreviewImage == null)
            {
                return;
            }

            OnPreviewUpdateWithoutRequestPreset(previewImageModel.PreviewImage);
        }

        /// <summary>
        /// A new editor document replaces any preview document and restores the normal clone
        /// strategy with the shared preview size model.
        /// </summary>
        private void OnNewDocumentChanged(IImageDocument document)
        {
            _previewImageModel.SetPreviewImageDocument(null);

            if (document?.ImageStorage?.ImageState != null && _isSubscribeOnLoadImage == false)
            {
                _isSubscribeOnLoadImage = true;
            }

            _createPresetDocumentModel = new CreatePresetDocumentModel(_imageSizeCalculator, _previewSizeModel);
            _document = document;
            // The single preview model is pointed at the same document, so later preview copies
            // and preview settings come from it.
            _singlePreviewPresetModel.SetOriginalDocument(document);
            DocumentLoaded?.Invoke(document);
        }

        /// <summary>
        /// Always clears the single preview model's document. It drops _document and cancels
        /// thumbnails only while presets are not generated for previews; during preview generation
        /// the working document is kept.
        /// </summary>
        private void OnSelectedImageChanged()
        {
            _singlePreviewPresetModel.SetOriginalDocument(null);

            if (_document != null && _previewImageModel.IsGeneratePresetsForPreview == false)
            {
                DocumentUnloaded?.Invoke(_document);
                _createPresetDocumentModel = null;
                _document = null;
                StopUpdatePresetsPreview();
            }
        }

        /// <summary>
        /// A path from application properties takes priority and is consumed. Otherwise the user
        /// picks a file, and a cancelled dialog adds nothing.
        /// </summary>
        private void OnLoadNewGroup()
        {
            if (Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                string pathPresets = Application.Current.Properties["PresetsFilePathArgName"].ToString();
                Application.Current.Properties["PresetsFilePathArgName"] = null;
                AddNewGroup(pathPresets);
            }
            else
            {
                if (_openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    AddNewGroup(_openFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// A failed add raises nothing. Any other result raises GroupPresetChanged with the new
        /// group id, the refreshed list and the file path, then raises PresetAdded.
        /// </summary>
        public void AddNewGroup(string filePath)
        {
            var addNewGroupResult = _presetsService == null
                ? IOContainer.Instance.Resolve<IPresetsStorage>().AddNewGroup(filePath)
                : _presetsService.AddNewGroup(filePath);

            if (addNewGroupResult.AddPresetsResult != AddPresetsResultEnum.Fail)
            {
                var parameters = new PresetsGroupChangedParameters(addNewGroupResult.GroupID, addNewGroupResult.AddPresetsResult, GetGroups(), filePath);
                RaiseGroupPresetChanged(parameters);
                PresetAdded?.Invoke();
            }
        }

        /// <summary>
        /// Only an access denial returns false; other exceptions from CopyPreset reach the caller.
        /// </summary>
        public bool CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            try
            {
                _presetsService.CopyPreset(preset, newPlacePath);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        public void DeleteCustomPreset(IFiltersGroupDTO preset)
        {
            _presetsService.DeletePreset(preset);
        }

        /// <summary>
        /// After deletion, the list moves to the default group if the deleted group was shown, and
        /// otherwise stays on the current group. The parameters carry AddPresetsResultEnum.Fail as
        /// their result.
        /// </summary>
        public void DeleteCustomPresetsGroup(GroupPreset group)
        {
            _presetsService.DeleteGroup(group);
            var parameters = new PresetsGroupChangedParameters(group.Id == _idGroupSelected ? ApplicationHelper.AppInfo.DefaultPresetGroupId : _idGroupSelected, AddPresetsResultEnum.Fail, GetGroups(), string.Empty);
            RaiseGroupPresetChanged(parameters);
        }

        private void OnHistoryUserChangedStep(bool canUpdate)
        {
            HistoryStepChanged?.Invoke(canUpdate);
        }

        private void OnFiltersInLayerChanged(ILayer layer)
        {
            FiltersInLayerCanged?.Invoke(layer);
        }

        private void OnFiltersAmountChanged(FiltersAmountChangedParameters parameters)
        {
            FiltersAmountChanged?.Invoke(parameters);
        }

        /// <summary>
        /// Saves the current document's settings as a new preset. Returns null when there is no
        /// document, or when the shown group does not list user looks, in which case PresetAdded is
        /// raised.
        /// </summary>
        public IPresetItemModel CreatePreset(string presetName, bool isSaveDcp, IEnumerable<IPresetItemModel> presetModels)
        {
            if (_document != null)
            {
                var newPresetDto = _presetsService.SavePreset(_document, presetName, isSaveDcp);
                // User looks are added to the visible list only when group 1 or the user group is
                // selected. In those cases idGroup always equals _idGroupSelected. In other groups
                // the list is told a preset was added instead.
                if (_idGroupSelected == 1
                    || _idGroupSelected == (int)SydalinGroupPresets.User)
                {
                    var idGroup = _idGroupSelected == 1
                        ? _idGroupSelected
                        : (int)SydalinGroupPresets.User;
                    var presetModel = CreatePresetItemModel(newPresetDto);
                    presetModel.Position = _presetsService.GetPresetPositionInGroup(newPresetDto.Uuid, idGroup);

                    // Clones documents only if the presets manager asks for it; the id passed
                    // equals _idGroupSelected, so no clone is forced by a group change.
                    CreateCopiesDocumentForPreviewPresets(presetModels, _idGroupSelected);

                    if (_isPresetsPanelVisible)
                    {
                        // Uses the batch source as it is now, possibly the one just created by the
                        // clone step, so a later batch cancels this item too.
                        presetModel.UpdateDocumentAsync(_cancellationTokenSource);
                    }

                    return presetModel;
                }
                else
                {
                    PresetAdded?.Invoke();
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Forwards the change only for a layer of the working document; layer changes from other
        /// documents are dropped.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer layer)
        {
            if (_document?.Layers?.Contains(layer) == true)
            {
                CurrentLayerCanged?.Invoke(layer);
            }
        }

        /// <summary>
        /// Flip or rotation, refreshed previews and content changes all redraw the thumbnails, but
        /// only while the panel is visible.
        /// </summary>
        private void OnFlipRotateChanged(FlipRotateInfo flipRotateInfo)
        {
            RaiseForceUpdatePreviewPresets();
        }

        private void OnPresetPreviewsUpdated()
        {
            RaiseForceUpdatePreviewPresets();
        }

        private void OnDocumentContentChangedEvent()
        {
            RaiseForceUpdatePreviewPresets();
        }

        private void OnPreviewUpdateWithoutRequestPreset(BitmapSource image)
        {
            if (image != null)
            {
                PreviewUpdateWithoutRequestPreset?.Invoke(image);
            }
        }

        private void RaiseGroupPresetChanged(PresetsGroupChangedParameters parameters)
        {
            GroupPresetChanged?.Invoke(parameters);
        }

        /// <summary>
        /// A hidden panel gets no request here; it is refreshed when
        /// OnPresetsPanelVisibilityChanged sees it shown again.
        /// </summary>
        private void RaiseForceUpdatePreviewPresets()
        {
            if (_isPresetsPanelVisible)
            {
                RequestPreviewForceUpdate?.Invoke();
            }
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _presetsService.GetGroups();
        }

        /// <summary>
        /// True only in plugin mode with a non-empty preset uuid that the service resolves;
        /// otherwise preset is null.
        /// </summary>
        public bool TryGetPresetIfPluginMode(out IFiltersGroupDTO preset)
        {
            if (PluginManager.Instance.IsPluginMode && !string.IsNullOrEmpty(PluginManager.Instance.PresetUuid))
            {
                preset = _presetsService.GetPreset(PluginManager.Instance.PresetUuid);
            }
            else
            {
                preset = null;
            }

            return preset != null;
        }

        /// <summary>
        /// Runs the apply step on the thread pool, passing the result of Clone rather than
        /// selectedItem itself. The history description is built inside the task. The task
        /// completes with true when SetPreset returns, and an exception from SetPreset ends the
        /// task with that exception.
        /// </summary>
        private static Task<bool> SetSelectedPresetAsync(IImageDocument document, IPresetsService presetsService, ILayersManager layersManager, IFiltersGroupDTO selectedItem)
        {
            var clonePreset = selectedItem.Clone();

            return Task.Run(() =>
            {
                var description = GetHistoryStepDescription(clonePreset);
                presetsService.SetPreset(document, layersManager, clonePreset, document.HistoryService, description);

                return true;
            });
        }

        public void UpdateFavorite(IFiltersGroupDTO dto, bool isFavorite)
        {
            _presetsService.UpdatePresetFavorite(dto.Uuid, isFavorite);
        }

        /// <summary>
        /// Refreshes thumbnails for the shown group, then rebuilds the single preview document
        /// without waiting for it.
        /// </summary>
        public void UpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList)
        {
            UpdatePreviewPresets(presetsModelList, _idGroupSelected);
            _singlePreviewPresetModel.ReinitPreviewDocumentAsync().DontAwait();
        }

        /// <summary>
        /// Like UpdatePreviewPresets, but it first cancels running work and updates each model's
        /// document instead of only its preview.
        /// </summary>
        public void ForceUpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList)
        {
            ForceUpdatePreviewPresets(presetsModelList, _idGroupSelected);
            _singlePreviewPresetModel.ReinitPreviewDocumentAsync().DontAwait();
        }

        /// <summary>
        /// Gives every item the same ready image; skipped when the image or the list is null.
        /// </summary>
        public void UpdatePreviewWithoutRequestPreset(BitmapSource image, IEnumerable<IPresetItemModel> presetModels)
        {
            if (image != null && presetModels != null)
            {
                presetModels.ToList().ForEach(model => { model.ForceUpdatedPreview(image); });
            }
        }

        public void SetImagePreviewLook(BitmapSource pictureSource)
        {
            PreviewLookChanged?.Invoke(pictureSource);
        }

        public ValueTask<IImageDocument> GetPreviewDocumetCopyAsync()
        {
            return _singlePreviewPresetModel.GetPreviewDocumetCopyAsync();
        }

        public ValueTask<IPreviewSettings> CreatePreviewSettingsAsync()
        {
            return _singlePreviewPresetModel.CreatePreviewSettingsAsync();
        }

        /// <summary>
        /// Bundles the preset with the shared preview size model and the given batch source for one
        /// item update.
        /// </summary>
        public PresetUpdateDTO CreateNewUpdateDTO(IFiltersGroupDTO filtersGroup, CancellationTokenSource token)
        {
            return new PresetUpdateDTO(filtersGroup, _previewSizeModel, token);
        }

        /// <summary>
        /// Starts an elevated copy of the executable first, then closes this one through the files
        /// Close command.
        /// </summary>
        public void RestartAppWithAdminRights()
        {
            Elevate();
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        /// <summary>
        /// Finds the list item of the preset applied to the current layer. Returns null without a
        /// layer, when the layer's IsPresetChanged is set, or when no item has that uuid.
        /// </summary>
        public PresetItemViewModel GetPresetForCurrentLayer(IEnumerable<PresetItemViewModel> presetItems)
        {
            var layer = _document?.CurrentLayer;
            if (layer == null)
            {
                return null;
            }

            if (layer.IsPresetChanged)
            {
                return null;
            }

            var dto = layer.FiltersGroup;
            return GetItemModelByDTO(presetItems, dto.Uuid);
        }

        /// <summary>
        /// When CreateCopiesDocumentForPreviewPresets returns a source, it has already started
        /// document updates, so nothing else runs. Otherwise, with the panel visible and a live
        /// document, a new batch source is made and each item only refreshes its preview.
        /// </summary>
        private void UpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList, int idGroup)
        {
            var updatePresetSynchronization = CreateCopiesDocumentForPreviewPresets(presetsModelList, idGroup);

            if (updatePresetSynchronization == null)
            {
                if (_isPresetsPanelVisible == false)
                {
                    return;
                }

                if (_document == null)
                {
                    return;
                }
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                updatePresetSynchronization = CreatePreviewSynchronization();
                presetsModelList.ToList().ForEach(model => model.UpdatePreviewPresetAsync(updatePresetSynchronization));
            }
        }

        /// <summary>
        /// Cancels current thumbnail work before anything else, so cloning and item updates start
        /// fresh.
        /// </summary>
        private void ForceUpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList, int idGroup)
        {

            StopUpdatePresetsPreview();
            var updatePresetSynchronization = CreateCopiesDocumentForPreviewPresets(presetsModelList, idGroup);

            if (updatePresetSynchronization == null)
            {
                if (_isPresetsPanelVisible == false)
                {
                    return;
                }

                if (_document == null)
                {
                    return;
                }
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                updatePresetSynchronization = CreatePreviewSynchronization();
                presetsModelList.ToList().ForEach(model => model.UpdateDocumentAsync(updatePresetSynchronization));
            }
        }

        /// <summary>
        /// Clones the working document for thumbnails when the list is non-empty, the panel is
        /// visible, and either the presets manager reports a clone is needed or idGroup differs
        /// from the built group. It then starts document updates on every item under a new batch
        /// source and returns that source. Null means nothing was started; for example, an empty
        /// list or a hidden panel returns null at once.
        /// </summary>
        private CancellationTokenSource CreateCopiesDocumentForPreviewPresets(IEnumerable<IPresetItemModel> presetModels, int idGroup)
        {
            CancellationTokenSource result = null;
            
            if (presetModels.Any() && _isPresetsPanelVisible)
            {
                if (_presetsManager.GetNeedCloneDocument(_document) || idGroup != _idGroupSelected)
                {
                    if (_document == null)
                    {
                        return result;
                    }
                    if (_document.CancellationToken.IsCancellationRequested)
                    {
                        return result;
                    }
                    
                    // The source is made before cloning, so the previous batch is cancelled before
                    // its documents are replaced.
                    result = CreatePreviewSynchronization();
                    _presetsManager.CloneDocuments(_createPresetDocumentModel, _document, _document.CancellationToken);
                    if (presetModels != null)
                    {

                        presetModels.ToList().ForEach(m => m.UpdateDocumentAsync(result));
                    }


                }

            }
            
            return result;
        }

        /// <summary>
        /// Cancels and forgets the batch source, then tells the presets service to stop its own
        /// preview work; with no batch running, only the service is told.
        /// </summary>
        private void StopUpdatePresetsPreview()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource = null;
            }

            _presetsService.StopUpdatePresetPreview();
        }

        /// <summary>
        /// Keeps at most one live source: the previous one is cancelled before the new one is
        /// stored and returned.
        /// </summary>
        private CancellationTokenSource CreatePreviewSynchronization()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource = null;
            }

            _cancellationTokenSource = new CancellationTokenSource();

            return _cancellationTokenSource;
        }

        public IPresetsService GetPresetService()
        {
            return _presetsService;
        }

        /// <summary>
        /// Saves the current document as a preset with isSaveDcp set and builds its item,
        /// positioned within the shown group. Needs a document and a visible panel, otherwise
        /// returns null.
        /// </summary>
        public IPresetItemModel UpdatePreset(string name)
        {
            if (_document != null && _isPresetsPanelVisible)
            {
                var newPreset = _presetsService.SavePreset(_document, name, true);
                var newPresetModel = CreatePresetItemModel(newPreset);
                newPresetModel.Position = _presetsService.GetPresetPositionInGroup(newPreset.Uuid, _idGroupSelected);
                newPresetModel.UpdateDocumentAsync(_cancellationTokenSource);

                return newPresetModel;
            }

            return null;
        }

        /// <summary>
        /// Renames on disk, then in the service. A composite preset lives in a folder two levels
        /// above its file path, so that folder is renamed. For example, with extension .ext,
        /// C:\G\Old.ext\sub\p.xyz gives group path C:\G, old folder C:\G\Old.ext and new folder
        /// C:\G\New.ext, and the file path becomes C:\G\New.ext\sub\p.xyz. Only access denial
        /// returns false.
        /// </summary>
        public bool RenamePreset(IPresetItemModel itemModel, string newName)
        {
            try
            {
                var extension = AppSettings.GetPresetExtension(true);

                if (itemModel.DTO.IsCompositePreset)
                {
                    string pathPresetGroup = Path.GetFullPath(Path.Combine(itemModel.DTO.PresetFilePath, @"..\..\.."));
                    string oldFolderPath = Path.GetFullPath(Path.Combine(itemModel.DTO.PresetFilePath, @"..\.."));
                    string newFolderPath = pathPresetGroup + "\\" + newName + extension;

                    // Equal paths mean the name is unchanged, and Directory.Move refuses a move
                    // onto the same path.
                    if (Equals(oldFolderPath, newFolderPath))
                    {
                        return true;
                    }

                    Directory.Move(oldFolderPath, newFolderPath);
                    itemModel.DTO.PresetFilePath = itemModel.DTO.PresetFilePath.Replace(oldFolderPath, newFolderPath);
                }
                else
                {
                    // A single-file preset is renamed in its own folder, taking its extension from
                    // settings rather than from the old file.
                    string newpath = Path.GetDirectoryName(itemModel.DTO.PresetFilePath) + "\\" + newName + extension;
                    File.Move(itemModel.DTO.PresetFilePath, newpath);
                    itemModel.DTO.PresetFilePath = newpath;
                }

                itemModel.DTO.Name = newName;
                // The service rereads the renamed file for the shown group; a null result leaves
                // the item's filters group as it was.
                var filtersGroupModel = _presetsService.UpdatePresetFromFile(itemModel.DTO.PresetFilePath, newName, _idGroupSelected);

                if (filtersGroupModel != null)
                {
                    itemModel.UpdateFiltersGroup(filtersGroupModel);
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds an adjustment layer after the current one, unless the document's token is
        /// cancelled.
        /// </summary>
        public void OverlayPreset()
        {
            if (_document?.LayersService != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                _document?.LayersService.AddAdjustmentLayerAfterCurrent(_document, _document.CancellationToken);
            }
        }

        /// <summary>
        /// Virtual so a derived model can supply its own item type; every item gets this model as
        /// its owner.
        /// </summary>
        protected virtual IPresetItemModel CreatePresetItemModel(IFiltersGroupDTO dto)
        {
            return new PresetItemModel(this, _presetsService, _imageSizeCalculator, dto);
        }

        /// <summary>
        /// Matches items by their DTO uuid; the first match wins, and a null list gives null.
        /// </summary>
        private PresetItemViewModel GetItemModelByDTO(IEnumerable<PresetItemViewModel> presetModels, string uuid)
        {
            if (presetModels == null)
            {
                return null;
            }

            return presetModels.FirstOrDefault(item => item.Model.DTO.Uuid.Equals(uuid));
        }

        /// <summary>
        /// More than one supported pack extension uses a multi-extension filter; otherwise the
        /// dialog filters on the group file extension.
        /// </summary>
        private OpenFileDialog CreateLoadPresetPackDialog()
        {
            if (_processingSettings.SupportedPresetPackExtensions.Count > 1)
            {
                return FileDialogHelper.CreateMultiOpenFileDialog(FileDialogHelper.GetMultiExtensionsFilter(string.Empty, _processingSettings.SupportedPresetPackExtensions));
            }

            return FileDialogHelper.CreateGroupPresetOpenFileDialog(_processingSettings.PresetGroupFileExtension);
        }

        /// <summary>
        /// The runas verb with UseShellExecute asks Windows to start the same executable with
        /// administrator rights, in the current working directory.
        /// </summary>
        private static void Elevate()
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                FileName = System.Windows.Forms.Application.ExecutablePath,
                Verb = "runas"
            };

            ProcessRunner.Start(processStartInfo);
        }

        /// <summary>
        /// Builds the history text from one of two translated templates, chosen by an
        /// ApplicationHelper flag and filled with the preset name.
        /// </summary>
        private static string GetHistoryStepDescription(IFiltersGroupDTO preset)
        {
            if (ApplicationHelper.IsAurora)
            {
                return string.Format(TranslatorExtension.Translate("Aurora HDR Look {0}: Activated"), preset.Name);
            }
            else
            {
                return string.Format(TranslatorExtension.Translate("Sydalin Look {0}: Activated"),preset.Name);
            }
        }
    }
}
