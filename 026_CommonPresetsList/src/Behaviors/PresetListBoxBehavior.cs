/*
 * Makes the attached ListBox scroll horizontally, both from the mouse wheel and when the selection
 * changes. Both handlers use the ListBox's inner ScrollViewer, which is found once and then
 * cached. A selection change scrolls the selected item and the item after it into view. Selecting
 * the last item scrolls straight to the right edge.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Common.MVVM.Helper;
using Interactivity = Microsoft.Xaml.Behaviors;

namespace Common.PresetsList.Behaviors
{
	/// <summary>
	/// Управляет поведением элементов <see cref="ListBox"/>.
	/// </summary>
	public class PresetListBoxBehavior : Interactivity.Behavior<ListBox>
	{
		#region Fields
		/// <summary>
		/// Found lazily on first use and kept for later calls, so both handlers use the same
		/// ScrollViewer.
		/// </summary>
		private ScrollViewer _associateScroll;
		#endregion

		#region Protected methods

		/// <inheritdoc />
		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.PreviewMouseWheel += PreviewOnMouseWheel;
			AssociatedObject.SelectionChanged += OnSelectionChanged;
		}

		/// <inheritdoc />
		protected override void OnDetaching()
		{
			// Both handlers are removed here, while AssociatedObject still refers to the list, so
			// the list stops calling into this behavior.
			AssociatedObject.PreviewMouseWheel -= PreviewOnMouseWheel;
			AssociatedObject.SelectionChanged -= OnSelectionChanged;

			base.OnDetaching();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Найти дочерний элемент, который управляет скроллом
		/// </summary>
		/// <param name="list">списк</param>
		/// <returns>скролл</returns>
		private ScrollViewer GetAssociateScroll(ListBox list)
		{
			// A null lookup result is not cached, so the search runs again on the next call.
			_associateScroll = _associateScroll ?? list.FindChild<ScrollViewer>();

			return _associateScroll;
		}

		/// <summary>
		/// Обработчик события выбора 
		/// </summary>
		/// <param name="sender">Исходный тригер</param>
		/// <param name="args">Аргументы события</param>
		private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			var list = sender as ListBox;

			// The work is queued on the UI dispatcher, so it runs after the current selection
			// handling returns.
			list.Dispatcher.BeginInvoke((Action)(() =>
			{
				// Refreshes item layout before reading the selection, so ScrollIntoView has
				// current container positions.
				list.UpdateLayout();
				var selectedItem = list.SelectedItem;

				if (selectedItem != null)
				{
					var associateScroll = GetAssociateScroll(list);

					var selectedIndex = list.SelectedIndex;
					// With 5 items, selecting index 2 scrolls item 2 and then item 3 into view, so
					// the next item is also visible. Index 4 is the last item and is handled below
					// instead.
					if (selectedIndex >= 0 && selectedIndex < list.Items.Count - 1)
					{
						list.UpdateLayout();
						list.ScrollIntoView(list.SelectedItem);
						list.UpdateLayout();
						list.ScrollIntoView(list.Items[selectedIndex + 1]);
					}

					if (selectedIndex == (list.Items.Count - 1))
						associateScroll?.ScrollToRightEnd();
				}
			}));
		}

		/// <summary>
		/// Обработчик события прокрутки колесика мыши
		/// </summary>
		/// <param name="sender">Исходный тригер</param>
		/// <param name="e">Аргументы события прокрутки</param>
		private void PreviewOnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var list = sender as ListBox;
			if (list == null)
				return;

			var associateScroll = GetAssociateScroll(list);
			// Delta is positive when the wheel turns forward, for example 120, which moves the
			// offset 120 units to the left. Turning it back moves the offset right.
			associateScroll?.ScrollToHorizontalOffset(_associateScroll.ContentHorizontalOffset - e.Delta);
		}

		#endregion
	}
}
