/*
 * Shows its content in an adorner layer so that it draws above neighbouring elements. The Child
 * setter wraps the content in an AdornerContainer tied to this element. Loaded adds that container
 * to the layer above AdorderLayerOwner, and Unloaded or a new Child takes it out again.
 */
using Microsoft.Xaml.Behaviors.Layout;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Common.UI.Controls;
/// <summary>
/// Контрол, который позволяет вывести элемент в стиле <see cref="AdornerDecorator"/> для определенного <see cref="AdorderLayerOwner"/>
/// </summary>
public class AdornerElement: Decorator
{

    public static readonly DependencyProperty AdorderLayerOwnerProperty = DependencyProperty.Register(nameof(AdorderLayerOwner), typeof(UIElement), typeof(AdornerElement));

    private AdornerContainer _adornerContainer;
    private AdornerLayer _adorderLayer;

    public AdornerElement()
    {
        Loaded += OnLoaded;
        Unloaded += (_, _) => RemoveAdorner();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        RemoveAdorner();
        // Falls back to this element when no owner is set. The layer lookup returns null when
        // there is no adorner layer above the element, and then nothing is added.
        _adorderLayer = AdornerLayer.GetAdornerLayer(AdorderLayerOwner ?? this);
        if (_adornerContainer != null && _adorderLayer != null)
        {
            _adorderLayer.Add(_adornerContainer);
        }
    }
    public override UIElement Child
    {
        get => _adornerContainer?.Child;
        set
        {
            RemoveAdorner();
            // The content is never handed to the base Decorator, so the element itself has no
            // visual child. IsClipEnabled set to false lets the content extend past this element's
            // bounds.
            _adornerContainer = new AdornerContainer(this) { Child = value, IsClipEnabled = false };
        }
    }

    public UIElement AdorderLayerOwner
    {
        get => (UIElement)GetValue(AdorderLayerOwnerProperty);
        set => SetValue(AdorderLayerOwnerProperty, value);
    }

    private void RemoveAdorner()
    {
        if (_adornerContainer != null)
        {
            _adorderLayer?.Remove(_adornerContainer);
        }
    }
}
