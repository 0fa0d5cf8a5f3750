/*
 * Starts a drag-and-drop of the view model's images when the mouse moves with the left button held
 * over the attached element. The attach and detach overrides hook and unhook the move and release
 * handlers, and a flag shared by them lets each press start at most one drag.
 */
using Common.GLImageView.ViewModels;
using Common.UI.DragDrop;
using Sydalin.DAM.Core.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Common.GLImageView.Behaviors
{
	public class DragImagesFromPreviewBehavior : Behavior<FrameworkElement>
	{
		/// <summary>
		/// Set once a drag has begun, and cleared on button release or on any move without the left
		/// button held.
		/// </summary>
		private bool _dragArmed;

		protected override void OnAttached()
		{
			base.OnAttached();

			this.AssociatedObject.MouseMove += OnMouseMove;
			this.AssociatedObject.PreviewMouseUp += OnPreviewMouseUp;
		}

		protected override void OnDetaching()
		{
			this.AssociatedObject.MouseMove -= OnMouseMove;
			this.AssociatedObject.PreviewMouseUp -= OnPreviewMouseUp;

			base.OnDetaching();
		}

		private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e) => _dragArmed = false;

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				_dragArmed = false;
				return;
			}

			// Skips the move if this press already began a drag or a drag is already in progress.
			if (_dragArmed || DragDropHelper.IsDragging)
				return;

			if (this.AssociatedObject.DataContext is not GLImageViewModel glImageViewModel || !glImageViewModel.CanStartImagesDrag)
				return;

			var imagesToDrag = glImageViewModel.GetImagesToDrag();
			if (imagesToDrag is null || imagesToDrag.Count == 0)
				return;

			var dragHint = glImageViewModel.GetDragHint();
			if (dragHint is null)
				return;

			// The images are stored under the type key of IEnumerable of IDAMImageModel, so drop
			// targets must ask for that format.
			var dataObject = new DataObject(typeof(IEnumerable<IDAMImageModel>), imagesToDrag);
			_dragArmed = true;
			DragDropHelper.BeginDragDrop(this.AssociatedObject, dataObject, default, dragHint);
		}
	}
}
