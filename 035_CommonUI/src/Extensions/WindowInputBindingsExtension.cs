using System.Collections;
using System.Windows;
using System.Windows.Input;

namespace Common.UI.Extensions;

/// <summary>
/// Extension class for UI elements input bindings, allows binding and removing bindings
/// based on selected UI element state.
/// </summary>
public static class WindowInputBindingsExtension
{
	/// <summary>
	/// Enabled status checker of a given <see cref="UIElement"/>
	/// </summary>
	public static DependencyProperty IsInputBindingsEnabledProperty = DependencyProperty.RegisterAttached(
		"IsInputBindingsEnabled",
		typeof(bool),
		typeof(WindowInputBindingsExtension),
		new PropertyMetadata(false, OnIsInputBindingsEnabledChanged)
		);

	/// <summary>
	/// Committed <see cref="InputBinding"/> collection with key and command context
	/// </summary>
	public static DependencyProperty RegisteredInputBindingsProperty = DependencyProperty.RegisterAttached(
		"RegisteredInputBindings",
		typeof(InputBindingCollection),
		typeof(WindowInputBindingsExtension),
		new PropertyMetadata(null, OnRegisteredInputBindingChanged)
		);

	/// <summary>
	/// <see cref="InputBinding"/> collection setter for selected <see cref="UIElement"/>
	/// </summary>
	private static InputBindingCollection _inputBindingCollection;

	/// <summary>
	/// Enables or disables commit <see cref="InputBinding"/> to window, without having to remove actual data
	/// </summary>
	/// <param name="element"><see cref="UIElement"/> context</param>
	/// <param name="value">Value that sets if window has bindings</param>
	public static void SetIsInputBindingsEnabled(UIElement element, bool value)
	{
		// A null element is ignored.
		element?.SetValue(IsInputBindingsEnabledProperty, value);
	}

	/// <summary>
	/// gets <see cref="InputBinding"/> enabled status of selected <see cref="UIElement"/>
	/// </summary>
	/// <param name="element"><see cref="UIElement"/> context</param>
	/// <returns>Status value that defines if <see cref="UIElement"/> has applied bindings</returns>
	public static bool GetIsInputBindingsEnabled(UIElement element)
	{
		// With no element this reports enabled, although the attached property defaults to false.
		var result = true;

		if (element is not null)
			result = (bool)element.GetValue(IsInputBindingsEnabledProperty);

		return result;
	}

	/// <summary>
	/// Sets <see cref="InputBinding"/> collection to selected <see cref="UIElement"/>
	/// </summary>
	/// <param name="element"><see cref="UIElement"/> that will receive <see cref="InputBinding"/> data</param>
	/// <param name="value"><see cref="InputBinding"/> collection context</param>
	public static void SetRegisteredInputBindings(UIElement element, InputBindingCollection value)
	{
		element?.SetValue(RegisteredInputBindingsProperty, value);
	}

	/// <summary>
	/// gets <see cref="InputBinding"/> collection of selected <see cref="UIElement"/>
	/// </summary>
	/// <param name="element">Selected <see cref="UIElement"/></param>
	/// <returns><see cref="InputBindingCollection"/> of selected <see cref="UIElement"/></returns>
	public static InputBindingCollection GetRegisterInputBindings(UIElement element)
	{
		// A null element yields null.
		InputBindingCollection result = null;

		if (element is not null)
			result = (InputBindingCollection)element.GetValue(RegisteredInputBindingsProperty);

		return result;
	}

	/// <summary>
	/// Triggers when <see cref="InputBinding"/> collection is changed
	/// </summary>
	/// <param name="sender"><see cref="UIElement"/> that holds collection</param>
	/// <param name="e">Event overloads</param>
	private static void OnRegisteredInputBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
	{
		if (sender is UIElement element)
		{
			// A null new value leaves the element's bindings and the stored collection as they
			// were.
			if (e.NewValue is InputBindingCollection collection)
			{
				// A single static field holds the latest collection set on any element; enabling
				// reapplies the element's own collection.
				_inputBindingCollection = collection;

				// While disabled the collection is only stored; it is applied when enabling.
				if (GetIsInputBindingsEnabled(element))
					SetInputBindings(element, collection);
			}
		}
	}

	/// <summary>
	/// Triggers when <see cref="InputBinding"/> collection enabled status is changed
	/// </summary>
	/// <param name="sender"><see cref="UIElement"/> that holds collection</param>
	/// <param name="e">Event overloads</param>
	private static void OnIsInputBindingsEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
	{
		if (sender is UIElement element && e.NewValue != e.OldValue)
		{
			// True reapplies the stored collection; false clears every input binding on the
			// element, including ones not added here.
			if ((bool)e.NewValue)
				SetInputBindings(element, GetRegisterInputBindings(element));
			else
				ClearInputBindings(element);
		}
	}

	/// <summary>
	/// Attach <see cref="InputBinding"/> to <see cref="UIElement"/>
	/// </summary>
	/// <param name="element">Given <see cref="UIElement"/></param>
	/// <param name="bindings"><see cref="InputBinding"/> context</param>
	private static void SetInputBindings(UIElement element, InputBindingCollection bindings)
	{
		// Clear first so that reapplying the same collection does not add duplicate bindings.
		ClearInputBindings(element);

		// A null collection leaves the element with no bindings.
		if (bindings is not null)
			element.InputBindings.AddRange((ICollection)bindings);
	}

	/// <summary>
	/// Removes existing <see cref="UIElement"/> <see cref="InputBinding"/>
	/// </summary>
	/// <param name="element">Given <see cref="UIElement"/></param>
	private static void ClearInputBindings(UIElement element)
	{
		element.InputBindings.Clear();
	}
}
