/*
 * View model for the batch load-images step. It takes image paths from a multi-select file dialog
 * or a file drop, has the model check and load them, and shows the results either as a flat
 * preview list or as brackets, depending on the raw-develop setting. ProcessFiles is the shared
 * entry for both sources; IsProcessing disables Browse and Continue and shows the spinner while it
 * runs. Delete and drag commands keep the bracket and preview collections in step. Continue then
 * writes BracketSettings and brackets into the shared BatchData and asks to navigate to the
 * settings step.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels.Base;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using Size = System.Drawing.Size;

namespace Common.BatchProcessing.ViewModels
{
    /// <summary>
    /// Loard image ViewModel
    /// </summary>
    public class LoadImagesViewModel : BatchBaseViewModel
    {
        #region Fuileds

        /// <summary>
        /// Holds the loaders and the BatchData that is filled in by Continue and replaced by
        /// OnNavigateTo.
        /// </summary>
        private readonly LoadImagesModel _model;
        /// <summary>
        /// Thumbnail size, fixed at 134 by 90 and exposed through PreviewWidth and PreviewHeight.
        /// </summary>
        private readonly Size _previewSize;

        #region Allow preview list edit

        private bool _isProcessing;
        private bool _isBracketListVisible;
        private bool _isPreviewListVisible;
        /// <summary>
        /// Backs UseToneMapping; RaiseNavigateToSettings copies it into IsSingleImageHDR only when
        /// raw develop is applied.
        /// </summary>
        private bool _isSingleImageHDR;
        private bool _isScrollTop;

        /// <summary>
        /// Flat list of loaded previews; in bracket mode, RemovePreview and RemoveBracket keep it
        /// in step with the bracket images.
        /// </summary>
        private ObservableCollection<PreviewViewModel> _previews;
        private ObservableCollection<BracketViewModel> _brackets;

        #endregion

        #endregion

        public LoadImagesViewModel(IPreviewLoader previewLoader, IExifLoader exifLoader, BatchData data)
        {
            this.Width = 700;
            this.Height = 437;
            this.IsShowHeader = true;

            this._previewSize = new Size(134, 90);

            this._model = new LoadImagesModel(previewLoader, exifLoader, data, 448);
            this._brackets = new ObservableCollection<BracketViewModel>();
            this._previews = new ObservableCollection<PreviewViewModel>();

            // Init runs after both collections exist. Its IsProcessing = false raises nothing on a
            // new instance, because the field already defaults to false and the setter acts only
            // on change.
            this.Init();
        }

        #region Commands

        private DelegateCommand _continueCommand;
        public DelegateCommand ContinueCommand
        {
            get
            {
                // Created on first use. Prism re-checks CanNavigateToSettings only when
                // RaiseCanExecuteChanged is called, which the IsProcessing setter and both remove
                // methods do.
                return this._continueCommand
                    ?? (this._continueCommand = new DelegateCommand(
                        this.RaiseNavigateToSettings,
                        this.CanNavigateToSettings));
            }
        }

        private DelegateCommand _browseCommand;
        public DelegateCommand BrowseCommand
        {
            get
            {
                // Browse is disabled while files are loading; the IsProcessing setter raises the
                // re-check.
                return this._browseCommand
                    ?? (this._browseCommand = new DelegateCommand(
                        this.Browse,
                        () => !this.IsProcessing));
            }
        }

        private DelegateCommand<PreviewViewModel> _deletePhotoCommand;
        public DelegateCommand<PreviewViewModel> DeletePhotoCommand
        {
            get
            {
                // No can-execute check, so a delete is accepted even while loading runs.
                return this._deletePhotoCommand
                    ?? (this._deletePhotoCommand = new DelegateCommand<PreviewViewModel>(
                        this.RemovePreview));
            }
        }

        private DelegateCommand<BracketViewModel> _deleteBracketCommand;
        public DelegateCommand<BracketViewModel> DeleteBracketCommand
        {
            get
            {
                return this._deleteBracketCommand
                    ?? (this._deleteBracketCommand = new DelegateCommand<BracketViewModel>(
                        this.RemoveBracket));
            }
        }

        private DelegateCommand<DragEventArgs> _dropFilesCommand;
        public DelegateCommand<DragEventArgs> DropFilesCommand
        {
            get
            {
                // Handles files dropped onto the view; DropFilesCommandExecute ignores drops while
                // processing.
                return this._dropFilesCommand
                    ?? (this._dropFilesCommand = new DelegateCommand<DragEventArgs>(
                        this.DropFilesCommandExecute));
            }
        }

        private DelegateCommand<DragEventArgs> _moveImagePreviewCommand;
        public DelegateCommand<DragEventArgs> MoveImagePreviewCommand
        {
            get
            {
                // Handles dropping a preview onto another bracket, moving it there.
                return this._moveImagePreviewCommand
                    ?? (this._moveImagePreviewCommand = new DelegateCommand<DragEventArgs>(
                        this.MoveImagePreview));
            }
        }

        private DelegateCommand<DragEventArgs> _addNewBracketCommand;
        public DelegateCommand<DragEventArgs> AddNewBracketCommand
        {
            get
            {
                // Handles dropping a preview on a bracket's insert area, splitting it into a new
                // bracket.
                return this._addNewBracketCommand
                    ?? (this._addNewBracketCommand = new DelegateCommand<DragEventArgs>(
                        this.AddNewBracket));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether placeholder is visible or not.
        /// </summary>
        public bool IsShowPlaceholder
        {
            get
            {
                // Counts both collections, so the placeholder shows only when both are empty, e.g.
                // 0 + 0 < 1 is true. It is computed, so callers raise its change by name after
                // adding or removing.
                return this._brackets.Count + this._previews.Count < 1;
            }
        }

        /// <summary>
        /// Gets thumbnail height.
        /// </summary>
        public int PreviewHeight
        {
            get
            {
                return this._previewSize.Height;
            }
        }

        /// <summary>
        /// Gets thumbnail width.
        /// </summary>
        public int PreviewWidth
        {
            get
            {
                return this._previewSize.Width;
            }
        }
        public ObservableCollection<BracketViewModel> Brackets
        {
            get
            {
                return _brackets;
            }
            set
            {
                // Replacing the collection is how ProcessFiles installs the result of
                // LoadBrackets; later removals work on whichever collection is current.
                _brackets = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Gets previews.
        /// </summary>
        public ObservableCollection<PreviewViewModel> Previews
        {
            get
            {
                return this._previews;
            }
            set
            {
                this._previews = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is processing or not.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return this._isProcessing;
            }
            set
            {
                // Acts only on a real change, then refreshes the spinner and both commands that
                // depend on this flag.
                if (this._isProcessing != value)
                {
                    this._isProcessing = value;
                    this.RaisePropertyChanged();
                    this.RaisePropertyChanged(nameof(this.IsShowSpinner));
                    this.ContinueCommand.RaiseCanExecuteChanged();
                    this.BrowseCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether spinner is visible or not.
        /// </summary>
        public bool IsShowSpinner
        {
            get
            {
                // The spinner shows only until the first preview is added, even if loading
                // continues.
                return this._isProcessing && this._previews.Count == 0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether preview list is visible or not.
        /// </summary>
        public bool IsPreviewListVisible
        {
            get
            {
                return this._isPreviewListVisible;
            }
            set
            {
                this._isPreviewListVisible = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bracket list is visible or not.
        /// </summary>
        public bool IsBracketListVisible
        {
            get
            {
                return this._isBracketListVisible;
            }
            set
            {
                this._isBracketListVisible = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether image is SingleImageHDR or not.        
        /// </summary>
        public bool UseToneMapping
        {
            get { return _isSingleImageHDR; }
            set
            {
                _isSingleImageHDR = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether scroll is at top or not.        
        /// </summary>
        public bool IsScrollTop
        {
            get { return _isScrollTop; }
            set
            {
                _isScrollTop = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads the global setting on each access, so ProcessFiles and Continue see its current
        /// value.
        /// </summary>
        public override bool IsRawDevelopApply => AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;
        #endregion

        #region Methods

        /// <summary>
        /// Browse
        /// </summary>
		protected virtual void Browse()
        {
            var dialog = FileDialogHelper.CreateMultiOpenFileDialog(string.Empty);

            // A cancelled dialog loads nothing.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.ProcessFiles(dialog.FileNames);
            }
        }

        /// <summary>
        /// Process files.
        /// </summary>
        /// <param name="filePathes"></param>
        private async void ProcessFiles(IEnumerable<string> filePathes)
        {
            // Async void, so any exception must be caught here; nothing awaits this method.
            this.IsProcessing = true;
            try
            {
                // The full names already listed go to CheckPaths with the new paths; only the
                // paths it returns are loaded.
                var currents = this._previews.Select(p => p.FullName).ToArray();
                var paths = await this._model.CheckPaths(filePathes, currents);

                if (paths.Any())
                {
                    // Progress calls AddPeview for each reported preview on the context captured
                    // here, the UI thread when started from a command.
                    var progress = new Progress<PreviewViewModel>(this.AddPeview);
                    // Bracket mode replaces Brackets with the loaded groups and also hands the
                    // model the current previews; otherwise previews only arrive through the
                    // progress callback.
                    if (IsRawDevelopApply)
                        this.Brackets = await this._model.LoadBrackets(paths, this._previews, progress);
                    else
                        await this._model.LoadPreviews(paths, progress);
                }
            }
            catch (Exception)
            {
                // Loading stops; previews already added stay listed.
            }
            finally
            {
                // Cleared whether loading completes or throws, so Continue and Browse are
                // enabled again.
                this.IsProcessing = false;
            }

            //Scroll the scroll bar to the top after the file is loaded.            
            this.IsScrollTop = true;
        }

        /// <summary>
        /// Initialize 
        /// </summary>
        private void Init()
        {
            // The bracket list and preview list are made mutually exclusive from the same setting.
            this.IsBracketListVisible = AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;
            this.IsPreviewListVisible = !this.IsBracketListVisible;
            this.IsProcessing = false;
        }

        /// <summary>
        /// Add preview to Preivews collecton
        /// </summary>
        /// <param name="preview"></param>
        private void AddPeview(PreviewViewModel preview)
        {
            // A preview equal to one already listed is skipped, so a repeat report adds nothing.
            if (this._previews.Any(p => p.Equals(preview)))
            {
                return;
            }

            // The preview receives RemovePreview through its Init before it is listed.
            preview.Init(this.RemovePreview);
            this.Previews.Add(preview);
            this.RaisePropertyChanged(nameof(this.IsShowPlaceholder));
        }

        /// <summary>
        /// Remove photo from Previews
        /// </summary>
        /// <param name="preview"></param>
        private void RemovePreview(PreviewViewModel preview)
        {
            // With brackets present, the preview is also taken out of the bracket holding it; a
            // bracket left with zero images is removed, e.g. removing the single image of a
            // bracket drops that bracket.
            if (Brackets.Any())
            {
                var match = Brackets.FirstOrDefault(b => b.Images.Any(i => i.Equals(preview)));
                match.Images.Remove(preview);
                if (match.Images.Count == 0)
                {
                    Brackets.Remove(match);
                }
            }

            this.Previews.Remove(preview);

            // The placeholder is re-raised only once the preview list is empty.
            if (Previews.Count < 1)
            {
                this.RaisePropertyChanged(nameof(this.IsShowPlaceholder));
            }
            // Counts changed, so Continue's enabled state is re-checked.
            this.ContinueCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Remove bracket and its photos
        /// </summary>
        /// <param name="bracket"></param>
        private void RemoveBracket(BracketViewModel bracket)
        {
            // Each image of the bracket is also removed from Previews, so the flat list does not
            // keep photos of a deleted bracket.
            if (Previews.Count > 0)
            {
                foreach (var pre in bracket.Images)
                {
                    Previews.Remove(pre);
                }
            }

            Brackets.Remove(bracket);

            if (Brackets.Count < 1)
            {
                this.RaisePropertyChanged(nameof(this.IsShowPlaceholder));
            }
            this.ContinueCommand.RaiseCanExecuteChanged();
        }

        private void DropFilesCommandExecute(DragEventArgs args)
        {
            string[] paths = null;

            // Only file-drop data is used; GetData with autoConvert true returns the paths as a
            // string array, and other formats are ignored.
            if (args.Data.GetDataPresent(DataFormats.FileDrop))
            {
                paths = args.Data.GetData(DataFormats.FileDrop, true) as string[];
                if (paths != null && !this.IsProcessing)
                {
                    this.ProcessFiles(paths);
                }
            }
            // Left unhandled so the drop event keeps routing.
            args.Handled = false;
        }

        private void MoveImagePreview(DragEventArgs args)
        {
            // The dragged item is looked up by the full type name of HDRPreviewViewModel. Each
            // guard below returns without marking the event handled.
            if (args.Data.GetDataPresent(typeof(HDRPreviewViewModel).FullName))
            {
                var item = args.Data.GetData(typeof(HDRPreviewViewModel).FullName) as HDRPreviewViewModel;
                if (item == null)
                {
                    return;
                }
                // The source bracket is the one whose images contain an item equal to the dragged
                // one.
                var sourcBracketVM = Brackets.FirstOrDefault(b => b.Images.Any(i => i.Equals(item)));
                if (sourcBracketVM == null)
                {
                    return;
                }

                // The target bracket is the DataContext of the element the drop reached.
                var panel = args.Source as FrameworkElement;

                if (panel == null)
                {
                    return;
                }

                BracketViewModel bracket = panel.DataContext as BracketViewModel;

                if (bracket == null)
                {
                    return;
                }

                // Dropping onto its own bracket changes nothing. The item leaves its source only
                // when ManualAdd returns true, so a rejected move keeps it in place; an emptied
                // source bracket is removed.
                if (sourcBracketVM != bracket)
                {
                    if (bracket.ManualAdd(item))
                    {
                        sourcBracketVM.Images.Remove(item);
                        if (sourcBracketVM.Images.Count == 0)
                        {
                            Brackets.Remove(sourcBracketVM);
                        }
                    }

                }

                // Marked handled even when nothing moved, as long as a target bracket was found.
                args.Handled = true;
                
            }
        }

        private void AddNewBracket(DragEventArgs args)
        {
            if (args.Data.GetDataPresent(typeof(HDRPreviewViewModel).FullName))
            {
                var item = args.Data.GetData(typeof(HDRPreviewViewModel).FullName) as HDRPreviewViewModel;
                if (item == null)
                {
                    return;
                }
                var sourcBracketVM = Brackets.FirstOrDefault(b => b.Images.Any(i => i.Equals(item)));
                if (sourcBracketVM == null)
                {
                    return;
                }

                var panel = args.Source as FrameworkElement;

                if (panel == null)
                {
                    return;
                }
                BracketViewModel bracket = panel.DataContext as BracketViewModel;

                if (bracket == null)
                {
                    return;
                }

                // The new bracket goes at the target's index, just before it. With [A, B, C] and a
                // drop on B, the result is [A, New, B, C]. If B was the source with a single
                // image, B empties and is removed, giving [A, New, C].
                var index = Brackets.IndexOf(bracket);
                BracketViewModel newBracket = new BracketViewModel();
                newBracket.Add(item);

                Brackets.Insert(index, newBracket);
                sourcBracketVM.Images.Remove(item);
                if (sourcBracketVM.Images.Count == 0)
                {
                    Brackets.Remove(sourcBracketVM);
                }

                args.Handled = true;

            }
        }

        private bool CanNavigateToSettings()
        {
            // Continue needs at least one bracket or preview and no load in progress.
            return this._brackets.Count + this._previews.Count > 0 && !this.IsProcessing;
        }

        private void RaiseNavigateToSettings()
        {
            // Created only if missing, so settings from earlier visits are kept and overwritten
            // field by field.
            if (_model.Data.BracketSettings == null)
                _model.Data.BracketSettings = new BracketSettings();

            // IsBracketed is true only when raw develop is applied and the bracket list is shown.
            _model.Data.BracketSettings.IsBracketed = AppStorages.AppSettings.IsRawDevelopApplyInLoadImage ? this._isBracketListVisible : false;

            _model.Data.BracketSettings.IsSingleImageHDR = AppStorages.AppSettings.IsRawDevelopApplyInLoadImage ? this._isSingleImageHDR : false;

            // In flat mode, each preview is wrapped as a one-image bracket. The Select is
            // deferred, so the wrappers are built whenever the receiver enumerates it.
            if (!this.IsBracketListVisible || (!AppStorages.AppSettings.IsRawDevelopApplyInLoadImage))
            {
                this._model.Data.Brackets = this._previews.Select(p => new BracketViewModel(p));
            }
            else
            {
                // Bracket mode passes the live collection itself, not a copy.
                this._model.Data.Brackets = this._brackets;
            }
            // Navigation happens only if a handler is attached to NavgateTo; it receives the
            // Settings target and the filled data.
            this.NavgateTo?.Invoke(Enums.BatchNavigationEnum.Settings, this._model.Data);
        }

        /// <summary>
        /// Initialize the ViewModle via DataModels.BatchData.
        /// </summary>
        /// <param name="data"> DataModels.BatchData </param>
        public override void OnNavigateTo(BatchData data)
        {
            // Only the data is replaced; the loaded previews and brackets stay as they are.
            this._model.Data = data;
        }

        public override void OnClose()
        {

        }

        #endregion
    }
}
