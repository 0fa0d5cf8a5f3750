using System.Windows;
using System.Windows.Media;

namespace Common.MVVM.AttachedProperties
{
    /// <summary>
    /// Provides set of properties for configuring color and name in an object.
    /// </summary>
    public static class UiConfigurator
    {
        #region BackgroundOnMouseOverProperty

        /// <summary>
        /// Represents brush for background of element when a mouse is hovering over an element.
        /// </summary>
        public static readonly DependencyProperty BackgroundOnMouseOverProperty = DependencyProperty.RegisterAttached(
            "BackgroundOnMouseOver",
            typeof(Brush),
            typeof(UiConfigurator),
            new PropertyMetadata(null));

        /// <summary>
        /// Provides a secure method for setting the BackgroundOnMouseOverProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetBackgroundOnMouseOver(DependencyObject element, Brush value)
        {
            // Null, the default, means no hover background is set; the templates that read this
            // property decide the fallback.
            element.SetValue(BackgroundOnMouseOverProperty, value);
        }

        /// <summary>
        /// Provides a secure method for getting the BackgroundOnMouseOverProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetBackgroundOnMouseOver(DependencyObject element)
        {
            // The cast holds because the property is registered with type Brush, so the stored
            // value is always a Brush or null.
            return (Brush)element.GetValue(BackgroundOnMouseOverProperty);
        }

        #endregion

        #region BackgroundOnPressedProperty

        /// <summary>
        /// Provides dependency property for setting a background while pressing on an element.
        /// </summary>
        public static readonly DependencyProperty BackgroundOnPressedProperty = DependencyProperty.RegisterAttached(
            "BackgroundOnPressed",
            typeof(Brush),
            typeof(UiConfigurator),
            new PropertyMetadata(null));

        /// <summary>
        /// Provides a secure method for setting the BackgroundOnPressedProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetBackgroundOnPressed(DependencyObject element, Brush value)
        {
            // Like the hover brush, this is only stored here; it has an effect only where a style
            // or template binds to it.
            element.SetValue(BackgroundOnPressedProperty, value);
        }

        /// <summary>
        /// Provides a secure method for getting the BackgroundOnPressedProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetBackgroundOnPressed(DependencyObject element)
        {
            // Returns null when nothing was set, since the default value is null.
            return (Brush)element.GetValue(BackgroundOnPressedProperty);
        }

        #endregion

        #region ForegroundOnPressedProperty

        /// <summary>
        /// Gets property for foreground color of element when button is pressed.
        /// </summary>
        public static readonly DependencyProperty ForegroundOnPressedProperty = DependencyProperty.RegisterAttached(
            "ForegroundOnPressed",
            typeof(Brush),
            typeof(UiConfigurator),
            new PropertyMetadata(null));

        /// <summary>
        /// Provides a secure method for getting the ForegroundOnPressedProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetForegroundOnPressed(UIElement element)
        {
            // Unlike the background getters and setters, the foreground ones accept only
            // UIElement, so XAML can attach them to UI elements only.
            return (Brush)element.GetValue(ForegroundOnPressedProperty);
        }

        /// <summary>
        /// Provides a secure method for setting the ForegroundOnPressedProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetForegroundOnPressed(UIElement element, Brush value)
        {
            // Stores the brush; nothing in this class applies it to the element's Foreground.
            element.SetValue(ForegroundOnPressedProperty, value);
        }

        #endregion

        #region ForegroundOnMouseOverProperty

        /// <summary>
        /// Provides property dependency for setting a color while mouse over an element.
        /// </summary>
        public static readonly DependencyProperty ForegroundOnMouseOverProperty = DependencyProperty.RegisterAttached(
            "ForegroundOnMouseOver",
            typeof(Brush),
            typeof(UiConfigurator),
            new PropertyMetadata(null));

        /// <summary>
        /// Provides a secure method for setting the ForegroundOnMouseOverProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetForegroundOnMouseOver(UIElement element, Brush value)
        {
            // Accepts only UIElement, matching the other foreground accessors.
            element.SetValue(ForegroundOnMouseOverProperty, value);
        }

        /// <summary>
        /// Provides a secure method for getting the ForegroundOnMouseOverProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetForegroundOnMouseOver(UIElement element)
        {
            // Returns null when no hover foreground was set on the element.
            return (Brush)element.GetValue(ForegroundOnMouseOverProperty);
        }

        #endregion

        #region ExtendedNameProperty

        /// <summary>
        /// Provides extended property for getting a set extended name to an Element.
        /// </summary>
        public static readonly DependencyProperty ExtendedNameProperty = DependencyProperty.RegisterAttached("ExtendedName",
            typeof(string),
            typeof(UiConfigurator),
           new PropertyMetadata(null));

        /// <summary>
        /// Provides a secure method for setting the ExtendedNameProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetExtendedName(DependencyObject element, string value)
        {
            // Stores a free name string beside the element's own Name; values are not checked for
            // uniqueness or format.
            element.SetValue(ExtendedNameProperty, value);
        }

        /// <summary>
        /// Provides a secure method for getting the ExtendedNameProperty property.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetExtendedName(DependencyObject element)
        {
            // Returns null when no name was set, since the default value is null.
            return (string)element.GetValue(ExtendedNameProperty);
        }

        #endregion
    }
}
