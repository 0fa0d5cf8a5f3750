/*
 * Turns key presses and shortcut bindings into application commands for the WPF shell. The
 * constructor takes command managers from the two mediator containers in
 * CommandMediatorContainer.Instance and subscribes to Prism progress events. InitShortcuts wraps
 * those managers' commands, or local methods, in DelegateCommand properties. BlockShortcuts sets
 * those properties back to null while progress is shown, and both methods then raise
 * PropertyChanged for every public property so bindings pick up the change. Raw key events arrive
 * through two generic commands; unless a TextBox or MenuItem has focus, they route arrows, paging
 * keys, Space, Alt, Escape and the pipe key to navigation commands or Prism events, and most
 * handlers do nothing until InitShortcuts has run.
 */
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Infrastructure.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Interfaces.ViewModels;
using System.Windows.Media;
using Common.Infrastructure.DataModels;
using static Common.Infrastructure.Events.KeyDownEvents;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.MVVM;
using Common.Plugin;
using Common.Web.Helpers;
using Prism.Events;
using Prism.Commands;
using System.Reflection;
using Sydalin.DAM.PreferencesDialog.Views;

namespace Sydalin.DAM.AppBase.ViewModels
{
  public class ShortcutsViewModel : ObservableItem, IShortcutsViewModel
  {
    /// <summary>
    /// Command managers cached once by the constructor from the DAM and common mediator containers;
    /// InitShortcuts wraps their commands each time it runs.
    /// </summary>
    private readonly PanelsVisibiltyCommandManager _panelsVisibilityCommandManager;
    private readonly ImageCommandManager _commonImageCommands;
    private readonly AttributesCommandManager _attributeCommands;
    private readonly GalleryCommandManager _galleryCommands;
    private readonly ContentCommandManager _contentCommands;
    private readonly FilesCommandManager _fileCommands;
    private readonly PresetsCommandManager _presetsCommandManager;
    private readonly DAMHistoryCommandManager _damHistoryCommands;
    private readonly DAMFilesCommandManager _damFilesCommandManager;
    private readonly NodeCommandManager _nodeCommandManager;
    private readonly BatchCommandManager _batchCommandManager;
    private readonly ToolsCommandManager _toolsCommandManager;
    private readonly ModesCommandManager _modesCommandManager;
    private readonly MaskCommandManager _maskCommandManager;
    /// <summary>
    /// Used both to subscribe to progress events and to publish key events (Escape, Alt, Space).
    /// </summary>
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Backing field for the lazily built AddFolderCommand. That property has no setter, so
    /// BlockShortcuts never clears it.
    /// </summary>
    private DelegateCommand _addFolderCommand;
    /// <summary>
    /// True after InitShortcuts and false after BlockShortcuts. Most key handlers return early
    /// while it is false, and OnHideProgress reads it to decide whether to rebuild the commands.
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// Shortcut commands stay null until InitShortcuts runs and become null again after
    /// BlockShortcuts. Bindings see each change through the notifications raised by
    /// RaiseCommandChanged.
    /// </summary>
    public DelegateCommand IncreaseCommand { get; private set; }
    public DelegateCommand DecreaseCommand { get; private set; }
    public DelegateCommand SetUnrated { get; private set; }
    public DelegateCommand SetOneStar { get; private set; }
    public DelegateCommand SetTwoStar { get; private set; }
    public DelegateCommand SetThreeStar { get; private set; }
    public DelegateCommand SetFourStar { get; private set; }
    public DelegateCommand SetFiveStar { get; private set; }
    public DelegateCommand SetRedLabel { get; private set; }
    public DelegateCommand SetYellowLabel { get; private set; }
    public DelegateCommand SetGreenLabel { get; private set; }
    public DelegateCommand SetBlueLabel { get; private set; }
    public DelegateCommand SetFlagged { get; private set; }
    public DelegateCommand RejectOrSubtractCommand { get; private set; }
    public DelegateCommand SetUnflagged { get; private set; }
    public DelegateCommand SetColorLabelNoneCommand { get; private set; }
    public DelegateCommand MoveToTrashCommand { get; private set; }
    public DelegateCommand ShowInExplorerCommand { get; private set; }

    /// <summary>
    /// Getter-only and assigned in the constructor, so it works before InitShortcuts and
    /// BlockShortcuts cannot clear it through reflection.
    /// </summary>
    public DelegateCommand CloseApp { get;}
    public DelegateCommand SwitchView { get; private set; }
    public DelegateCommand NavigateToPrevImage { get; private set; }
    public DelegateCommand NavigateToNextImage { get; private set; }
    public DelegateCommand NavigateToUpperImage { get; private set; }
    public DelegateCommand NavigateToLowerImage { get; private set; }
    public DelegateCommand NavigateToFirstInRowImage { get; private set; }
    public DelegateCommand NavigateToLastInRowImage { get; private set; }
    public DelegateCommand NavigateToFirstImage { get; private set; }
    public DelegateCommand NavigateToLastImage { get; private set; }
    public DelegateCommand NavigateToPageUpImage { get; private set; }
    public DelegateCommand NavigateToPageDownImage { get; private set; }
    public DelegateCommand ZoomOut { get; private set; }
    public DelegateCommand ZoomIn { get; private set; }
    public DelegateCommand Undo { get; private set; }
    public DelegateCommand Redo { get; private set; }
    public DelegateCommand NavigateToNextLook { get; private set; }
    public DelegateCommand NavigateToPrevLook { get; private set; }
    public DelegateCommand SelectAll { get; private set; }
    public DelegateCommand DeselectAll { get; private set; }
    public DelegateCommand OpenImageCommand { get; private set; }

    public DelegateCommand ShowPreferencesCommand { get; private set; }
    public DelegateCommand ExportCommand { get; private set; }

    public DelegateCommand PrintImageCommand { get; private set; }
    public DelegateCommand SyncAdjustmentCommand { get; private set; }
    public DelegateCommand BatchProcessingCommand { get; private set; }
    public DelegateCommand BrushModeCommand { get; private set; }
    public DelegateCommand CropCommand { get; private set; }
    public DelegateCommand RadialModeCommand { get; private set; }
    public DelegateCommand NavigateToGalleryCommand { get; private set; }
    public DelegateCommand OpenSearchCommand { get; private set; }

    public DelegateCommand TransformCommand { get; private set; }
    public DelegateCommand CloneCommand { get; private set; }
    public DelegateCommand EraseCommand { get; private set; }
    public DelegateCommand DecreaseBrushSoftnessCommand { get; private set; }
    public DelegateCommand IncreaseBrushSoftnessCommand { get; private set; }
    public DelegateCommand InvertMaskCommand { get; private set; }
    public DelegateCommand ColorPickerCommand { get; private set; }
    /// <summary>
    /// Prism's DelegateCommand&lt;T&gt; also derives from DelegateCommandBase, so BlockShortcuts
    /// clears these two as well, and while they are null no key routing happens.
    /// </summary>
    public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand{ get; private set; }
    public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand { get; private set; }

    public DelegateCommand NewAlbumCommand { get; private set; }
    /// <summary>
    /// Built on first read and then reused. Unlike the other commands it runs local methods, which
    /// add an analytics call to the node manager's AddRefFolder.
    /// </summary>
    public DelegateCommand AddFolderCommand => _addFolderCommand ?? (_addFolderCommand = new DelegateCommand(AddReferencedFolderCommandExecute, AddReferencedFolderCommandCanExecute));

    public DelegateCommand RemoveFromCatalogCommand { get; private set; }
    public DelegateCommand CopyAdjustmentCommand { get; private set; }
    public DelegateCommand PasteAdjustmentCommand { get; private set; }
    public DelegateCommand ResetAdjustmentCommand { get; private set; }

    public DelegateCommand RotateRightCommand { get; private set; }
    public DelegateCommand RotateLeftCommand { get; private set; }
    public DelegateCommand Zoom100Command { get; private set; }
    public DelegateCommand FitToScreenCommand { get; private set; }
    public DelegateCommand ShowClippingCommand { get; private set; }
    public DelegateCommand ImageInfoCommand { get; private set; }
    public DelegateCommand LibraryCommand { get; private set; }
    public DelegateCommand EditCommand { get; private set; }
    public DelegateCommand FiltersCatalogCommand { get; private set; }
    public DelegateCommand CompareCommand { get; private set; }
    public DelegateCommand QuickCompareCommand { get; private set; }
    public DelegateCommand FullScreenCommand { get; private set; }
    public DelegateCommand ChangePanelsVisibilityCommand { get; private set; }
    public ShortcutsViewModel(IEventAggregator eventAggregator)
    {
      _eventAggregator = eventAggregator;
      // Every ShowProgress blocks the shortcuts, and a later HideProgress restores them; see
      // OnShowProgress and OnHideProgress.
      _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
      _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);

      var commandMediatorContainer = CommandMediatorContainer.Instance;
      // The DAM container supplies the library-side managers: attributes, gallery, content,
      // history, presets, DAM files and nodes.
      var damCommands = commandMediatorContainer.GetMediator<IDAMCommandMediatorContainer>();

      _attributeCommands = damCommands.AttributesCommands;
      _galleryCommands = damCommands.GalleryCommands;
      _contentCommands = damCommands.ContentCommands;
      _damHistoryCommands = damCommands.DamHistoryCommands;
      _presetsCommandManager = damCommands.PresetsCommands;
      _damFilesCommandManager = damCommands.DamFilesCommands;
      _nodeCommandManager = damCommands.NodeCommands;

      // The common container supplies the image, files, batch, tools, modes, mask and
      // panel-visibility managers.
      var mainCommands = commandMediatorContainer.GetMediator<ICommonCommandMediatorContainer>();

      _commonImageCommands = mainCommands.ImageCommands;
      _fileCommands = mainCommands.FilesCommands;
      _batchCommandManager = mainCommands.BatchCommands;
      _toolsCommandManager = mainCommands.ToolsCommands;
      _modesCommandManager = mainCommands.ModesCommands;
      _maskCommandManager = mainCommands.MaskCommands;
      _panelsVisibilityCommandManager = mainCommands.PanelsVisibilityCommands;
      // Wrapped here rather than in InitShortcuts so that closing stays available while the other
      // shortcuts are blocked.
      CloseApp = _fileCommands.Close.ToDelegateCommand();
    }

    /// <summary>
    /// Creates new DelegateCommand instances on each call, so running it again after BlockShortcuts
    /// replaces every shortcut command rather than restoring the old objects.
    /// </summary>
    public void InitShortcuts()
    {
      IncreaseCommand = _attributeCommands.IncreaseCommand.ToDelegateCommand();
      DecreaseCommand = _attributeCommands.DecreaseCommand.ToDelegateCommand();
      // The six rating commands share SetRating and differ only in the argument; for example,
      // SetThreeStar executes SetRating with 3, and SetUnrated passes 0.
      SetUnrated = _attributeCommands.SetRating.ToDelegateCommand(0);
      SetOneStar = _attributeCommands.SetRating.ToDelegateCommand(1);
      SetTwoStar = _attributeCommands.SetRating.ToDelegateCommand(2);
      SetThreeStar = _attributeCommands.SetRating.ToDelegateCommand(3);
      SetFourStar = _attributeCommands.SetRating.ToDelegateCommand(4);
      SetFiveStar = _attributeCommands.SetRating.ToDelegateCommand(5);
      SetRedLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Red);
      SetYellowLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Yellow);
      SetGreenLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Green);
      SetBlueLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Blue);
      SetFlagged = _attributeCommands.SetFlag.ToDelegateCommand(ImageFlagType.Flagged);
      RejectOrSubtractCommand = _attributeCommands.RejectOrSubtractCommand.ToDelegateCommand();
      // SetFlag with ImageFlagType.Nothing serves as unflag, and SetColor with
      // ImageColorType.Nothing (next line) serves as clearing the label.
      SetUnflagged = _attributeCommands.SetFlag.ToDelegateCommand(ImageFlagType.Nothing);
      SetColorLabelNoneCommand = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Nothing);
      MoveToTrashCommand = _attributeCommands.MoveToTrash.ToDelegateCommand();
      ShowInExplorerCommand = _attributeCommands.ShowInExplorer.ToDelegateCommand();

      SwitchView = _galleryCommands.SwitchView.ToDelegateCommand();
      NavigateToPrevImage = _galleryCommands.NavigateToPreviousImage.ToDelegateCommand();
      NavigateToNextImage = _galleryCommands.NavigateToNextImage.ToDelegateCommand();
      NavigateToUpperImage = _galleryCommands.NavigateToUpperImage.ToDelegateCommand();
      NavigateToLowerImage = _galleryCommands.NavigateToLowerImage.ToDelegateCommand();
      NavigateToFirstInRowImage = _galleryCommands.NavigateToFirstInRowImage.ToDelegateCommand();
      NavigateToLastInRowImage = _galleryCommands.NavigateToLastInRowImage.ToDelegateCommand();
      NavigateToFirstImage = _galleryCommands.NavigateToFirstImage.ToDelegateCommand();
      NavigateToLastImage = _galleryCommands.NavigateToLastImage.ToDelegateCommand();
      NavigateToPageUpImage = _galleryCommands.NavigateToPageUpImage.ToDelegateCommand();
      NavigateToPageDownImage = _galleryCommands.NavigateToPageDownImage.ToDelegateCommand();
      SelectAll = _galleryCommands.SelectAll.ToDelegateCommand();
      DeselectAll = _galleryCommands.DeselectAll.ToDelegateCommand();

      ZoomOut = _contentCommands.ZoomOut.ToDelegateCommand();
      ZoomIn = _contentCommands.ZoomIn.ToDelegateCommand();
      Zoom100Command = _contentCommands.Zoom100.ToDelegateCommand();
      FitToScreenCommand = _contentCommands.FitToScreen.ToDelegateCommand();

      Undo = _damHistoryCommands.Undo.ToDelegateCommand();
      Redo = _damHistoryCommands.Redo.ToDelegateCommand();
      NavigateToNextLook = _presetsCommandManager.SelectNext.ToDelegateCommand();
      NavigateToPrevLook = _presetsCommandManager.SelectPrevious.ToDelegateCommand();
      OpenImageCommand = _damFilesCommandManager.OpenImages.ToDelegateCommand();
      // Opens the preferences window through a local method instead of a manager command.
      ShowPreferencesCommand = new DelegateCommand(ShowPreferencesExecute);
      ExportCommand = _fileCommands.Export.ToDelegateCommand();

      PrintImageCommand = _fileCommands.Print.ToDelegateCommand();
      SyncAdjustmentCommand = _galleryCommands.SyncAdjustment.ToDelegateCommand();
      BatchProcessingCommand = _batchCommandManager.ShowBatch.ToDelegateCommand();
      NewAlbumCommand = _nodeCommandManager.CreateCollection.ToDelegateCommand();
      RemoveFromCatalogCommand = _nodeCommandManager.RemoveFromCollection.ToDelegateCommand();
      BrushModeCommand = _toolsCommandManager.Brush.ToDelegateCommand();
      CropCommand = _toolsCommandManager.Crop.ToDelegateCommand();
      RadialModeCommand = _toolsCommandManager.Radial.ToDelegateCommand();
      NavigateToGalleryCommand = _galleryCommands.NavigateToGalleryView.ToDelegateCommand();
      TransformCommand = _toolsCommandManager.Transform.ToDelegateCommand();
      CloneCommand = _toolsCommandManager.CloneNStamp.ToDelegateCommand();
      EraseCommand = _toolsCommandManager.Erase.ToDelegateCommand();
      CopyAdjustmentCommand = _galleryCommands.CopyAdjustment.ToDelegateCommand();
      PasteAdjustmentCommand = _galleryCommands.PasteAdjustment.ToDelegateCommand();
      ResetAdjustmentCommand = _galleryCommands.ResetAdjustment.ToDelegateCommand();

      RotateLeftCommand = _commonImageCommands.RotateLeft.ToDelegateCommand();
      RotateRightCommand = _commonImageCommands.RotateRight.ToDelegateCommand();
      // The brush softness commands run local methods, which choose the manager command from the
      // module that is current when the key is pressed.
      DecreaseBrushSoftnessCommand = new DelegateCommand(DecreaseBrushSoftnessExecute);
      IncreaseBrushSoftnessCommand = new DelegateCommand(IncreaseBrushSoftnessExecute);
      InvertMaskCommand = _maskCommandManager.InvertMask.ToDelegateCommand();
      ColorPickerCommand = _toolsCommandManager.ColorPicker.ToDelegateCommand();
      ShowClippingCommand = _toolsCommandManager.ShowHideClipping.ToDelegateCommand();
      CompareCommand = _contentCommands.Compare.ToDelegateCommand();
      QuickCompareCommand = _contentCommands.QuickCompare.ToDelegateCommand();
      FullScreenCommand = _contentCommands.FullScreen.ToDelegateCommand();
      OpenSearchCommand = _panelsVisibilityCommandManager.SearchDialogVisibilityChange.ToDelegateCommand();
      ImageInfoCommand = _panelsVisibilityCommandManager.InfoPanelVisibilityChange.ToDelegateCommand();
      LibraryCommand = _panelsVisibilityCommandManager.LibraryPanelVisibilityChange.ToDelegateCommand();
      EditCommand = _panelsVisibilityCommandManager.EditPanelVisibilityChange.ToDelegateCommand();
      FiltersCatalogCommand = _panelsVisibilityCommandManager.FiltersPanelVisibilityChange.ToDelegateCommand();
      ChangePanelsVisibilityCommand = _panelsVisibilityCommandManager.PanelsVisibilityChange.ToDelegateCommand();
      LastKeyDownChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyDownChangedCommandExecute);
      LastKeyUpChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyUpChangedCommandExecute);
      // Set before the notifications so that any key handler reached after the rebind finds the
      // object initialized.
      _isInitialized = true;
      RaiseCommandChanged();
    }

    /// <summary>
    /// Raises PropertyChanged for each public property the runtime type exposes through reflection,
    /// including ones that are not commands. This avoids listing every command name.
    /// </summary>
    private void RaiseCommandChanged()
    {
      foreach (var propertyInfo in GetType().GetProperties())
      {
        RaisePropertyChanged(propertyInfo.Name);
      }
    }

    /// <summary>
    /// Clears every property that has a setter and whose type derives from DelegateCommandBase,
    /// leaving the view with no command to invoke. CloseApp and AddFolderCommand have no setter, so
    /// they survive.
    /// </summary>
    public void BlockShortcuts()
    {
      foreach (PropertyInfo propertyInfo in GetType().GetProperties())
      {
        // CanWrite is true for the private setters here, so the commands with private set are
        // cleared along with the rest.
        if (propertyInfo.CanWrite && propertyInfo.PropertyType.IsSubclassOf(typeof(DelegateCommandBase)))
        {
          propertyInfo.SetValue(this, null);
        }
      }
      // With the flag false, OnHideProgress knows it has to rebuild the commands.
      _isInitialized = false;
      RaiseCommandChanged();
    }

    /// <summary>
    /// The progress payload is ignored. Each ShowProgress blocks again even when the shortcuts are
    /// already blocked.
    /// </summary>
    private void OnShowProgress(ProgressInfo obj)
    {
      BlockShortcuts();
    }

    /// <summary>
    /// Rebuilds only when blocked. This also means a HideProgress that arrives before InitShortcuts
    /// was ever called initializes the shortcuts.
    /// </summary>
    private void OnHideProgress()
    {
      if (!_isInitialized)
      {
        InitShortcuts();
      }
    }

    /// <summary>
    /// Runs the node manager's AddRefFolder command, then sends the Library_AddFolder_Click
    /// analytics event with a null payload.
    /// </summary>
    private void AddReferencedFolderCommandExecute()
    {
      _nodeCommandManager.AddRefFolder.Execute();
      Analytics.SendAsync(AnalyticsEventsEnum.Library_AddFolder_Click, null);
    }

    /// <summary>
    /// Availability comes entirely from the node manager's AddRefFolder command.
    /// </summary>
    private bool AddReferencedFolderCommandCanExecute()
    {
      return _nodeCommandManager.AddRefFolder.CanExecute();
    }

    /// <summary>
    /// The preferences window is modal over the main window; it applies or drops its own changes.
    /// </summary>
    private void ShowPreferencesExecute()
    {
      new PreferencesView { Owner = Application.Current.MainWindow }.ShowDialog();
    }

    /// <summary>
    /// Public, so it can be called directly as well as through DecreaseBrushSoftnessCommand. The
    /// module is looked up on every call.
    /// </summary>
    public void DecreaseBrushSoftnessExecute()
    {
      // Only the DAM and CloneStamp modules change softness. In any other module the shortcut does
      // nothing.
      var currentMode = NavigationManager.Instance.GetCurrentModule();

      switch (currentMode)
      {
        case NavigationToViewEnum.DAM:
          _modesCommandManager.DecreaseBrushSoftness.Execute();
          break;
        case NavigationToViewEnum.CloneStamp:
          _modesCommandManager.DecreaseBrushSoftnessCnS.Execute();
          break;
      }
    }
    /// <summary>
    /// Mirrors DecreaseBrushSoftnessExecute: DAM runs IncreaseBrushSoftness, CloneStamp runs
    /// IncreaseBrushSoftnessCnS, and any other module does nothing.
    /// </summary>
    public void IncreaseBrushSoftnessExecute()
    {
      var currentMode = NavigationManager.Instance.GetCurrentModule();

      switch (currentMode)
      {
        case NavigationToViewEnum.DAM:
          _modesCommandManager.IncreaseBrushSoftness.Execute();
          break;
        case NavigationToViewEnum.CloneStamp:
          _modesCommandManager.IncreaseBrushSoftnessCnS.Execute();
          break;
      }
    }

    /// <summary>
    /// Runs on each key down passed in by the view. The focus check comes first so that arrows,
    /// Space and the other keys keep their normal behavior inside text boxes and menus.
    /// </summary>
    private void LastKeyDownChangedCommandExecute(KeyEventArgs e)
    {
      if (IsHandledByFocusedElement())
      {
        return;
      }

      switch (e.Key)
      {
        case Key.Left:
        case Key.Up:
        case Key.Right:
        case Key.Down:
          ArrowPressed(e.Key);
          // Marked handled even when the helper did nothing, for example when the shortcuts are
          // not initialized or the command cannot execute, so the key never reaches other
          // handlers.
          e.Handled = true;
          break;
        case Key.PageUp:
        case Key.PageDown:
        case Key.Home:
        case Key.End:
          PagePressed(e.Key);
          // PagePressed acts only in the Presets module, but these keys are marked handled in
          // every module.
          e.Handled = true;
          break;
        // QuickCompare also runs on key up of the same key, so one press and release executes
        // QuickCompareCommand twice; auto-repeated key downs are skipped inside QuickCompare.
        case Key.OemPipe:
          QuickCompare(e);
          e.Handled = true;
          break;
        case Key.Space:
          SetSpacePressed(true, e);
          e.Handled = true;
          break;
        // WPF reports Alt, and keys pressed with Alt, as Key.System; the real key is in SystemKey,
        // which the helpers check.
        case Key.System:
          SystemKeyDown(e);
          e.Handled = true;
          break;
      }

      // Escape is checked outside the switch and is published to subscribers instead of running a
      // command; it does not depend on _isInitialized.
      if (e.Key == Key.Escape)
      {
        EscapeKeyDown(e);
        e.Handled = true;
      }
    }

    private void EscapeKeyDown(KeyEventArgs e)
    {
      // The key event args are passed on, so a subscriber can inspect them.
      _eventAggregator.GetEvent<EscapeKeyDownEvent>().Publish(e);
    }

    /// <summary>
    /// Handles only the keys whose release matters: the compare key, Space (which ends the hold)
    /// and Alt.
    /// </summary>
    private void LastKeyUpChangedCommandExecute(KeyEventArgs e)
    {
      if (IsHandledByFocusedElement())
      {
        return;
      }

      switch (e.Key)
      {
        case Key.OemPipe:
          QuickCompare(e);
          e.Handled = true;
          break;
        case Key.Space:
          SetSpacePressed(false, e);
          e.Handled = true;
          break;
        case Key.System:
          SystemKeyUp(e);
          e.Handled = true;
          break;
      }
    }

    /// <summary>
    /// Only Left or Right Alt produce an event, and repeats are skipped, so holding Alt publishes
    /// AltKeyDownEvent once; other Alt combinations are swallowed.
    /// </summary>
    private void SystemKeyDown(KeyEventArgs e)
    {
      if (!_isInitialized || e.IsRepeat)
      {
        return;
      }

      switch (e.SystemKey)
      {
        case Key.LeftAlt:
        case Key.RightAlt:
          _eventAggregator.GetEvent<AltKeyDownEvent>().Publish(e);
          break;
      }
    }

    /// <summary>
    /// Counterpart of SystemKeyDown; together they let subscribers follow whether Alt is held.
    /// </summary>
    private void SystemKeyUp(KeyEventArgs e)
    {
      if (!_isInitialized || e.IsRepeat)
      {
        return;
      }

      switch (e.SystemKey)
      {
        case Key.LeftAlt:
        case Key.RightAlt:
          _eventAggregator.GetEvent<AltKeyUpEvent>().Publish(e);
          break;
      }
    }

    /// <summary>
    /// Publishes whether Space is held. For example, pressing Space publishes true, and releasing
    /// it publishes false and then runs SwitchView if it can execute. Auto-repeat downs are
    /// skipped, so holding Space publishes true only once.
    /// </summary>
    public void SetSpacePressed(bool isPressed, KeyEventArgs e)
    {
      if (!_isInitialized || e.IsRepeat)
      {
        return;
      }

      _eventAggregator.GetEvent<SpaceKeyEvent>().Publish(isPressed);
      if (!isPressed && SwitchView.CanExecute())
      {
        SwitchView.Execute();
      }
    }

    /// <summary>
    /// Left and Right with exactly Ctrl held switch looks, except in the Presets module, where they
    /// always move between images. Because the comparison is exact, Ctrl+Shift+Left falls back to
    /// NavigateToPrevImage. Up and Down always move between images.
    /// </summary>
    private void ArrowPressed(Key key)
    {
      if (!_isInitialized)
      {
        return;
      }
      DelegateCommand lastArrowCommand = null;

      bool isPresetsModule = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Presets);
      switch (key)
      {
        case Key.Left:
          lastArrowCommand = Keyboard.Modifiers == ModifierKeys.Control && !isPresetsModule ? NavigateToPrevLook : NavigateToPrevImage;
          break;
        case Key.Right:
          lastArrowCommand = Keyboard.Modifiers == ModifierKeys.Control && !isPresetsModule ? NavigateToNextLook : NavigateToNextImage;
          break;
        case Key.Up:
          lastArrowCommand = NavigateToUpperImage;
          break;
        case Key.Down:
          lastArrowCommand = NavigateToLowerImage;
          break;
      }

      // The command runs only if its CanExecute allows it; a key with no match leaves the variable
      // null and nothing runs.
      if (lastArrowCommand != null && lastArrowCommand.CanExecute())
      {
        lastArrowCommand.Execute();
      }
    }

    /// <summary>
    /// Acts only while the Presets module is current; in any other module the variable stays null
    /// and the key does nothing. Home and End jump to the first or last image with exactly Ctrl
    /// held, and otherwise to the first or last image in the row.
    /// </summary>
    private void PagePressed(Key key)
    {
      if (!_isInitialized)
      {
        return;
      }
      DelegateCommand lastPageCommand = null;

      if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Presets))
      {
        switch (key)
        {
          case Key.PageUp:
            lastPageCommand = NavigateToPageUpImage;
            break;
          case Key.PageDown:
            lastPageCommand = NavigateToPageDownImage;
            break;
          case Key.Home:
            lastPageCommand = Keyboard.Modifiers == ModifierKeys.Control ? NavigateToFirstImage : NavigateToFirstInRowImage;
            break;
          case Key.End:
            lastPageCommand = Keyboard.Modifiers == ModifierKeys.Control ? NavigateToLastImage : NavigateToLastInRowImage;
            break;
        }
      }

      if (lastPageCommand != null && lastPageCommand.CanExecute())
      {
        lastPageCommand.Execute();
      }
    }

    /// <summary>
    /// Repeats are ignored, so holding the key does not toggle the comparison over and over. The
    /// null check covers calls made while the commands are cleared.
    /// </summary>
    private void QuickCompare(KeyEventArgs e)
    {
      if (!_isInitialized || e.IsRepeat)
      {
        return;
      }

      if (QuickCompareCommand != null && QuickCompareCommand.CanExecute())
      {
        QuickCompareCommand.Execute();
      }
    }

    /// <summary>
    /// Treats a key as belonging to the focused control when either the logical focus in the main
    /// window's focus scope or the keyboard focus is a TextBox or MenuItem. With no main window it
    /// returns false, and the shortcuts handle the key.
    /// </summary>
    private bool IsHandledByFocusedElement()
    {
      var mainWindow = Application.Current.MainWindow;

      if (mainWindow != null)
      {
        // Logical focus and keyboard focus can differ, for example when focus sits in another
        // focus scope, so both are checked.
        var focusElement = FocusManager.GetFocusedElement(mainWindow);
        var keyboardFocusElement = Keyboard.FocusedElement;

        bool isKeyboardElement = focusElement is TextBox || focusElement is MenuItem;
        bool isFocusedElement = keyboardFocusElement is TextBox || keyboardFocusElement is MenuItem;

        return isKeyboardElement || isFocusedElement;
      }

      return false;
    }
  }
}
