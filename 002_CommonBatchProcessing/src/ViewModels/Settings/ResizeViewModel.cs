/*
 * Exposes a ResizeSettings object for editing: the resize kind, width, height and a do-not-enlarge
 * flag, plus three flags that decide which size inputs a view shows. The constructor builds the
 * list of offered kinds; Init(settings) attaches the settings, sets the flags for the stored kind
 * and announces the settings-backed properties again. Picking a kind runs the same flag logic
 * again, and a command rejects typed text that contains any non-digit.
 */
using Common.BatchProcessing.DataModels;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class ResizeViewModel : ObservableItem
    {
        private ResizeSettings _settings;

        /// <summary>
        /// These flags are view-only: they are not stored in the settings, and SetResize recomputes
        /// them from the resize kind.
        /// </summary>
        private bool _isWidthVisible;
        private bool _isHeightVisible;
        private bool _isMultiplyVisible;

        private ObservableCollection<KeyValuePair<ResizeTypes, string>> _resizeTypes;

        private DelegateCommand<TextCompositionEventArgs> _previewTextInputCommand;

        #region Ctor
        public ResizeViewModel()
        {
            this.Init();
        }
        #endregion

        #region DelegateCommands

        /// <summary>
        /// Created on first use and cached, so the view always binds the same command instance.
        /// </summary>
        public DelegateCommand<TextCompositionEventArgs> PreviewTextInputCommand =>
            _previewTextInputCommand ?? (_previewTextInputCommand = new DelegateCommand<TextCompositionEventArgs>(CheckInputIsNumeric));

        #endregion

        #region Properties

        public ObservableCollection<KeyValuePair<ResizeTypes, string>> Resizes
        {
            get => _resizeTypes;
            set
            {
                _resizeTypes = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// This setter has no equality check, so picking the same kind again still recomputes the
        /// flags and notifies.
        /// </summary>
        public ResizeTypes SelectedResizeType
        {
            get => _settings.ResizeType;
            set
            {
                _settings.ResizeType = value;
                this.SetResize(_settings.ResizeType);
                RaisePropertyChanged();
            }
        }
        public int Width
        {
            get => _settings.Width;
            set
            {
                // Width, Height and IsSuppressEnlarge skip both the write and the notification
                // when the value is unchanged.
                if (_settings.Width == value)
                    return;

                _settings.Width = value;
                RaisePropertyChanged();
            }
        }
        public int Height
        {
            get => _settings.Height;
            set
            {
                if (_settings.Height == value)
                    return;

                _settings.Height = value;
                RaisePropertyChanged();
            }
        }
        public bool IsSuppressEnlarge
        {
            get => _settings.IsSuppressEnlarge;
            set
            {
                if (_settings.IsSuppressEnlarge == value)
                    return;

                _settings.IsSuppressEnlarge = value;
                RaisePropertyChanged();
            }
        }
        public bool IsMultiplyVisible
        {
            get => _isMultiplyVisible;
            set
            {
                if (_isMultiplyVisible == value)
                    return;

                _isMultiplyVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsWidthVisible
        {
            get => _isWidthVisible;
            set
            {
                if (_isWidthVisible == value)
                    return;

                _isWidthVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsHeightVisible
        {
            get => _isHeightVisible;
            set
            {
                if (_isHeightVisible == value)
                    return;

                _isHeightVisible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Translated on each read.
        /// </summary>
        public string DoNotEnlarge => "Don't Enlarge".Translate();
        #endregion

        #region Methods
        /// <summary>
        /// All settings getters read _settings, so this must run before a view reads them. Flags
        /// are set before SelectedResizeType is raised, and the flag setters notify only on change,
        /// so switching from LongEdge to Dimensions notifies IsMultiplyVisible and IsHeightVisible
        /// but not IsWidthVisible.
        /// </summary>
        public ResizeViewModel Init(ResizeSettings settings)
        {
            _settings = settings;

            this.SetResize(_settings.ResizeType);
            RaisePropertyChanged(nameof(SelectedResizeType));

            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));
            RaisePropertyChanged(nameof(IsSuppressEnlarge));

            return this;
        }

        private void Init()
        {
            // Each entry is replaced with an identical new pair, which makes the collection raise
            // a replace notification per item. Only the kinds ImageResizer sizes an image by are
            // offered: it has no size for Native, Relative and Absolute.
            Resizes = new ObservableCollection<KeyValuePair<ResizeTypes, string>>(DataModelsToObservables.GetResizeTypes()
                .Where(r => r.Key is not (ResizeTypes.Native or ResizeTypes.Relative or ResizeTypes.Absolute)));
            for (int i = 0; i < Resizes.Count; i++)
            {
                var resize = Resizes[i];
                Resizes[i] = new KeyValuePair<ResizeTypes, string>(resize.Key, resize.Value);
            }
        }
        private void SetResize(ResizeTypes resizeType)
        {
            // Kinds not listed here leave the flags as they were, so after Dimensions any such
            // kind keeps all three inputs visible.
            switch (resizeType)
            {
                default:
                    break;
                case ResizeTypes.ActualSize:
                    this.SetActualSize();
                    break;
                case ResizeTypes.LongEdge:
                    this.SetLongEdge();
                    break;
                case ResizeTypes.ShortEdge:
                    this.SetShortEdge();
                    break;
                case ResizeTypes.Dimensions:
                    this.SetDimensions();
                    break;
            }
        }

        /// <summary>
        /// ActualSize hides every size input.
        /// </summary>
        private void SetActualSize()
        {
            IsMultiplyVisible = false;
            IsWidthVisible = false;
            IsHeightVisible = false;
        }

        /// <summary>
        /// LongEdge and ShortEdge set identical flags: only the width box is shown.
        /// </summary>
        private void SetLongEdge()
        {
            IsWidthVisible = true;
            IsMultiplyVisible = false;
            IsHeightVisible = false;
        }

        private void SetShortEdge()
        {
            IsWidthVisible = true;
            IsMultiplyVisible = false;
            IsHeightVisible = false;
        }

        /// <summary>
        /// Dimensions is the only kind that turns on all three flags, including IsMultiplyVisible.
        /// </summary>
        private void SetDimensions()
        {
            IsMultiplyVisible = true;
            IsWidthVisible = true;
            IsHeightVisible = true;
        }

        /// <summary>
        /// This is the same digit-only filter as in the naming segments. A new Regex is built for
        /// each keystroke, and Handled is set when any character is outside 0-9, which blocks '-'
        /// or '.', so negative or fractional sizes cannot be typed.
        /// </summary>
        private void CheckInputIsNumeric(TextCompositionEventArgs args)
        {
            Regex regex = new Regex("[^0-9]");
            args.Handled = regex.IsMatch(args.Text);

        }
        #endregion
    }
}
