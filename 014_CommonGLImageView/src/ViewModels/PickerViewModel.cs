/*
 * Backs a colour-picker popup over a GL image view. Pointer events pass through
 * UpdatePickerPosition, which moves the popup and sends the pointer position, relative to the
 * image control, to PickerModel. The model calls back with a preview matrix of sampled colours,
 * which becomes the bindable Pixels list and the CurrentColor taken from the middle sample. A
 * click or SelectPixel call hands the point to the model, hides the popup, stops the model's
 * updates and navigates to the ArtnetOrE131 module. The elements a pointer lies over must be
 * resolved by InitElements before any position is read.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Prism.Events;
using MiplWrapper;

using Common.GLImageView.Views;

namespace Common.GLImageView.ViewModels
{
    public class PickerViewModel : ObservableItem, IPickerViewModel
    {
        private const string GlImageControlName = "GlImageControl";

        /// <summary>
        /// Dark grey used in Pixels for any null sample in the preview matrix.
        /// </summary>
        private readonly Color _defaultColor = Color.FromRgb(27, 27, 27);

        private readonly PickerModel _pickerModel;

        /// <summary>
        /// Resolved from the first event source that leads to both a GLImageView parent and its
        /// named image child, then kept for later calls.
        /// </summary>
        private UserControl _glImageView;
        private FrameworkElement _imageSplitter;
        private FrameworkElement _glImageControl;

        private bool _isMouseOver;
        private bool _isProcessing;

        private bool _isPopupVisible;
        private double _popupHorizontalOffset;
        private double _popupVerticalOffset;

        /// <summary>
        /// Popup offset in pixels right of and below the pointer, so the popup does not sit under
        /// it.
        /// </summary>
        private double _popupHorizontalShift => 15;
        private double _popupVerticalShift => 10;

        private List<ColorData> _pixelsData;
        private ColorData _currentPixel;

        private List<Color> _pixels;

        public bool IsPopupVisible
        {
            get { return _isPopupVisible; }
            set
            {
                if (_isPopupVisible != value)
                {
                    _isPopupVisible = value;
                    RaisePropertyChanged(nameof(IsPopupVisible));
                }
            }
        }

        public double PopupHorizontalOffset
        {
            get { return _popupHorizontalOffset; }
            set
            {
                if (_popupHorizontalOffset != value)
                {
                    _popupHorizontalOffset = value;
                    RaisePropertyChanged(nameof(PopupHorizontalOffset));
                }
            }
        }

        public double PopupVerticalOffset
        {
            get { return _popupVerticalOffset; }
            set
            {
                if (_popupVerticalOffset != value)
                {
                    _popupVerticalOffset = value;
                    RaisePropertyChanged(nameof(PopupVerticalOffset));
                }
            }
        }

        public List<Color> Pixels
        {
            get
            { return _pixels; }
            set
            {
                if (_pixels != value)
                {
                    _pixels = value;
                    RaisePropertyChanged(nameof(Pixels));
                }
            }
        }

        /// <summary>
        /// Falls back to red whenever no current pixel is set, including every time the popup is
        /// hidden.
        /// </summary>
        public Color CurrentColor => _currentPixel?.Color() ?? Colors.Red;

        /// <summary>
        /// Plain flag with no change notification, read by the mouse overload of
        /// UpdatePickerPosition to decide whether to show the popup.
        /// </summary>
        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set { _isMouseOver = value; }
        }

        public bool IsProcessing { get { return _isProcessing; } private set { _isProcessing = value; } }

        public PickerViewModel(IEventAggregator eventAggregator)
        {
            _pickerModel = new PickerModel(eventAggregator);

            Init();
        }

        /// <summary>
        /// IsProcessing becomes true only after the model's start completes, and callers get no
        /// task to await.
        /// </summary>
        public async void StartUpdate()
        {
            await _pickerModel.StartUpdateAsync();
            IsProcessing = true;
        }
        public void StopUpdate()
        {
            // The current pixel is refreshed before the model stops, so it reflects the last
            // samples received.
            UpdateCurrentPixel();
            _pickerModel.StopUpdate();
            IsProcessing = false;
        }

        public void ShowPopup()
        {
            IsPopupVisible = true;
        }
        public void HidePopup()
        {
            IsPopupVisible = false;
            // With the popup now hidden, UpdateCurrentPixel computes index -1, clearing the
            // current pixel and raising CurrentColor.
            UpdateCurrentPixel();
        }

        public void UpdatePickerPosition(object source, IManipulator manipulator)
        {
            if (!InitElements(source)) return;

            // The popup is placed in GLImageView coordinates but sampling uses image-control
            // coordinates, so the two positions can differ. A pointer at (100, 40) in the view
            // gives offsets (115, 50).
            var popupPosition = manipulator.GetPosition(_glImageView);
            PopupHorizontalOffset = popupPosition.X + _popupHorizontalShift;
            PopupVerticalOffset = popupPosition.Y + _popupVerticalShift;

            var pixelPosition = manipulator.GetPosition(_glImageControl);
            _pickerModel.UpdatePickerPosition(pixelPosition);
        }
        public void UpdatePickerPosition(MouseEventArgs args)
        {
            // Returns without moving anything while the source's elements cannot be resolved.
            if (!InitElements(args.Source)) return;

            // ShowPopup leaves the current pixel unchanged; it is refreshed by the next matrix
            // callback.
            if (IsMouseOver)
            {
                ShowPopup();
            }

            var popupPosition = args.GetPosition(_glImageView);
            PopupHorizontalOffset = popupPosition.X + _popupHorizontalShift;
            PopupVerticalOffset = popupPosition.Y + _popupVerticalShift;

            Point pixelPosition = args.GetPosition(_glImageControl);
            _pickerModel.UpdatePickerPosition(pixelPosition);
        }

        public void SelectPixel(MouseButtonEventArgs args)
        {
            if (!InitElements(args.Source)) return;

            Point point = args.GetPosition(_glImageControl);
            SelectPixelCorrect(point);
        }

        public void SelectPixel(object source, Point point)
        {
            if (!InitElements(source)) return;

            SelectPixelCorrect(point);
        }

        public void StartProcessing()
        {
            _pickerModel.StartProcessing();
        }
        public void StopProcessing()
        {
            _pickerModel.StopProcessing();
        }

        public void TryHidePopup(MouseEventArgs args)
        {
            // The popup lives in its own visual tree; when the pointer's active source has a root
            // type named PopupRoot, such as when it moves onto the popup, the popup stays open.
            var rootVisualType = args.MouseDevice.ActiveSource?.RootVisual?.GetType();
            if (rootVisualType?.Name != "PopupRoot")
            {
                HidePopup();
                StopUpdate();
            }
        }

        private void Init()
        {
            // The model calls this handler each time new preview data is available, so it is wired
            // before any updates start.
            _pickerModel.PreviewMatrixDataChanged = OnPreviewMatrixDataChanged;

            _pixelsData = new List<ColorData>();
            Pixels = new List<Color>();
        }

        private bool InitElements(object source)
        {
            // Once both elements are cached, the source argument is ignored.
            if (_glImageView != null && _glImageControl != null) return true;

            // The splitter field is overwritten on each call until a lookup chain fully succeeds.
            _imageSplitter = source as FrameworkElement;
            if (_imageSplitter == null) return false;

            _glImageView = UIHelper.FindParent<GLImageView.Views.GLImageView>(_imageSplitter);
            if (_glImageView == null) return false;

            _glImageControl = UIHelper.FindChild(_glImageView, GlImageControlName);
            if (_glImageControl == null) return false;

            return true;
        }

        private void UpdateCurrentPixel()
        {
            // Only while the popup is visible and more than one sample exists is a pixel picked,
            // at Count / 2 (for 9 samples, index 4); otherwise the index is -1 and the current
            // pixel becomes null.
            int index = IsPopupVisible && _pixelsData != null && _pixelsData.Count > 1 ? _pixelsData.Count / 2 : -1;
            // A non-negative index here is always at least 1, since it comes from Count / 2 with
            // Count above 1.
            _currentPixel = index > 0 && _pixelsData != null ? _pixelsData[index] : null;

            RaiseCurrentColorChanged();
        }

        private void SelectPixelCorrect(Point uiPixelPosition)
        {
            // The point is in image-control coordinates, as produced by both SelectPixel
            // overloads.
            _pickerModel.SelectPixel(uiPixelPosition);

            HidePopup();
            // Stops the model directly instead of through StopUpdate, so IsProcessing and the
            // current pixel are left as they are.
            _pickerModel.StopUpdate();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ArtnetOrE131);
        }

        private void SelectPixelTemporaryAurora()
        {
            // Pick a colour from the already displayed matrix data
            if (_currentPixel == null) return;
            _pickerModel.SelectPixel(_currentPixel.Pixel());

            HidePopup();
            _pickerModel.StopUpdate();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ArtnetOrE131);
        }

        private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
        {
            _pixelsData = matrix;
            // Runs before Pixels is replaced, so the CurrentColor change is raised before the
            // Pixels change.
            UpdateCurrentPixel();

            var pixels = new List<Color>();
            foreach (var pixelColor in _pixelsData)
            {
                // Keeps the list the same length as the matrix by substituting the default colour
                // for null entries.
                pixels.Add(pixelColor?.Color() ?? _defaultColor);
            }
            // A new list is assigned each time, so the reference check in the setter always raises
            // the change.
            Pixels = pixels;
        }

        private void RaiseCurrentColorChanged()
        {
            RaisePropertyChanged(nameof(CurrentColor));
        }
    }
}
