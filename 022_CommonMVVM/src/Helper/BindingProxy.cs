using System;
using System.Windows;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Carries a value of type T into places of the XAML tree that do not inherit the data context.
    /// </summary>
    public class BindingProxy<T> : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(Data), typeof(T), typeof(BindingProxy<T>), new UIPropertyMetadata(null));

        public T Data
        {
            get => (T)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
