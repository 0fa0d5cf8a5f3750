/*
 * Computes where the tutorial highlight, popup and arrow go for a control. GetBorderRect builds
 * the highlight rectangle from the element's position and render size plus per-control-type shifts
 * and margins. GetOrientation chooses one of four placements from the rectangle's top and
 * horizontal center. GetTextSize and GetPopupSize size the popup, and GetTextStartCoordinates and
 * GetArrowStartCoordinates place the popup and arrow for that orientation. All results are in the
 * coordinates of the point passed to GetBorderRect, and the layout constants are static fields.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Common.Filters.UserControls;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.EducationCenter.DataModels;
using Sydalin4.EducationCenter.Enums;
using Sydalin4.Filters.ViewModels.Textures;
using Sydalin4.Filters.Views;
using Sydalin4.TopToolBar.ViewModels;

namespace Sydalin4.EducationCenter.Models
{
    /// <summary> Provides logic for tutorial UI. </summary>
    public static class TutorialUiLogic
    {
        /// <summary>
        /// Text wider than this wraps onto more lines, which raises the measured height.
        /// </summary>
        private static double _maxTextWidth = 300.0d;

        /// <summary>
        /// The arrow drawn beside the rect for Center orientations is 12 wide and 28 high. The
        /// popup is offset by the width, and the arrow is centered using the height.
        /// </summary>
        private static double _arrowWidthCenter = 12.0d;
        private static double _arrowHeightCenter = 28.0d;

        /// <summary>
        /// The arrow drawn under the rect for Top orientations is 20 wide and 19 high, so the popup
        /// starts 19 below the rect's bottom.
        /// </summary>
        private static double _arrowWidthTop = 20.0d;
        private static double _arrowHeightTop = 19.0d;

        /// <summary>
        /// A rect whose top is above this Y gets a Top orientation, with the popup placed below it.
        /// </summary>
        private static double _topMenuHeight = 100.0d;

        /// <summary>
        /// Padding added to the popup size. The height uses 30 when a step title is present and 20
        /// when it is not.
        /// </summary>
        private static double _widthMargin = 20d;
        private static double _heightMargin = 30d;
        private static double _heightMarginWithoutCenter = 20d;

        /// <summary> Returns a rectangle around the desired element. </summary>
        /// <param name="element"> UI element around which we draw a rectangle. </param>
        /// <param name="coordinatesRelativeToWindow"> Coordinates of the element. </param>
        /// <returns> Rectangle around the desired element. </returns>
        public static Rect GetBorderRect(Control element, Point coordinatesRelativeToWindow)
        {
            // These all start at zero, so element types not matched in
            // SetSpecialLocationParameters keep their raw position and render size.
            int xShift = 0, yShift = 0, widthMargin = 0, heightMargin = 0;

            SetSpecialLocationParameters(element, ref xShift, ref yShift, ref widthMargin, ref heightMargin);

            var startPoint = GetBorderStartCoordinates(element, coordinatesRelativeToWindow, xShift, yShift);
            var size = GetBorderSize(element, widthMargin, heightMargin);

            return new Rect(startPoint, size);
        }

        /// <summary> Returns size of text on screen. </summary>
        /// <returns> Size of text. </returns>
        public static Size GetTextSize(string text, double emSize, FontWeight weight)
        {
            // Null or empty text measures 0 by 0, which GetPopupSize uses to detect a missing
            // title.
            if (string.IsNullOrEmpty(text))
            {
                return new Size(0, 0);
            }

            var formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Open Sans"),
                emSize,
                Brushes.Black,
                new NumberSubstitution(),
                1.0d)
            {
                MaxTextWidth = _maxTextWidth
            };
            // With no range given, the weight applies to the whole text.
            formattedText.SetFontWeight(weight);

            var width = formattedText.Width;
            var height = formattedText.Height;
            return new Size(width, height);
        }

        /// <summary> Gets start coordinate for popup with help on tutorial. </summary>
        /// <param name="currentRect"> Rect of current element. </param>
        /// <param name="orientation"> Rect orientation across the screen. </param>
        /// <param name="textSize"> Size for text in popup. </param>
        /// <returns> Start coordinate. </returns>
        public static Point GetTextStartCoordinates(Size textSize, Rect currentRect, OrientationEnum orientation)
        {
            double x = 0;
            double y = 0;
            var textHeight = textSize.Height;

            switch (orientation)
            {
                case OrientationEnum.TopRight:
                    // The popup's right edge lines up with the rect's right edge. For example,
                    // Right 900 and text width 250 give x 650, and y is Bottom plus 19.
                    x = currentRect.Right - textSize.Width;
                    y = currentRect.Bottom + _arrowHeightTop;
                    break;

                case OrientationEnum.TopLeft:
                    x = currentRect.Left;
                    y = currentRect.Bottom + _arrowHeightTop;
                    break;

                case OrientationEnum.CenterRight:
                    // The popup sits left of the rect, past the arrow, rounded up. For example,
                    // Left 800 and width 200 give ceil(800 - 12 - 200) = 588.
                    x = Math.Ceiling(currentRect.Left - _arrowWidthCenter - textSize.Width);
                    // Both branches give the same value, which centers the text vertically on the
                    // rect. For example, Top 400, rect height 40 and text height 80 give y 380.
                    if (textHeight > currentRect.Height)
                    {
                        y = currentRect.Top - (textHeight - currentRect.Height) / 2;
                    }
                    else
                    {
                        y = currentRect.Top + (currentRect.Height - textHeight) / 2;
                    }

                    break;

                case OrientationEnum.CenterLeft:
                    // The popup starts right after the rect plus the arrow width. For example,
                    // Right 300 gives x 312.
                    x = currentRect.Right + _arrowWidthCenter;
                    if (textHeight > currentRect.Height)
                    {
                        y = currentRect.Top - (textHeight - currentRect.Height) / 2;
                    }
                    else
                    {
                        y = currentRect.Top + (currentRect.Height - textHeight) / 2;
                    }

                    break;
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Gets start coordinate for arrow.
        /// </summary>
        /// <param name="currentRect"> Rect of current element. </param>
        /// <param name="orientation"> Rect orientation across the screen. </param>
        /// <returns> Start coordinate. </returns>
        public static Point GetArrowStartCoordinates(Rect currentRect, OrientationEnum orientation)
        {
            double x = 0;
            double y = 0;
            switch (orientation)
            {
                case OrientationEnum.TopRight:
                    // Right minus half the width is the rect's center, so TopRight and TopLeft
                    // give the same x. For example, Left 600 and Width 100 give 650 - 10 = 640.
                    x = currentRect.Right - currentRect.Width / 2 - _arrowWidthTop / 2;
                    y = currentRect.Bottom;
                    break;

                case OrientationEnum.TopLeft:
                    x = currentRect.Left + currentRect.Width / 2 - _arrowWidthTop / 2;
                    y = currentRect.Bottom;
                    break;

                case OrientationEnum.CenterRight:
                    // The arrow ends at the rect's left edge and is vertically centered. For
                    // example, Top 400 and Height 40 give y 420 - 14 = 406.
                    x = currentRect.Left - _arrowWidthCenter;
                    y = currentRect.Top + currentRect.Height / 2 - _arrowHeightCenter / 2;
                    break;

                case OrientationEnum.CenterLeft:
                    x = currentRect.Right;
                    y = currentRect.Top + currentRect.Height / 2 - _arrowHeightCenter / 2;
                    break;
            }

            return new Point(x, y);
        }

        private static Size GetBorderSize(Control element, int widthMargin, int heightMargin)
        {
            // The margins only enlarge the size. Any matching offset of the start point comes from
            // the shifts in SetSpecialLocationParameters.
            var height = element.RenderSize.Height + heightMargin;

            return new Size(element.RenderSize.Width + widthMargin, height);
        }

        private static Point GetBorderStartCoordinates(Control element, Point relativePoint, int xShift, int yShift)
        {
            var xCoordinate = relativePoint.X + xShift;
            // The element's height is subtracted from the given Y, so the rect starts one element
            // height above that point. For example, Y 200 and height 30 give 170 before yShift is
            // added.
            var yCoordinate = relativePoint.Y - element.RenderSize.Height + yShift;

            return new Point(xCoordinate, yCoordinate);
        }

        private static void SetSpecialLocationParameters(Control element, ref int xShift, ref int yShift, ref int widthMargin, ref int heightMargin)
        {
            // The first matching case wins. RadioButton derives from ToggleButton, so its case has
            // to stay above the ToggleButton case.
            switch (element)
            {
                case FilterView _:
                    yShift = 13;
                    break;

                case EffectSlider _:
                    xShift = -5;
                    widthMargin = 10;
                    heightMargin = 10;
                    break;

                case RadioButton _:
                    // A radio button named galleryButton moves up by 1, and every other radio
                    // button moves down by 20.
                    if (element.Name == "galleryButton")
                    {
                        yShift = -1;
                    }
                    else
                    {
                        yShift = 20;
                    }
                    break;

                case ToggleButton _:
                    // Data contexts are checked in order and the first match sets yShift. A toggle
                    // with none of these data contexts keeps zero shift.
                    if (element.DataContext is TexturesViewModel)
                    {
                        yShift = -5;
                        break;
                    }

                    if (element.DataContext is DropDownButtonViewModel ||
                        element.DataContext is CheckboxViewModel)
                    {
                        yShift = -8;
                        break;
                    }

                    if (element.DataContext is TopToolbarViewModel)
                    {
                        yShift = -2;
                        break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets current orientation for step.
        /// </summary>
        /// <param name="currentRect"> Current size of element on screen/</param>
        /// <param name="windowSize"> Window size.</param>
        /// <returns> Current orientation.</returns>
        public static OrientationEnum GetOrientation(Rect currentRect, Size windowSize)
        {
            var currentHorizontalCenter = currentRect.Left + currentRect.Width / 2d;
            // Left or right depends on the rect's center compared with half the window width. For
            // example, in a 1200-wide window, Left 650 and Width 100 give center 700, which is
            // right of 600.
            if (currentRect.Top < _topMenuHeight)
            {
                return currentHorizontalCenter > windowSize.Width / 2 ?
                    OrientationEnum.TopRight : OrientationEnum.TopLeft;
            }

            return currentHorizontalCenter > windowSize.Width / 2 ?
                OrientationEnum.CenterRight : OrientationEnum.CenterLeft;
        }

        /// <summary> Gets size of popup with tooltips. </summary>
        /// <param name="textStepSize"> Size of text for step. </param>
        /// <param name="textSizeText"> Size of text for help to this step. </param>
        /// <returns> Popup size. </returns>
        public static Size GetPopupSize(Size textStepSize, Size textSizeText)
        {
            // For example, a title 24 high and a body 44 high give height 24 + 44 + 30 = 98. The
            // width is the wider of the two texts plus 20.
            var heightMargin = textStepSize.Height > 0 ? _heightMargin : _heightMarginWithoutCenter;
            var height = textSizeText.Height + textStepSize.Height + heightMargin;
            double width =
                (textStepSize.Width > textSizeText.Width ? textStepSize.Width : textSizeText.Width) + _widthMargin;

            return new Size(width, height);
        }
    }
}
