/*
 * Attached properties that let XAML turn on a translucent DWM backdrop for a Window, Popup or
 * ToolTip and tune its accent color, fallback color and theme. Setting UseAcrylicBackground hooks
 * the element's lifecycle events, and each handler reads the current property values and hands
 * them to AcrylicHelper. Windows get the effect once their source is initialized and switch to a
 * plain gradient when they close, while popups and tooltips get it each time they open. Changing
 * the accent, fallback or theme on a Window, or a change of the system resize border thickness,
 * replays the enable path so the window is redrawn with the new values.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Common.UI.AcrylicEffect
{
    public static class AcrylicEffectService
    {
        /// <summary>
        /// Default false; the change callback does all the event wiring, so the effect exists only
        /// while this is true.
        /// </summary>
        public static readonly DependencyProperty UseAcrylicBackgroundProperty =
            DependencyProperty.RegisterAttached("UseAcrylicBackground", typeof(bool),
                typeof(AcrylicEffectService), new PropertyMetadata(false, UseAcrylicBackgroundChanged));

        /// <summary>
        /// Coercion puts this in place of a Transparent accent on anything that is not a Popup,
        /// tooltips included.
        /// </summary>
        private static readonly Color DefaultWindowAccentColor =
            (Color)ColorConverter.ConvertFromString("#253A3A3B");

        /// <summary>
        /// Coercion puts this in place of a Transparent accent on a Popup.
        /// </summary>
        private static readonly Color DefaultPopupAccentColor =
            (Color)ColorConverter.ConvertFromString("#4F1A1A1B");

        /// <summary>
        /// Default for FallbackColor, which the helper draws instead of the accent whenever the
        /// gradient accent state is chosen or transparency is turned off.
        /// </summary>
        private static readonly Color DefaultFallbackColor =
            (Color)ColorConverter.ConvertFromString("#FF303030");

        /// <summary>
        /// Transparent as default means "not set": CoerceAcrylicAccent swaps it for a default
        /// accent, and an explicitly set Transparent is replaced the same way.
        /// </summary>
        public static readonly DependencyProperty AcrylicAccentProperty =
            DependencyProperty.RegisterAttached("AcrylicAccent", typeof(Color),
                typeof(Color), new PropertyMetadata(System.Windows.Media.Colors.Transparent, AcrylicAccentChanged, CoerceAcrylicAccent));

        public static readonly DependencyProperty FallbackColorProperty =
            DependencyProperty.RegisterAttached("FallbackColor", typeof(Color),
                typeof(AcrylicEffectService), new PropertyMetadata(DefaultFallbackColor, FallbackColorChanged));

        /// <summary>
        /// Themes.Auto is accepted here, but the helper logs an error and treats it as Dark.
        /// </summary>
        public static readonly DependencyProperty AcrylicThemeProperty =
            DependencyProperty.RegisterAttached("AcrylicTheme", typeof(Themes),
                typeof(AcrylicEffectService), new PropertyMetadata(Themes.Dark, AcrylicThemeChanged));

        /// <summary>
        /// Runs once, on first use of the class, so one static subscription covers every window
        /// instead of one per window.
        /// </summary>
        static AcrylicEffectService()
        {
            SystemParameters.StaticPropertyChanged += OnSystemParametersPropertyChanged;
        }

        public static bool GetUseAcrylicBackground(DependencyObject obj) => (bool)obj.GetValue(UseAcrylicBackgroundProperty);

        public static void SetUseAcrylicBackground(DependencyObject obj, bool value) => obj.SetValue(UseAcrylicBackgroundProperty, value);

        /// <summary>
        /// Each branch first removes its handlers, so setting true repeatedly, or replaying the
        /// change as the other callbacks do, never stacks duplicate subscriptions; setting false
        /// leaves them removed. Elements of any other type are ignored.
        /// </summary>
        private static void UseAcrylicBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window)
            {
                window.SourceInitialized -= OnWindowSourceInitialized;
                window.Closing -= OnWindowClosing;

                if (e.NewValue is true)
                {
                    window.Closing += OnWindowClosing;
                    // An initialized window is handled at once; the helper calls EnsureHandle, so
                    // a native handle exists in either case.
                    if (window.IsInitialized)
                    {
                        OnWindowSourceInitialized(window, EventArgs.Empty);
                    }
                    else
                    {
                        window.SourceInitialized += OnWindowSourceInitialized;
                    }
                }
            }
            else if (d is Popup popup)
            {
                popup.Opened -= OnPopupOpened;

                if (e.NewValue is true)
                {
                    popup.Opened += OnPopupOpened;
                }
            }
            else if (d is ToolTip tooltip)
            {
                tooltip.Opened -= OnTooltipOpened;

                if (e.NewValue is true)
                {
                    tooltip.Opened += OnTooltipOpened;
                }
            }
        }

        /// <summary>
        /// Removes itself so the effect is applied once per enable; coercion runs before the read
        /// so a Transparent accent yields the default accent.
        /// </summary>
        private static void OnWindowSourceInitialized(object? sender, EventArgs e)
        {
            if (sender is Window window)
            {
                window.SourceInitialized -= OnWindowSourceInitialized;
                window.CoerceValue(AcrylicAccentProperty);
                AcrylicHelper.ApplyAcrylicEffect(window, GetAcrylicAccent(window), GetAcrylicTheme(window), GetFallbackColor(window));
            }
        }

        /// <summary>
        /// Cancelled closes are skipped, so a window that stays open keeps its acrylic; otherwise
        /// the handler removes itself and switches the window to a gradient of its fallback color.
        /// </summary>
        private static void OnWindowClosing(object? sender, CancelEventArgs e)
        {
            if (sender is Window window && !e.Cancel)
            {
                window.Closing -= OnWindowClosing;
                if (GetUseAcrylicBackground(window))
                {
                    AcrylicHelper.ApplyGradientEffect(window, GetFallbackColor(window), GetAcrylicTheme(window));
                }
            }
        }

        /// <summary>
        /// Runs on every Opened and rereads the values each time, so property changes on a popup
        /// take effect on its next open.
        /// </summary>
        private static void OnPopupOpened(object? sender, EventArgs e)
        {
            if (sender is Popup popup)
            {
                popup.CoerceValue(AcrylicAccentProperty);
                AcrylicHelper.ApplyAcrylicEffect(popup, GetAcrylicAccent(popup), GetAcrylicTheme(popup), GetFallbackColor(popup));
            }
        }

        private static void OnTooltipOpened(object? sender, EventArgs e)
        {
            if (sender is ToolTip tooltip)
            {
                tooltip.CoerceValue(AcrylicAccentProperty);
                AcrylicHelper.ApplyAcrylicEffect(tooltip, GetAcrylicAccent(tooltip), GetAcrylicTheme(tooltip), GetFallbackColor(tooltip));
            }
        }

        /// <summary>
        /// Only windows are reapplied at once; popups and tooltips pick up the new value the next
        /// time they open. The synthetic false-to-true args replay the enable path, which unhooks
        /// and rehooks the handlers and reapplies if the window is already initialized.
        /// </summary>
        private static void AcrylicAccentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window && GetUseAcrylicBackground(d))
            {
                UseAcrylicBackgroundChanged(d, new DependencyPropertyChangedEventArgs(UseAcrylicBackgroundProperty, false, true));
            }
        }

        /// <summary>
        /// Example: a Popup whose accent is Transparent coerces to DefaultPopupAccentColor, a
        /// Window or ToolTip to DefaultWindowAccentColor; any other color passes through unchanged,
        /// alpha included.
        /// </summary>
        private static object? CoerceAcrylicAccent(DependencyObject d, object? baseValue)
        {
            if ((Color)baseValue! == System.Windows.Media.Colors.Transparent)
            {
                return d is Popup ? DefaultPopupAccentColor : DefaultWindowAccentColor;
            }
            return baseValue;
        }

        public static Color GetAcrylicAccent(DependencyObject obj) => (Color)obj.GetValue(AcrylicAccentProperty);
        public static void SetAcrylicAccent(DependencyObject obj, Color value) => obj.SetValue(AcrylicAccentProperty, value);
        public static Color GetFallbackColor(DependencyObject obj) => (Color)obj.GetValue(FallbackColorProperty);
        public static void SetFallbackColor(DependencyObject obj, Color value) => obj.SetValue(FallbackColorProperty, value);

        /// <summary>
        /// Same replay as AcrylicAccentChanged, for the color used in gradient mode and on closing.
        /// </summary>
        private static void FallbackColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window && GetUseAcrylicBackground(d))
            {
                UseAcrylicBackgroundChanged(d, new DependencyPropertyChangedEventArgs(UseAcrylicBackgroundProperty, false, true));
            }
        }

        public static Themes GetAcrylicTheme(DependencyObject obj) => (Themes)obj.GetValue(AcrylicThemeProperty);

        public static void SetAcrylicTheme(DependencyObject obj, Themes value) => obj.SetValue(AcrylicThemeProperty, value);

        /// <summary>
        /// Same replay, so the dark-mode attribute is sent to the window again.
        /// </summary>
        private static void AcrylicThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window && GetUseAcrylicBackground(d))
            {
                UseAcrylicBackgroundChanged(d, new DependencyPropertyChangedEventArgs(UseAcrylicBackgroundProperty, false, true));
            }
        }

        /// <summary>
        /// Only a change of WindowResizeBorderThickness triggers a refresh; other system parameter
        /// changes are ignored.
        /// </summary>
        private static void OnSystemParametersPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SystemParameters.WindowResizeBorderThickness))
            {
                // The event can arrive off the UI thread, so the handler re-enters itself
                // synchronously on the dispatcher, where Application.Windows and window properties
                // can be read.
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(() => { OnSystemParametersPropertyChanged(sender, e); });
                    return;
                }

                // Each open window with the flag set is reapplied through the same replay used for
                // property changes.
                foreach (Window window in Application.Current.Windows)
                {
                    if (GetUseAcrylicBackground(window))
                    {
                        UseAcrylicBackgroundChanged(window, new DependencyPropertyChangedEventArgs(UseAcrylicBackgroundProperty, false, true));
                    }
                }
            }
        }
    }
}
