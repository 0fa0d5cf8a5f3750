/*
 * Holds the application's fixed UI palette as read-only static properties, grouped into nested
 * static classes by screen or control. Most values are Brushes made by ColorsConverter.FromHex
 * from a hex literal. Values that are needed as Color structs are parsed by WPF's
 * ColorConverter.ConvertFromString and then unboxed. Filter builds one gradient brush through a
 * method, and a few properties hand out another group's brush object, which ties their
 * initialization to that group. Every value is computed once, when the runtime initializes its
 * nested class, and there are no setters, so callers only read and no call order has to be kept.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace Common.UI.Colors
{
    /// <summary>
    /// Each nested class is its own type with its own type initializer. Touching one member of
    /// MainButton, for example, builds every value in MainButton but none in WhiteButton. A literal
    /// that fails to parse throws inside that initializer, and the runtime reports it as a
    /// TypeInitializationException, again on every later access to that nested class.
    /// </summary>
    public static class ColorsStorage
    {
        /// <summary>
        /// MainColor and MainElementsColor use the same #FFA800 literal, one as a Brush and one as
        /// a Color struct, so a change to the accent has to be made in both. The same accent is
        /// written again as separate literals in Onboarding, ImageCombobox, TemplatesView, Layers,
        /// HdrMergePanel and Gallery; those entries do not refer to this property.
        /// </summary>
        public static class CustomElement
        {
            public static Brush MainColor { get; } = ColorsConverter.FromHex("#FFA800");
            /// <summary>
            /// ConvertFromString returns object, and the cast unboxes it to Color. The ! only
            /// silences the nullable warning, so a null result would still throw at the cast rather
            /// than give a default color.
            /// </summary>
            public static Color MainElementsColor { get; } = (Color)ColorConverter.ConvertFromString("#FFA800")!;
        }

        /// <summary>
        /// Colours of the onboarding highlight drawn around a button: accent border, dimmed
        /// background and a translucent accent highlight.
        /// </summary>
        public static class Onboarding
        {
            public static Color BorderColor { get; } = (Color)ColorConverter.ConvertFromString("#FFA800")!;
            /// <summary>
            /// #CC222222 is the dark gray #222222 at alpha 0xCC, which is 204 of 255 or 80% opaque,
            /// so what lies behind still shows through at about a fifth of its strength.
            /// </summary>
            public static Color BackgroundColor { get; } = (Color)ColorConverter.ConvertFromString("#CC222222")!;
            /// <summary>
            /// #33FFA800 is the BorderColor accent at alpha 0x33, which is 51 of 255 or 20%, so it
            /// tints rather than covers.
            /// </summary>
            public static Color HighlightColor { get; } = (Color)ColorConverter.ConvertFromString("#33FFA800")!;
        }

        /// <summary>
        /// Background is the opaque accent. The state brushes are translucent overlays: #1AFFFFFF
        /// is white at 26 of 255, about 10%, and hover #33FFFFFF doubles that to 20%. Pressed
        /// switches to black at the same 20%, so pressing darkens where hovering lightens.
        /// </summary>
        public static class MainButton
        {
            /// <summary>
            /// #FFFFA800 is the accent #FFA800 with an explicit opaque FF alpha byte in front.
            /// </summary>
            public static Brush Background { get; } = ColorsConverter.FromHex("#FFFFA800");
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#1AFFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#33000000");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#FF222222");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#3DFFFFFF");

            /// <summary>
            /// These two Colors repeat the hover and pressed brush literals as structs. Color is a
            /// value type, so each read returns a copy. Both have to be edited together with the
            /// brushes above to stay matched.
            /// </summary>
            public static Color BackgroundHoverColor { get; } = (Color)ColorConverter.ConvertFromString("#33FFFFFF")!;
            public static Color BackgroundPressedColor { get; } = (Color)ColorConverter.ConvertFromString("#33000000")!;
        }

        /// <summary>
        /// Unlike the other button groups, the resting, hover and pressed backgrounds here are
        /// opaque grays: #E7E7E7 at rest, white on hover and #CCCCCC when pressed. The disabled
        /// background and foreground fall back to the translucent #14FFFFFF and #3DFFFFFF that
        /// MainButton also uses.
        /// </summary>
        public static class WhiteButton
        {
            public static Brush Background { get; } = ColorsConverter.FromHex("#FFE7E7E7");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#FFFFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#FFCCCCCC");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#FF222222");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#3DFFFFFF");

            /// <summary>
            /// Each of these four Colors has exactly the same literal as its Brush counterpart
            /// above. Changing one side without the other would make code that reads the Color
            /// disagree with code that reads the Brush.
            /// </summary>
            public static Color BackgroundHoverColor { get; } = (Color)ColorConverter.ConvertFromString("#FFFFFFFF")!;
            public static Color BackgroundPressedColor { get; } = (Color)ColorConverter.ConvertFromString("#FFCCCCCC")!;
            /// <summary>
            /// #14FFFFFF is white at alpha 0x14, 20 of 255, under 8%. #3DFFFFFF is white at 0x3D,
            /// 61 of 255, about 24%.
            /// </summary>
            public static Color BackgroundDisabledColor { get; } = (Color)ColorConverter.ConvertFromString("#14FFFFFF")!;
            public static Color ForegroundDisabledColor { get; } = (Color)ColorConverter.ConvertFromString("#3DFFFFFF")!;
        }

        /// <summary>
        /// Backgrounds step up through white at alpha 0x14, 0x1F and 0x29, that is 20, 31 and 41 of
        /// 255 or roughly 8%, 12% and 16%, from rest to hover to pressed. BackgroundDisabled reuses
        /// the resting 0x14, so within this group a disabled button differs from a resting one only
        /// through ForegroundDisabled.
        /// </summary>
        public static class BorderedButton
        {
            public static Brush Background { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush BorderBackground { get; } = ColorsConverter.FromHex("#E7E7E7");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#1FFFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#29FFFFFF");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#14FFFFFF");

            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#3DFFFFFF");
        }

        /// <summary>
        /// Uses the same 0x14, 0x1F, 0x29 background ladder as BorderedButton but has no border
        /// brush. The resting foreground is white at 0xB2, 178 of 255 or about 70%, and becomes
        /// fully opaque only when pressed.
        /// </summary>
        public static class GrayButton
        {
            public static Brush Background { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#1FFFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#29FFFFFF");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#14FFFFFF");

            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#B2FFFFFF");
            public static Brush ForegroundPressed { get; } = ColorsConverter.FromHex("#FFFFFFFF");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#3DFFFFFF");

            /// <summary>
            /// These five Colors repeat the literals of the hover, pressed and disabled backgrounds
            /// and of the pressed and disabled foregrounds one for one, for callers that need a
            /// Color struct instead of a Brush.
            /// </summary>
            public static Color BackgroundHoverColor { get; } = (Color)ColorConverter.ConvertFromString("#1FFFFFFF")!;
            public static Color BackgroundPressedColor { get; } = (Color)ColorConverter.ConvertFromString("#29FFFFFF")!;
            public static Color BackgroundDisabledColor { get; } = (Color)ColorConverter.ConvertFromString("#14FFFFFF")!;
            public static Color ForegroundPressedColor { get; } = (Color)ColorConverter.ConvertFromString("#FFFFFFFF")!;
            public static Color ForegroundDisabledColor { get; } = (Color)ColorConverter.ConvertFromString("#3DFFFFFF")!;
        }

        /// <summary>
        /// Defines only a foreground: white at 0xCC, 204 of 255 or 80%.
        /// </summary>
        public static class ShareButton
        {
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#CCFFFFFF");
        }


        /// <summary>
        /// Hover lightens the resting #1AFFFFFF overlay to #33FFFFFF, from about 10% to 20% white.
        /// Pressed drops it to #0DFFFFFF, 13 of 255 or about 5%, which is below the resting level.
        /// The Shop pair steps its background from 0x12 to 0x24, 18 to 36 of 255, and uses its own
        /// blue foreground.
        /// </summary>
        public static class Button
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#1AFFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#0DFFFFFF");

            public static Brush ShopBackground { get; } = ColorsConverter.FromHex("#12FFFFFF");
            public static Brush ShopBackgroundHover { get; } = ColorsConverter.FromHex("#24FFFFFF");

            public static Brush ShopForeground { get; } = ColorsConverter.FromHex("#0A84FF");
            public static Brush ShopForegroundHover { get; } = ColorsConverter.FromHex("#4DA5FE");

            public static Brush BackgroundChecked { get; } = ColorsConverter.FromHex("#272727");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#1AFFFFFF");

            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundPressed { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundChecked { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#797979");
            /// <summary>
            /// Uses the translucent #3DFFFFFF of the button groups above, not the opaque #797979 of
            /// ForegroundDisabled.
            /// </summary>
            public static Brush PathButtonForegroundDisabled { get; } = ColorsConverter.FromHex("#3DFFFFFF");
        }

        /// <summary>
        /// On hover the border goes from white at 0x29, about 16%, to 0x80, 128 of 255 or about
        /// 50%. That is a far larger step than the background's 0x14 to 0x1F to 0x29. The
        /// foreground at 0xB3, about 70%, becomes opaque white on hover.
        /// </summary>
        public static class BorderedPathButton
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#1FFFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#29FFFFFF");

            public static Brush BorderDefault { get; } = ColorsConverter.FromHex("#29FFFFFF");
            public static Brush BorderHover { get; } = ColorsConverter.FromHex("#80FFFFFF");

            public static Brush Foreground { get; } = ColorsConverter.FromHex("#B3FFFFFF");
            public static Brush ForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
        }

        /// <summary>
        /// The border is black at 0x3D, about 24%, so it darkens whatever it sits on, while the
        /// backgrounds are white overlays. ForegroundDisabled at 0x29, 41 of 255, is less than half
        /// of ForegroundDefault's 0x99, 153 of 255 or 60%.
        /// </summary>
        public static class TripleButton
        {
            public static Brush BorderBackgroundDefault { get; } = ColorsConverter.FromHex("#3D000000");
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#1FFFFFFF");
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#99FFFFFF");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#29FFFFFF");
        }

        /// <summary>
        /// The background climbs from 0x14 at rest to 0x1F on hover and 0x29 when selected. There
        /// is no pressed or disabled entry here, unlike the radio button set in Filter, which uses
        /// opaque grays.
        /// </summary>
        public static class RadioButton
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#B3FFFFFF");

            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#1FFFFFFF");
            public static Brush ForegroundHover { get; } = ColorsConverter.FromHex("#CCFFFFFF");

            public static Brush BackgroundSelected { get; } = ColorsConverter.FromHex("#29FFFFFF");
        }

        /// <summary>
        /// ForegroundChecked is the only translucent entry in this group: white at 0x52, 82 of 255
        /// or about 32%. The other four are opaque six-digit colors.
        /// </summary>
        public static class ToggleButton
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#444444");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#181818");
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#BEBEBE");
            public static Brush ForegroundSpecial { get; } = ColorsConverter.FromHex("#5FD8FF");
            public static Brush ForegroundChecked { get; } = ColorsConverter.FromHex("#52FFFFFF");
        }

        /// <summary>
        /// Every background and foreground literal here equals the one with the same name in
        /// Button. They are still separate properties, so the two groups can be changed
        /// independently. BackgroundArrowDefault is the one addition.
        /// </summary>
        public static class Combobox
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#1AFFFFFF");
            public static Brush BackgroundArrowDefault { get; } = ColorsConverter.FromHex("#C8C7C8");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#0DFFFFFF");
            public static Brush BackgroundChecked { get; } = ColorsConverter.FromHex("#272727");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#1AFFFFFF");

            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundPressed { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundChecked { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#797979");

        }

        /// <summary>
        /// ForegroundDisabled reuses #C4C4C4, the same value as pressed and checked. The resting
        /// foreground is white at 0xCC, 80%, over a 0x33, 20% white background.
        /// </summary>
        public static class ImageCombobox
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#CCFFFFFF");
            public static Brush ForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundPressed { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundChecked { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush SelectedPopupItemBorder { get; } = ColorsConverter.FromHex("#FFA800"); 
        }

        /// <summary>
        /// Pressed goes back to the resting #868686 background and #C3C3C3 foreground, so only
        /// hover, checked and disabled differ in look from rest. Checked changes the background
        /// alone.
        /// </summary>
        public static class CheckBox
        {
            public static Brush BackgroundDefault { get; } = ColorsConverter.FromHex("#868686");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#868686");
            public static Brush BackgroundChecked { get; } = ColorsConverter.FromHex("#C0C0C0");
            public static Brush BackgroundDisabled { get; } = ColorsConverter.FromHex("#4D4D4D");

            public static Brush ForegroundDefault { get; } = ColorsConverter.FromHex("#C3C3C3");
            public static Brush ForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundPressed { get; } = ColorsConverter.FromHex("#C3C3C3");
            public static Brush ForegroundChecked { get; } = ColorsConverter.FromHex("#C3C3C3");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#6A6A6A");

            public static Brush ForegroundExport { get; } = ColorsConverter.FromHex("#FFFFFF");

        }

        /// <summary>
        /// All three are opaque six-digit grays. TrackBackground uses the same #222222 as
        /// MainContent.Background, but as its own literal rather than a reference.
        /// </summary>
        public static class ProgressBar
        {
            public static Brush PopoverBackground { get; } = ColorsConverter.FromHex("#2D2D2D");
            public static Brush PopoverBorderBrush { get; } = ColorsConverter.FromHex("#4C4C4C");
            public static Brush TrackBackground { get; } = ColorsConverter.FromHex("#222222");
        }

        /// <summary>
        /// ThumbHoverFill and ThumbPressedFill are both opaque white, so a pressed thumb looks the
        /// same as a hovered one. EditValueBorderBrush and EditValueBorderBackground use the same
        /// hex digits written in different letter case.
        /// </summary>
        public static class Slider
        {
            public static Brush Foreground { get; } = ColorsConverter.FromHex("#C3C3C3");
            public static Brush HoverForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush DisabledForeground { get; } = ColorsConverter.FromHex("#6A6A6A");

            public static Brush ThumbFill { get; } = ColorsConverter.FromHex("#C0C0C0");
            public static Brush ThumbHoverFill { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ThumbPressedFill { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ThumbDisabledFill { get; } = ColorsConverter.FromHex("#686868");

            public static Brush CaretBrush { get; } = ColorsConverter.FromHex("#919191");
            public static Brush CaretBrushHover { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush EditValueBorderBrush { get; } = ColorsConverter.FromHex("#31363C");
            public static Brush EditValueBorderBackground { get; } = ColorsConverter.FromHex("#31363c");
            public static Brush EditValueHoverForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
        }

        /// <summary>
        /// Uses the same #C3C3C3 as Slider.Foreground and CheckBox.ForegroundDefault, written as
        /// its own literal.
        /// </summary>
        public static class TextBlock
        {
            public static Brush Foreground { get; } = ColorsConverter.FromHex("#C3C3C3");
        }

        /// <summary>
        /// The largest group, split by its section comments. Two members are not plain literals.
        /// SliderBackground comes from GetSliderDefaultBackground. RadioButtonDisabledBackground is
        /// the MainContent.Background object itself, so the runtime initializes MainContent before
        /// this class can finish.
        /// </summary>
        public static class Filter
        {
            /// <summary>
            /// Builds a new three-stop LinearGradientBrush on every call: opaque #707070 at offset
            /// 0.0, #5F5F5F at 0.217861 and #545454 at 1.0. SliderBackground calls it once during
            /// type initialization and keeps that one instance, so any other caller of this method
            /// gets its own unrelated brush.
            /// </summary>
            public static Brush GetSliderDefaultBackground()
            {
                // The gradient line runs from (226.253, -0.478454) to (0.50116, -0.271528). That
                // is right to left across about 225.75 units, with a vertical drift of about 0.21,
                // so it is practically horizontal. Worked through: the middle stop at 0.217861
                // lies about 0.217861 × 225.75 ≈ 49.18 units from the start, near x = 177.07.
                return new LinearGradientBrush(new GradientStopCollection(new List<GradientStop>()
                    {
                        new (Color.FromArgb(0xFF, 0x70, 0x70, 0x70), 0.0),
                        new (Color.FromArgb(0xFF, 0x5F, 0x5F, 0x5F), 0.217861),
                        new (Color.FromArgb(0xFF, 0x54, 0x54, 0x54), 1.0),
                    }), new Point(226.253, -0.478454),
                    new Point(0.50116, -0.271528)
                )
                {
                    // Absolute mapping reads the two points as coordinates in the painted
                    // element's own space rather than as 0-to-1 fractions of its bounds, so the
                    // gradient does not stretch with the element. Under the default Pad spread, an
                    // element wider than about 226 units shows flat #707070 right of x = 226.253
                    // and flat #545454 left of x = 0.50116.
                    MappingMode = BrushMappingMode.Absolute
                };
            }

            /// <summary>
            /// Both disabled borders are opaque grays, not translucent overlays, so they look the
            /// same whatever lies behind them.
            /// </summary>
            public static Brush ToggleButtonDisabledBorder { get; } = ColorsConverter.FromHex("#454545");
            public static Brush HeaderDisabledBorder { get; } = ColorsConverter.FromHex("#646464");

            /// <summary>
            /// Evaluated once, in textual order with the other initializers. It holds a single
            /// brush object that every reader of this property shares.
            /// </summary>
            public static Brush SliderBackground { get; } = GetSliderDefaultBackground();

            /// <summary>
            /// The expand-collapse icon fill, #9E9E9E, is one step off the text's #9F9F9F at rest.
            /// Both change to #BBBBBB on hover.
            /// </summary>
            public static Brush AdvancedSettingsForeground { get; } = ColorsConverter.FromHex("#9F9F9F");
            public static Brush AdvancedSettingsHoverForeground { get; } = ColorsConverter.FromHex("#BBBBBB");
            public static Brush AdvancedSettingsExpandCollapseIconFill { get; } = ColorsConverter.FromHex("#9E9E9E");
            public static Brush AdvancedSettingsExpandCollapseIconFillHover { get; } = ColorsConverter.FromHex("#BBBBBB");
            public static Brush AdvancedSettingsSeparatorColor { get; } = ColorsConverter.FromHex("#4C4C4C");
            

            // header
            public static Brush HeaderForeground { get; } = ColorsConverter.FromHex("#CACACA");
            /// <summary>
            /// The only header text brush with an alpha byte: #999999 at 0x80, 128 of 255, about
            /// 50%. Library.NodeDisabledForeground uses the same literal.
            /// </summary>
            public static Brush HeaderDisabledForeground { get; } = ColorsConverter.FromHex("#80999999");
            public static Brush HeaderWrappedForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            /// <summary>
            /// #C2C2C2 is slightly darker than the resting #CACACA, so on hover the header text
            /// dims rather than brightens.
            /// </summary>
            public static Brush HeaderHoverForeground { get; } = ColorsConverter.FromHex("#C2C2C2");

            public static Brush HeaderBackground { get; } = ColorsConverter.FromHex("#4E4E4E");

            public static Brush HeaderButtonsColor { get; } = ColorsConverter.FromHex("#ABABAB");
            public static Brush HeaderButtonsHoverColor { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush HeaderButtonsDisabledColor { get; } = ColorsConverter.FromHex("#6C6C6C");
            /// <summary>
            /// The one blue-tinted entry in this header button set; the other three are grays.
            /// </summary>
            public static Brush HeaderButtonsCheckedColor { get; } = ColorsConverter.FromHex("#59A9C3");

            public static Brush BorderColor { get; } = ColorsConverter.FromHex("#5F5F5F");

            /// <summary>
            /// PathHoverColor #828282 is darker than the resting PathColor #CACACA, and
            /// PathWrappedColor #5C5C5C is darker still.
            /// </summary>
            public static Brush PathWrappedColor { get; } = ColorsConverter.FromHex("#5C5C5C");
            public static Brush PathColor { get; } = ColorsConverter.FromHex("#CACACA");
            public static Brush PathDisabledColor { get; } = ColorsConverter.FromHex("#6D6D6D");
            public static Brush PathHoverColor { get; } = ColorsConverter.FromHex("#828282");


            // radio button
            public static Brush RadioButtonCheckedBackground { get; } = ColorsConverter.FromHex("#474747");
            public static Brush RadioButtonCheckedForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush RadioButtonUncheckedBackground { get; } = ColorsConverter.FromHex("#272727");
            public static Brush RadioButtonUncheckedForeground { get; } = ColorsConverter.FromHex("#7D7D7D");
            public static Brush RadioButtonPressedBackground { get; } = ColorsConverter.FromHex("#323232");
            public static Brush RadioButtonPressedForeground { get; } = ColorsConverter.FromHex("#7D7D7D");
            /// <summary>
            /// This is not a new brush: it returns the very object held by MainContent.Background,
            /// so both properties are equal by reference. MainContent must never read from Filter
            /// in turn, because a cycle between type initializers can leave one side reading a
            /// default null.
            /// </summary>
            public static Brush RadioButtonDisabledBackground { get; } = ColorsStorage.MainContent.Background;
            public static Brush RadioButtonDisabledForeground { get; } = ColorsConverter.FromHex("#565656");
            /// <summary>
            /// Disabled radio text has two levels: #565656 for RadioButtonDisabledForeground and
            /// the darker #454545 here. The tab set below uses the same pair for its disabled
            /// selected and deselected text.
            /// </summary>
            public static Brush RadioButtonDisabledUncheckedForeground { get; } = ColorsConverter.FromHex("#454545");
            public static Brush RadioButtonHoverForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush RadioButtonIconFill { get; } = ColorsConverter.FromHex("#9D9D9D");
            public static Brush RadioButtonCheckedIconFill { get; } = ColorsConverter.FromHex("#F4F4F4");
            public static Brush RadioButtonHoverIconFill { get; } = ColorsConverter.FromHex("#D4D4D4");
            /// <summary>
            /// Pressed icon fill and pressed text both use #7D7D7D, the same gray as unchecked
            /// text.
            /// </summary>
            public static Brush RadioButtonPressedIconFill { get; } = ColorsConverter.FromHex("#7D7D7D");


            // combobox
            public static Brush ComboBoxItemCheckmarkStroke { get; } = ColorsConverter.FromHex("#B1B1B1");
            public static Brush ComboBoxNotSelectableItemForeground { get; } = ColorsConverter.FromHex("#737373");
            public static Brush ComboBoxBorderBrush { get; } = ColorsConverter.FromHex("#000000");

            // tabs
            public static Brush TabBackground { get; } = ColorsConverter.FromHex("#272727");
            /// <summary>
            /// The tab literals mirror the radio button set: selected background #474747 over
            /// #272727, deselected text #7D7D7D, and #D4D4D4 for the hover state.
            /// </summary>
            public static Brush TabItemSelectedBackground { get; } = ColorsConverter.FromHex("#474747");
            public static Brush TabItemDisabledBackground { get; } = ColorsConverter.FromHex("#303030");
            public static Brush TabItemSelectedForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush TabItemSelectedDisabledForeground { get; } = ColorsConverter.FromHex("#565656");
            public static Brush TabItemDeselectedForeground { get; } = ColorsConverter.FromHex("#7D7D7D");
            public static Brush TabItemDeselectedHoverForeground { get; } = ColorsConverter.FromHex("#D4D4D4");
            public static Brush TabItemDeselectedDisabledForeground { get; } = ColorsConverter.FromHex("#454545");

            public static Brush PathButtonBackground { get; } = ColorsConverter.FromHex("#3B3B3B");
            public static Brush PathButtonForeground { get; } = ColorsConverter.FromHex("#C4C4C4");

            // filters
            public static Brush TabControlBorderBackground { get; } = ColorsConverter.FromHex("#29000000");
            /// <summary>
            /// The tab control border is black at 0x29, about 16%, edged by white at 0x0A, 10 of
            /// 255 or about 4%.
            /// </summary>
            public static Brush TabControlBorderBrush { get; } = ColorsConverter.FromHex("#0AFFFFFF");
            public static Brush TabItemForegroundDefault { get; } = ColorsConverter.FromHex("#898989");
            public static Brush TabItemForegroundSelected { get; } = ColorsConverter.FromHex("#C2C0BD");
            public static Brush TabItemForegroundHover { get; } = ColorsConverter.FromHex("#C4C4C4");
        }

        /// <summary>
        /// Mixes opaque literals with translucent overlays. A checked button sits on black at 0x70,
        /// 112 of 255 or about 44%. The central button darkens to black at 0x2E, about 18%, on
        /// mouse-over and at 0x54, about 33%, when selected.
        /// </summary>
        public static class TopToolbar
        {
            public static Brush MenuButtonDefaultForeground { get; } = ColorsConverter.FromHex("#CFCFCF");

            public static Brush ButtonDefaultForeground { get; } = ColorsConverter.FromHex("#8CFFFFFF");
            public static Brush ButtonCheckedBackground { get; } = ColorsConverter.FromHex("#70000000");
            public static Brush ButtonCheckedForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            /// <summary>
            /// Both Color properties here are opaque grays, written separately from the
            /// translucent-white brushes whose names lack the Color suffix. Each value of such a
            /// pair has to be edited on its own.
            /// </summary>
            public static Color ButtonDefaultForegroundColor { get; } = (Color)ColorConverter.ConvertFromString("#A6A6A6")!;

            public static Brush ButtonDisabledForeground { get; } = ColorsConverter.FromHex("#E6FFFFFF");
            public static Color ButtonDisabledForegroundColor { get; } = (Color)ColorConverter.ConvertFromString("#515151")!;

            /// <summary>
            /// The BuyNow border brightens from #65A6BB to #7CC0D6 on hover and darkens to #577E8A
            /// when pressed. Within this set, only the pressed state defines a background, #262626.
            /// </summary>
            public static Brush BuyNowForegroundDefault { get; } = ColorsConverter.FromHex("#E3F8FF");
            public static Brush BuyNowForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush BuyNowForegroundPressed { get; } = ColorsConverter.FromHex("#89969c");
            public static Brush BuyNowBorderBrushDefault { get; } = ColorsConverter.FromHex("#65A6BB");
            public static Brush BuyNowBorderBrushHover { get; } = ColorsConverter.FromHex("#7CC0D6");
            public static Brush BuyNowBorderBrushPressed { get; } = ColorsConverter.FromHex("#577E8A");
            public static Brush BuyNowBackgroundPressed { get; } = ColorsConverter.FromHex("#262626");

            public static Brush ApplyForeground { get; } = ColorsConverter.FromHex("#000000");
            /// <summary>
            /// Apply uses black text on an opaque light blue that turns a deeper #007CC1 when
            /// pressed. Cancel keeps white text over the 0x14 to 0x29 white overlays used by the
            /// button groups.
            /// </summary>
            public static Brush ApplyBackgroundDefault { get; } = ColorsConverter.FromHex("#5FD8FF");
            public static Brush ApplyBackgroundPressed { get; } = ColorsConverter.FromHex("#007CC1");

            public static Brush CancelForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush CancelBackgroundDefault { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush CancelBackgroundPressed { get; } = ColorsConverter.FromHex("#29FFFFFF");

            public static Brush CentralForegroundDefault { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush CentralForegroundSelected { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush CentralForegroundPressed { get; } = ColorsConverter.FromHex("#54FFFFFF");
            public static Brush CentralBackgroundSelected { get; } = ColorsConverter.FromHex("#54000000");
            public static Brush CentralBackgroundMouseOver { get; } = ColorsConverter.FromHex("#2E000000");

            public static Brush PopupBackground { get; } = ColorsConverter.FromHex("#363639");
            public static Brush PopupBorderBrush { get; } = ColorsConverter.FromHex("#414143");
            /// <summary>
            /// Passes a color name instead of a hex literal. PublishView and MainWindowView pass
            /// the same name.
            /// </summary>
            public static Brush PopupButtonBackgroundDefault { get; } = ColorsConverter.FromHex("Transparent");
            public static Brush PopupButtonBackgroundPressed { get; } = ColorsConverter.FromHex("#212121");
            public static Brush PopupButtonBackgroundHover { get; } = ColorsConverter.FromHex("#49494B");
            public static Brush PopupMenuBackgroundHover { get; } = ColorsConverter.FromHex("#3A3A3A");
            public static Brush PopupButtonForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush PopupButtonNonClickableForeground { get; } = ColorsConverter.FromHex("#9D9A95");
            public static Brush PopupSeparatorSeparatorBrush { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush PopupItemBorderHover { get; } = ColorsConverter.FromHex("#303030");

            /// <summary>
            /// HistoryPopupForegroundDisabled is HistoryPopupForeground's #9D9A95 at alpha 0x54, 84
            /// of 255 or about 33%, so the disabled state keeps the hue and only fades.
            /// </summary>
            public static Brush HistoryPopupBackground { get; } = ColorsConverter.FromHex("#151515");
            public static Brush HistoryPopupBorderBrush { get; } = ColorsConverter.FromHex("#000000");
            public static Brush HistoryPopupForeground { get; } = ColorsConverter.FromHex("#9D9A95");
            public static Brush HistoryPopupForegroundDisabled { get; } = ColorsConverter.FromHex("#549D9A95");
            public static Brush HistoryPopupForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
        }

        /// <summary>
        /// The hover border pair is the accent #FFA800 on the outside and black on the inside. Item
        /// hover and selection share one 0x14 white border. Item text is white at 0xB0, 176 of 255
        /// or about 69%, until selected.
        /// </summary>
        public static class TemplatesView
        {
            public static Brush MinimizedHeaderForeground { get; } = ColorsConverter.FromHex("#A9A9A9");
            public static Brush OuterBorderHoverColor { get; } = ColorsConverter.FromHex("#FFA800");
            public static Brush InnerBorderHoverColor { get; } = ColorsConverter.FromHex("#000000");
            public static Brush ItemBorderHoverColor { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ItemBorderSelectedColor { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ItemForegroundDefault { get; } = ColorsConverter.FromHex("#B0FFFFFF");
            public static Brush ItemForegroundSelected { get; } = ColorsConverter.FromHex("#FFFFFF");

            /// <summary>
            /// The back control's resting foreground is white at 0x52, about 32%, and becomes
            /// opaque on hover. Pressed is the opaque #817D7C rather than a translucent white.
            /// </summary>
            public static Brush BackForegroundDefault { get; } = ColorsConverter.FromHex("#52FFFFFF");
            public static Brush BackForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush BackForegroundPressed { get; } = ColorsConverter.FromHex("#817D7C");

            public static Brush LinkForegroundDefault { get; } = ColorsConverter.FromHex("#FFA800");

            /// <summary>
            /// Default and pressed share #B3FFFFFF, about 70% white, so pressing leaves the fill
            /// unchanged; only hover makes it opaque.
            /// </summary>
            public static Brush InsideButtonFillDefault { get; } = ColorsConverter.FromHex("#B3FFFFFF");
            public static Brush InsideButtonFillPressed { get; } = ColorsConverter.FromHex("#B3FFFFFF");
            public static Brush InsideButtonFillHover { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush DescriptionForeground { get; } = ColorsConverter.FromHex("#999AA1");
            public static Brush MarketplaceForeground { get; } = ColorsConverter.FromHex("#FFFFFF");

            /// <summary>
            /// Tree text is #A9A9A9 for root and child items, #D5D5D5 for an expanded root, and
            /// white on hover or selection. The hover and selection backgrounds differ: #3C3C3C and
            /// #4E4E4E.
            /// </summary>
            public static Brush ExpandedRootTreeViewItemForeground { get; } = ColorsConverter.FromHex("#D5D5D5");
            public static Brush RootTreeViewItemForeground { get; } = ColorsConverter.FromHex("#A9A9A9");
            public static Brush TreeViewItemForeground { get; } = ColorsConverter.FromHex("#A9A9A9");
            public static Brush TreeViewItemHoverForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush TreeViewItemSelectedForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush TreeViewItemHoverBackground { get; } = ColorsConverter.FromHex("#3C3C3C");
            public static Brush TreeViewItemSelectedBackground { get; } = ColorsConverter.FromHex("#4E4E4E");

            public static Brush TabHeaderButtonForeground { get; } = ColorsConverter.FromHex("#C0C0C0");
            public static Brush TabHeaderButtonHoverForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush TabHeaderButtonPressedForeground { get; } = ColorsConverter.FromHex("#6D6D6D");
            public static Brush TabHeaderButtonDisabledForeground { get; } = ColorsConverter.FromHex("#444444");
        }

        /// <summary>
        /// Hover raises the plain button background from white 0x14 to 0x33, about 8% to 20%, but
        /// the plus button stops at 0x24, about 14%. TextBlockForeground is #E1E1E1 at 0x8F, 143 of
        /// 255 or about 56%.
        /// </summary>
        public static class Overlays
        {
            public static Brush DetailsButtonForeground { get; } = ColorsConverter.FromHex("#0A84FF");
            public static Brush ButtonBorderBrush { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ButtonBackground { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush PlusButtonBackgroundHover { get; } = ColorsConverter.FromHex("#24FFFFFF");
            public static Brush ButtonBackgroundHover { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush TextBlockForeground { get; } = ColorsConverter.FromHex("#8FE1E1E1");
            public static Brush PlusIconFill { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush DetailsTextBlockForeground { get; } = ColorsConverter.FromHex("#A9A9A9");
        }

        /// <summary>
        /// ViewSeparator is the dark #212121 at alpha 0x66, 102 of 255 or 40%.
        /// </summary>
        public static class ActiveTemplate
        {
            public static Brush EnabledTextForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ViewSeparator { get; } = ColorsConverter.FromHex("#66212121");
        }

        /// <summary>
        /// Black at 0x80, 128 of 255, about 50%.
        /// </summary>
        public static class SingleImageView
        {
            public static Brush CropOpacityBackground { get; } = ColorsConverter.FromHex("#80000000");
        }

        /// <summary>
        /// Several icon and text brushes rest at white 0x33, 20%, and jump straight to opaque white
        /// when pressed, with no hover value for them. The Bright button set is blue: darker on
        /// hover, #1956A2, and lighter when pressed, #55AAFF.
        /// </summary>
        public static class Library
        {
            public static Brush IconFill { get; } = ColorsConverter.FromHex("#5A5A5A");
            public static Brush SearchIconFill { get; } = ColorsConverter.FromHex("#B1B1B2");
            public static Brush PlusSortIconFill { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush PlusSortIconPressedFill { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush IconPressedFill { get; } = ColorsConverter.FromHex("#9E9E9E");
            public static Brush TextBoxForeground { get; } = ColorsConverter.FromHex("#999999");
            public static Brush HeaderTextBoxForeground { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush OpenCloseIconFill { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush OpenCloseIconSelectedFill { get; } = ColorsConverter.FromHex("#73FFFFFF");
            public static Brush NodeDisabledForeground { get; } = ColorsConverter.FromHex("#80999999");
            public static Brush TextBoxButtonForeground { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush TextBoxButtonPressedForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            /// <summary>
            /// The highlighted tree item sits on black at 0x38, 56 of 255 or about 22%, with opaque
            /// white text.
            /// </summary>
            public static Brush HighlightTreeViewItemBackground { get; } = ColorsConverter.FromHex("#38000000");
            public static Brush HighlightTreeViewItemForeground { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush ButtonBackgroundDefault { get; } = ColorsConverter.FromHex("#12FFFFFF");
            public static Brush ButtonBackgroundHover { get; } = ColorsConverter.FromHex("#24FFFFFF");
            public static Brush ButtonBorderDefault { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ButtonForegroundDefault { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush BrightButtonBackgroundDefault { get; } = ColorsConverter.FromHex("#0A84FF");
            public static Brush BrightButtonBackgroundHover { get; } = ColorsConverter.FromHex("#1956A2");
            public static Brush BrightButtonBackgroundPressed { get; } = ColorsConverter.FromHex("#55AAFF");
        }

        /// <summary>
        /// Refers to Library.TextBoxForeground, #999999, rather than to
        /// Library.HeaderTextBoxForeground, #33FFFFFF. Reading it makes the runtime initialize
        /// Library first, and both properties then return the same object.
        /// </summary>
        public static class UserTemplatesCollection
        {
            public static Brush HeaderTextBoxForeground { get; } = Library.TextBoxForeground;
        }

        /// <summary>
        /// List items have no fill at rest or on hover, since both take the Transparent name, and
        /// turn #4E4E4E when checked. Text steps from #979797 to #C2C2C2 to white, and icon fill
        /// from #585858 to #848484 to #979797, across rest, hover and checked.
        /// </summary>
        public static class PublishView
        {
            public static Brush ButtonExportForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ButtonExportForegroundDisabled { get; } = ColorsConverter.FromHex("#687378");
            public static Brush ButtonExportForegroundPressed { get; } = ColorsConverter.FromHex("#A1A1A1");

            public static Brush ListBoxItemForeground { get; } = ColorsConverter.FromHex("#979797");
            public static Brush ListBoxItemForegroundHover { get; } = ColorsConverter.FromHex("#C2C2C2");
            public static Brush ListBoxItemForegroundChecked { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush ListBoxItemIconFill { get; } = ColorsConverter.FromHex("#585858");
            public static Brush ListBoxItemIconFillHover { get; } = ColorsConverter.FromHex("#848484");
            public static Brush ListBoxItemIconFillChecked { get; } = ColorsConverter.FromHex("#979797");

            public static Brush ListBoxItemBackground { get; } = ColorsConverter.FromHex("Transparent");
            public static Brush ListBoxItemBackgroundHover { get; } = ColorsConverter.FromHex("Transparent");
            public static Brush ListBoxItemBackgroundChecked { get; } = ColorsConverter.FromHex("#4E4E4E");
        }

        /// <summary>
        /// The additional button uses blue 007FFF at alpha 0x36, about 21%, at rest, and 0x1A,
        /// about 10%, for both pressed and disabled, so those two look alike. Hover switches to the
        /// lighter 83C1FF at 0x36. Its disabled foreground is #0A84FF at 0x4D, 77 of 255 or about
        /// 30%.
        /// </summary>
        public static class RightPanel
        {
            public static Brush HeaderForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush FilterGroupHeaderForeground { get; } = ColorsConverter.FromHex("#808080");

            public static Brush ButtonForeground { get; } = ColorsConverter.FromHex("#6B6B6B");
            public static Brush ButtonForegroundSelected { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ButtonForegroundEdited { get; } = ColorsConverter.FromHex("#D2D2D2");
            public static Brush ButtonForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ButtonForegroundPressed { get; } = ColorsConverter.FromHex("#5A5A5A");

            public static Brush ButtonBorderFill { get; } = ColorsConverter.FromHex("#4D4D4D");
            public static Brush ButtonBorderStroke { get; } = ColorsConverter.FromHex("#5F5F5F");

            public static Brush ToolTipTextForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ToolTipBackground { get; } = ColorsConverter.FromHex("#121212");
            public static Brush ToolTipBorderBrush { get; } = ColorsConverter.FromHex("#454545");

            public static Brush EditedIndicatorFill { get; } = ColorsConverter.FromHex("#5B5B5B");

            public static Brush AdditionalButtonBackground { get; } = ColorsConverter.FromHex("#36007FFF");
            public static Brush AdditionalButtonBackgroundHover { get; } = ColorsConverter.FromHex("#3683C1FF");
            public static Brush AdditionalButtonBackgroundPressed { get; } = ColorsConverter.FromHex("#1A007FFF");
            public static Brush AdditionalButtonBackgroundDisabled { get; } = ColorsConverter.FromHex("#1A007FFF");

            public static Brush AdditionalButtonForeground { get; } = ColorsConverter.FromHex("#0A84FF");
            public static Brush AdditionalButtonForegroundDisabled { get; } = ColorsConverter.FromHex("#4D0A84FF");

            public static Brush FilterListPopupBorderBrush { get; } = ColorsConverter.FromHex("#4D4D4D");
            public static Brush FilterListPopupBackground { get; } = ColorsConverter.FromHex("#2C2C2C");
            public static Brush FilterListPopupForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush FilterListItemBackgroundHover { get; } = ColorsConverter.FromHex("#454545");

            public static Brush ToggleButtonPopupBorderBrush { get; } = ColorsConverter.FromHex("#4E4E4E");
            public static Brush ToggleButtonPopupBackground { get; } = ColorsConverter.FromHex("#2C2C2C");
            public static Brush ToggleButtonPopupForeground { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush TabHeaderForeground { get; } = ColorsConverter.FromHex("#FFFFFF");

            /// <summary>
            /// #161616 at alpha 0xC0, 192 of 255 or about 75%.
            /// </summary>
            public static Brush EditMaskControlBackground { get; } = ColorsConverter.FromHex("#C0161616");
            public static Brush EditMaskButtonForeground { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush EditMaskButtonBackground { get; } = ColorsConverter.FromHex("#414141");
            public static Brush EditMaskArrowsIconFill { get; } = ColorsConverter.FromHex("#C8C7C8");
            public static Brush EditMaskCheckedIconFill { get; } = ColorsConverter.FromHex("#A9AAAB");
            public static Brush EditMaskItemBorderBackgroundHover { get; } = ColorsConverter.FromHex("#454545");
            /// <summary>
            /// Like Filter.RadioButtonDisabledBackground, this returns the MainContent.Background
            /// object itself, so the two properties share one brush, and initializing RightPanel
            /// pulls in MainContent first.
            /// </summary>
            public static Brush EditBlockerBorderBackground { get; } = ColorsStorage.MainContent.Background;
        }

        /// <summary>
        /// The button foreground is opaque white for default, hover and pressed alike. Only
        /// disabled changes it, to white at 0x16, 22 of 255 or under 9%. Default and disabled
        /// backgrounds share 0x12, so a disabled button is told apart only by its foreground.
        /// </summary>
        public static class Panorama
        {
            public static Brush HeaderBackground { get; } = ColorsConverter.FromHex("#343636");
            public static Brush EllipseBackgroundPressed { get; } = ColorsConverter.FromHex("#24FFFFFF");

            /// <summary>
            /// The zoom press value, 0x60 (96 of 255, about 38%), is fainter than the hover value,
            /// 0x80 (about 50%).
            /// </summary>
            public static Brush ButtonZoomPressed { get; } = ColorsConverter.FromHex("#60FFFFFF");
            public static Brush ButtonZoomHover { get; } = ColorsConverter.FromHex("#80FFFFFF");
            public static Brush ButtonSlider { get; } = ColorsConverter.FromHex("#32FFFFFF");
            public static Brush ButtonBackgroundDefault { get; } = ColorsConverter.FromHex("#12FFFFFF");
            public static Brush ButtonBackgroundDisabled { get; } = ColorsConverter.FromHex("#12FFFFFF");
            /// <summary>
            /// Hover at 0x20, 12.5%, sits just below pressed at 0x24, about 14%.
            /// </summary>
            public static Brush BackgroundPressed { get; } = ColorsConverter.FromHex("#24FFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#20FFFFFF");
            public static Brush ButtonForegroundDefault { get; } = ColorsConverter.FromHex("#FFFFFFFF");
            public static Brush ButtonForegroundHover { get; } = ColorsConverter.FromHex("#FFFFFFFF");
            public static Brush ButtonForegroundPressed { get; } = ColorsConverter.FromHex("#FFFFFFFF");
            public static Brush ButtonForegroundDisabled { get; } = ColorsConverter.FromHex("#16FFFFFF");
        }

        /// <summary>
        /// NewForeground and DisabledLayerIconFill share white at 0xB3, about 70%. The selector
        /// border is the accent #FFA800.
        /// </summary>
        public static class Layers
        {
            public static Brush NewForeground { get; } = ColorsConverter.FromHex("#B3FFFFFF");
            public static Brush NewBackground { get; } = ColorsConverter.FromHex("#12FFFFFF");
            public static Brush BackgroundHover { get; } = ColorsConverter.FromHex("#24FFFFFF");
            public static Brush BorderSelector { get; } = ColorsConverter.FromHex("#FFA800");
            public static Brush DisabledLayerIconFill { get; } = ColorsConverter.FromHex("#B3FFFFFF");
        }

        /// <summary>
        /// A single brush: white at 0xB3, about 70%.
        /// </summary>
        public static class TemplateView
        {
            public static Brush FavoriteButtonBackground { get; } = ColorsConverter.FromHex("#B3FFFFFF");
        }

        /// <summary>
        /// The stroked border is lighter on hover (#8c8c8c) and darker when pressed (#626262) or
        /// disabled (#484848) than at rest (#6c6c6c). Lowercase hex digits carry the same values as
        /// uppercase.
        /// </summary>
        public static class SingleTemplateView
        {
            public static Brush StrokedButtonBorderBrushDefault { get; } = ColorsConverter.FromHex("#6c6c6c");
            public static Brush StrokedButtonBorderBrushHover { get; } = ColorsConverter.FromHex("#8c8c8c");
            public static Brush StrokedButtonBorderBrushPressed { get; } = ColorsConverter.FromHex("#626262");
            public static Brush StrokedButtonBorderBrushDisabled { get; } = ColorsConverter.FromHex("#484848");
        }

        /// <summary>
        /// The close button has its own states: a strong red #E81123 on hover, the lighter #F1707A
        /// when pressed, and a black icon when pressed. The other native window buttons use the
        /// dark grays #191919 and #333333.
        /// </summary>
        public static class MainWindowView
        {
            public static Brush NativeWindowButtonsBackroundIsMouseOver { get; } = ColorsConverter.FromHex("#191919");
            public static Brush NativeWindowButtonsBackroundIsPressed { get; } = ColorsConverter.FromHex("#333333");
            public static Brush NativeWindowButtonsIcon { get; } = ColorsConverter.FromHex("#FFFFFF");

            public static Brush CloseButtonIconIsPressed { get; } = ColorsConverter.FromHex("#000000");
            public static Brush CloseButtonBackgroundIsPressed { get; } = ColorsConverter.FromHex("#F1707A");
            public static Brush CloseButtonBackgroundIsMouseOver { get; } = ColorsConverter.FromHex("#E81123");

            public static Brush HistogramPanelBackground { get; } = ColorsConverter.FromHex("#212121");

            public static Brush ClippingButtonFill { get; } = ColorsConverter.FromHex("#717171");
            public static Brush ClippingButtonPressedFill { get; } = ColorsConverter.FromHex("#E4E4E4");
            public static Brush ClippingButtonMouseOverFill { get; } = ColorsConverter.FromHex("#C4C4C4");

            public static Brush ImageSpliterHeaderBackground { get; } = ColorsConverter.FromHex("Transparent");
            public static Brush ImageSpliterArrowUnionColor { get; } = ColorsConverter.FromHex("#505050");
            public static Brush ImageSpliterColor { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ImageSpliterBorderColor { get; } = ColorsConverter.FromHex("#000000");
            public static Brush SplitterBorderColor { get; } = ColorsConverter.FromHex("#3F3F3F");
        }

        /// <summary>
        /// Filter.RadioButtonDisabledBackground and RightPanel.EditBlockerBorderBackground read
        /// this Background directly, so all three hand out one Brush object. This class reads no
        /// other group, which keeps those initializer references free of cycles.
        /// </summary>
        public static class MainContent
        {
            public static Brush Background { get; } = ColorsConverter.FromHex("#222222");
        }

        /// <summary>
        /// Each star state has a main and a gallery value, and the gallery one is always fainter:
        /// default 0xB3 against 0x3D, selected opaque against 0x80, unselected 0x80 against 0x3D,
        /// all in white. The two Brush properties carry the same literals as SelectedStarColor and
        /// GallerySelectedStarColor.
        /// </summary>
        public static class ImageRatingItem
        {
            public static Brush SelectedStarFill { get; } = ColorsConverter.FromHex("#FFFFFFFF");
            public static Brush GallerySelectedStarFill { get; } = ColorsConverter.FromHex("#80FFFFFF");

            /// <summary>
            /// These are structs, so every read returns a separate copy that a caller can modify
            /// without affecting the stored value.
            /// </summary>
            public static Color DefaulStarColor { get; } = (Color)ColorConverter.ConvertFromString("#B3FFFFFF")!;
            public static Color GalleryDefaultStarColor { get; } = (Color)ColorConverter.ConvertFromString("#3DFFFFFF")!;
            public static Color SelectedStarColor { get; } = (Color)ColorConverter.ConvertFromString("#FFFFFFFF")!;
            public static Color GallerySelectedStarColor { get; } = (Color)ColorConverter.ConvertFromString("#80FFFFFF")!;
            public static Color UnselectedStarColor { get; } = (Color)ColorConverter.ConvertFromString("#80FFFFFF")!;
            public static Color GalleryUnselectedStarColor { get; } = (Color)ColorConverter.ConvertFromString("#3DFFFFFF")!;
        }

        /// <summary>
        /// All values are opaque. The raw icon is black on a light #D9D9D9 background, the reverse
        /// of the light-on-dark text brushes beside it.
        /// </summary>
        public static class ExifInfoPanel
        {
            public static Brush PanelBackground { get; } = ColorsConverter.FromHex("#383838");
            public static Brush PanelBorder { get; } = ColorsConverter.FromHex("#4C4C4C");
            public static Brush Icon { get; } = ColorsConverter.FromHex("#A5A5A5");
            public static Brush NoImageFill { get; } = ColorsConverter.FromHex("#4F4F4F");
            public static Brush SeparatorBackground { get; } = ColorsConverter.FromHex("#444444");
            public static Brush TextBlockForeground { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush TextBlockLightForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush RawIconBackground { get; } = ColorsConverter.FromHex("#D9D9D9");
            public static Brush RawIconFill { get; } = ColorsConverter.FromHex("#000000");
        }

        /// <summary>
        /// DragOverFiguresBrush is the accent #FFA800. Placeholder and info text share #C4C4C4, and
        /// disabled text is #555757.
        /// </summary>
        public static class HdrMergePanel
        {
            public static Brush TextBlockForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundDisabled { get; } = ColorsConverter.FromHex("#555757");
            public static Brush DragOverFiguresBrush { get; } = ColorsConverter.FromHex("#FFA800");
            public static Brush PlaceholderBrush { get; } = ColorsConverter.FromHex("#C4C4C4");
            public static Brush InfoForeground { get; } = ColorsConverter.FromHex("#C4C4C4");
        }

        /// <summary>
        /// The multiselect border is white at 0x80, about 50%, while the super-select border is the
        /// opaque accent, so the two states differ in both hue and opacity.
        /// </summary>
        public static class Gallery
        {
            public static Brush MultiselectBorderBrush { get; } = ColorsConverter.FromHex("#80FFFFFF");
            public static Brush SuperSelectBorderBrush { get; } = ColorsConverter.FromHex("#FFA800");
            public static Brush EmptyRectBrush { get; } = ColorsConverter.FromHex("#C4C4C4");
        }

        /// <summary>
        /// All five are Brush values despite the Color suffix in their names.
        /// InputGestureForegroundColor is white at 0x3D, about 24%, far fainter than the #979797
        /// used for disabled text.
        /// </summary>
        public static class MainMenu
        {
            public static Brush BackgroundColor { get; } = ColorsConverter.FromHex("#191919");
            public static Brush ForegroundColor { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ForegroundDisableColor { get; } = ColorsConverter.FromHex("#979797");
            public static Brush SeparatorColor { get; } = ColorsConverter.FromHex("#303030");
            public static Brush InputGestureForegroundColor { get; } = ColorsConverter.FromHex("#3DFFFFFF");
        }

        public static class LoginView
        {
            /// <summary>
            /// Written as a four-digit literal, the only short form in this file, unlike the six-
            /// and eight-digit literals everywhere else.
            /// </summary>
            public static Brush Background { get; } = ColorsConverter.FromHex("#0000");
            public static Brush ToolbarBackground { get; } = ColorsConverter.FromHex("#1E1E1E");
            /// <summary>
            /// White at 0x08, 8 of 255, about 3%.
            /// </summary>
            public static Brush ToolbarBackgroundBorder { get; } = ColorsConverter.FromHex("#08FFFFFF");
            public static Brush ToolbarButtonPressedBackground { get; } = ColorsConverter.FromHex("#101010");
        }

        /// <summary>
        /// The checked and hover toggle backgrounds, white at 0x1F and 0x14, exist both as brushes
        /// and as the Color twins ToggleButtonCheckedColor and ToggleButtonHoverColor, with
        /// identical literals.
        /// </summary>
        public static class ImageAttributesPanel
        {
            public static Brush TextBlockForeground { get; } = ColorsConverter.FromHex("#CCFFFFFF");
            public static Brush SeparatorFill { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush LabelBorderBackground { get; } = ColorsConverter.FromHex("#33FFFFFF");
            public static Brush LabelTextBlockForeground { get; } = ColorsConverter.FromHex("#B3FFFFFF");
            public static Brush ToggleButtonIconFill { get; } = ColorsConverter.FromHex("#B3FFFFFF");
            public static Brush ToggleButtonIconFillDisabled { get; } = ColorsConverter.FromHex("#6E6F6F");
            public static Brush ToggleButtonIconFillChecked { get; } = ColorsConverter.FromHex("#FFFFFF");
            public static Brush ToggleButtonBackgroundHover { get; } = ColorsConverter.FromHex("#14FFFFFF");
            public static Brush ToggleButtonBackgroundChecked { get; } = ColorsConverter.FromHex("#1FFFFFFF");
            public static Color ToggleButtonCheckedColor { get; } = (Color)ColorConverter.ConvertFromString("#1FFFFFFF")!;
            public static Color ToggleButtonHoverColor { get; } = (Color)ColorConverter.ConvertFromString("#14FFFFFF")!;
        }

        /// <summary>
        /// BorderBackground is black at 0xAD, 173 of 255 or about 68%. SliderBackground is #A7A7A7
        /// at 0x80, about 50%. SliderGradientStopColor is typed Brush, not Color, despite its name.
        /// </summary>
        public static class VideoView
        {
            public static Brush BorderBackground { get; } = ColorsConverter.FromHex("#AD000000");
            public static Brush TextForeground { get; } = ColorsConverter.FromHex("#F8F8F8");
            public static Brush SliderBackground { get; } = ColorsConverter.FromHex("#80A7A7A7");
            public static Brush SliderGradientStopColor { get; } = ColorsConverter.FromHex("#768FED");
            public static Brush ButtonIconFill { get; } = ColorsConverter.FromHex("#C4C4C4");
        }

        /// <summary>
        /// All four literals spell out an alpha byte, but only HeaderForeground is translucent:
        /// white at 0x60, about 38%.
        /// </summary>
        public static class TipsView
        {
            public static Brush BorderBackground { get; } = ColorsConverter.FromHex("#FF212121");
            public static Brush BorderBrush { get; } = ColorsConverter.FromHex("#FF5D5D5D");
            public static Brush HeaderForeground { get; } = ColorsConverter.FromHex("#60FFFFFF");
            public static Brush TextForeground { get; } = ColorsConverter.FromHex("#FFFFFFFF");
        }

        /// <summary>
        /// Uses the same four literals as DublicateAlertDialog below, but in separate properties,
        /// so the two dialogs change only when each class is edited.
        /// </summary>
        public static class StopCloudImportDialog
        {
            public static Brush WindowBorderBrush { get; } = ColorsConverter.FromHex("#3A3A3A");
            public static Brush TextForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            
            public static Brush InformationBackground { get; } = ColorsConverter.FromHex("#2C2C2C");
            public static Brush ActionsBackground { get; } = ColorsConverter.FromHex("#202020");
        }
        
        public static class DublicateAlertDialog
        {
            public static Brush WindowBorderBrush { get; } = ColorsConverter.FromHex("#3A3A3A");
            
            public static Brush InformationBackground { get; } = ColorsConverter.FromHex("#2C2C2C");
            public static Brush TextForeground { get; } = ColorsConverter.FromHex("#FFFFFF");
            
            public static Brush ActionsBackground { get; } = ColorsConverter.FromHex("#202020");
        }
    }
}
