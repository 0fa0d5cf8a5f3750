/*
 * Masked text box that carries a WatermarkText dependency property. The parameterless constructor
 * sets it to an empty string and the other constructor sets it to the given text, each as a local
 * value.
 */
using System.Windows;

namespace Common.UI.Controls.Trial;

public class WatermarkedMaskedTextBox : MaskedTextBox
{
    public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(WatermarkedMaskedTextBox), new PropertyMetadata(null));
    private const string _defaultWatermark = "";

    public WatermarkedMaskedTextBox()
        : this(_defaultWatermark)
    {
    }

    public WatermarkedMaskedTextBox(string watermark)
    {
        WatermarkText = watermark;
    }

    public string WatermarkText
    {
        get => (string)GetValue(WatermarkTextProperty);
        set => SetValue(WatermarkTextProperty, value);
    }
}
