/*
 * Provides brushes that follow the Windows accent palette. A static constructor reads seven shades
 * from the current user's registry into a shared dictionary, or uses fixed colours if the read
 * fails, and static Color properties expose each shade. As a markup extension, each use yields a
 * new SolidColorBrush whose Color is bound one-way to the static property named by Lightness.
 * OnSystemAccentColorChanged reloads the dictionary and raises StaticPropertyChanged so those
 * bindings refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Win32;
using Common.Infrastructure.Logics.Loggers;

namespace Common.UI.Colors
{
    public class SystemAccentColorBrush : MarkupExtension
    {
        /// <summary>
        /// WPF static-property bindings listen for an event with exactly this name and signature;
        /// an empty property name tells them every static property changed.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs>? StaticPropertyChanged;
        /// <summary>
        /// The static properties index this dictionary directly, so each load must leave all seven
        /// shades present.
        /// </summary>
        private static readonly Dictionary<AccentColorLightness, System.Windows.Media.Color> _colors;

        public AccentColorLightness Lightness { get; set; }
        public double Opacity { get; set; } = 1;

        public SystemAccentColorBrush()
        {
            Lightness = AccentColorLightness.Normal;
        }

        public SystemAccentColorBrush(AccentColorLightness brightness)
        {
            Lightness = brightness;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            SolidColorBrush brush = new SolidColorBrush();
            brush.Opacity = Opacity;

            // Relies on each AccentColorLightness name matching one static Color property below
            // exactly.
            var propInfo = typeof(SystemAccentColorBrush).GetProperty(Lightness.ToString());
            // A "(0)" path with a PropertyInfo binds to the static property without a Source; the
            // brush stays unfrozen so its Color can keep following the binding.
            var binding = new Binding
            {
                Mode = BindingMode.OneWay,
                Path = new PropertyPath($"(0)", propInfo)
            };
            BindingOperations.SetBinding(brush, SolidColorBrush.ColorProperty, binding);
            return brush;
        }

        public static System.Windows.Media.Color Lightest => _colors[AccentColorLightness.Lightest];
        public static System.Windows.Media.Color Light => _colors[AccentColorLightness.Light];
        public static System.Windows.Media.Color MediumLight => _colors[AccentColorLightness.MediumLight];
        public static System.Windows.Media.Color Normal => _colors[AccentColorLightness.Normal];
        public static System.Windows.Media.Color MediumDark => _colors[AccentColorLightness.MediumDark];
        public static System.Windows.Media.Color Dark => _colors[AccentColorLightness.Dark];
        public static System.Windows.Media.Color Darkest => _colors[AccentColorLightness.Darkest];

        static SystemAccentColorBrush()
        {
            _colors = new Dictionary<AccentColorLightness, System.Windows.Media.Color>();
            LoadPalette();
        }

        public static void OnSystemAccentColorChanged(System.Windows.Media.Color color)
        {
            // The incoming colour is only compared with Normal. The palette is re-read from the
            // registry, not built from it, and listeners are notified even if the values are
            // unchanged.
            if (Normal != color)
            {
                LoadPalette();
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(string.Empty));
            }
        }

        private static void LoadPalette()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Accent");
                // A missing key makes key null and throws here; that case, a missing value and a
                // short value all end in the catch.
                var binaryData = key.GetValue(@"AccentPalette") as byte[];
                if (binaryData != null && binaryData.Length >= 32)
                {
                    // Each shade takes the first three bytes, as R, G, B, of one 4-byte slot in
                    // slots 0 to 6; the fourth byte of each slot is not read.
                    _colors[AccentColorLightness.Lightest] = System.Windows.Media.Color.FromRgb(binaryData[0], binaryData[1], binaryData[2]);
                    _colors[AccentColorLightness.Light] = System.Windows.Media.Color.FromRgb(binaryData[4], binaryData[5], binaryData[6]);
                    _colors[AccentColorLightness.MediumLight] = System.Windows.Media.Color.FromRgb(binaryData[8], binaryData[9], binaryData[10]);
                    _colors[AccentColorLightness.Normal] = System.Windows.Media.Color.FromRgb(binaryData[12], binaryData[13], binaryData[14]);
                    _colors[AccentColorLightness.MediumDark] = System.Windows.Media.Color.FromRgb(binaryData[16], binaryData[17], binaryData[18]);
                    _colors[AccentColorLightness.Dark] = System.Windows.Media.Color.FromRgb(binaryData[20], binaryData[21], binaryData[22]);
                    _colors[AccentColorLightness.Darkest] = System.Windows.Media.Color.FromRgb(binaryData[24], binaryData[25], binaryData[26]);
                }
                else
                {
                    throw new Exception($"Cannot read the AccentPalette value!");
                }
            }
            catch (Exception ex)
            {
                // Fall back to default blue colors, if something goes wrong
                _colors[AccentColorLightness.Lightest] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF9CEBFF");
                _colors[AccentColorLightness.Light] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF40BDFF");
                _colors[AccentColorLightness.MediumLight] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF007FDC");
                _colors[AccentColorLightness.Normal] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0063B1");
                _colors[AccentColorLightness.MediumDark] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0055A1");
                _colors[AccentColorLightness.Dark] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF00337C");
                _colors[AccentColorLightness.Darkest] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF00145A");
                
                Log.Error(ex);
            }
        }
    }
}
