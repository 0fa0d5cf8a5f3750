/*
 * Color picker view model: current color, sampled pixel list, popup visibility and offsets, and
 * processing and update switches. A pixel can be selected, or the picker moved, either from mouse
 * event args or from a source object with a Point or an IManipulator.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.Core.Interfaces.ImageView
{
	public interface IPickerViewModel
    {
        Color CurrentColor { get; }
        bool IsMouseOver { get; set; }
        bool IsPopupVisible { get; set; }
        bool IsProcessing { get; }
        System.Collections.Generic.List<Color> Pixels { get; set; }
        double PopupHorizontalOffset { get; set; }
        double PopupVerticalOffset { get; set; }
        void HidePopup();
		void TryHidePopup(MouseEventArgs args);
		void StopProcessing();
        void SelectPixel(MouseButtonEventArgs args);
		void SelectPixel(object source, Point point);
		void StartProcessing();
        void ShowPopup();
        void StartUpdate();
        void StopUpdate();
        void UpdatePickerPosition(MouseEventArgs args);
		void UpdatePickerPosition(object source, IManipulator manipulator);
    }
}
