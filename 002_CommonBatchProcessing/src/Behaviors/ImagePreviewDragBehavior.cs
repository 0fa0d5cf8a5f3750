/*
 * Lets items of an image list be dragged. Setting AllowDrag to true on an element gives it its own
 * ImagePreviewDragBehavior instance, held in a second attached property, and hooks its MouseMove.
 * While the left button is down, InitDrag records the press point once and Drag waits for the
 * system drag threshold. Drag then finds the item container bound to an HDRPreviewViewModel and
 * the ItemsPresenter bound to a LoadImagesViewModel, shows a DragAdorner over the list and runs a
 * move operation carrying the item's view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.BatchProcessing.ViewModels;
using Common.UserControls.Controls;
using Common.UI.Controls;

namespace Common.BatchProcessing.Behaviors
{
    public partial class ImagePreviewDragBehavior : DependencyObject
    {
        /// <summary>
        /// Data format name for the dragged view model; a drop target must ask the DataObject for
        /// this same name to read it back.
        /// </summary>
        private readonly string FormatSpecifier = typeof(HDRPreviewViewModel).FullName;
        private const double ScrollingTolerancePixels = 60d;
        private const double ScrollingOffsetPixels = 20d;

        public static readonly DependencyProperty ImageDragBehaviorProperty = DependencyProperty.RegisterAttached(
            "ImagePreviewDragBehavior",
            typeof(ImagePreviewDragBehavior),
            typeof(ImagePreviewDragBehavior),
            new PropertyMetadata(null));

        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached(
            "AllowDrag",
            typeof(bool),
            typeof(ImagePreviewDragBehavior),
            new PropertyMetadata(false, AllowDragPropertyChanged));

        public static ImagePreviewDragBehavior GetImagePreviewDragBehavior(DependencyObject obj)
        {
            return (ImagePreviewDragBehavior)obj.GetValue(ImageDragBehaviorProperty);
        }

        public static void SetImagePreviewDragBehavior(DependencyObject obj, ImagePreviewDragBehavior value)
        {
            obj.SetValue(ImageDragBehaviorProperty, value);
        }

        public static bool GetAllowDrag(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDragProperty);
        }

        public static void SetAllowDrag(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDragProperty, value);
        }

        private Point _dragStartPoint;
        private bool _isDragging;

        private DragAdorner _dragAdorner;

        private static void AllowDragPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true wires the element up.
            if (!(bool)e.NewValue)
            {
                return;
            }

            var element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // A separate instance per element keeps the press point, drag flag and adorner apart,
            // since the MouseMove handler is static.
            var dragBehavior = new ImagePreviewDragBehavior();
            SetImagePreviewDragBehavior(element, dragBehavior);

            element.MouseMove += MouseMove;
        }

        private static void MouseMove(object sender, MouseEventArgs e)
        {
            // A move with the button up ends a pending drag, so the next press records a new
            // point.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                if (sender is UIElement releasedElement && GetImagePreviewDragBehavior(releasedElement) is ImagePreviewDragBehavior releasedBehavior)
                {
                    releasedBehavior._isDragging = false;
                }

                return;
            }

            if (!(sender is UIElement targetElement))
            {
                return;
            }

            var dragBehavior = GetImagePreviewDragBehavior(targetElement);
            if (dragBehavior == null)
            {
                return;
            }

            dragBehavior.InitDrag(sender, e);
            dragBehavior.Drag(targetElement, e);
        }

        private void InitDrag(object sender, MouseEventArgs e)
        {
            // _isDragging is reset once the button is released or the drop ends, so each drag records its own start point.
            if (_isDragging)
            {
                return;
            }

            // The start point is taken relative to the element, and Drag compares it with a position
            // relative to the same element.
            _dragStartPoint = e.GetPosition(sender as UIElement);
            _isDragging = true;
        }

        private void Drag(object sender, MouseEventArgs e)
        {
            var currentPosition = e.GetPosition(sender as IInputElement);
            var diff = _dragStartPoint - currentPosition;
        // Dragging begins once the pointer passes the system minimum on either axis. For example,
        // if both minimums were 4 pixels, moving 3 across and 2 down returns here, while 3 across
        // and 5 down goes on.
        if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var originalElement = e.OriginalSource as FrameworkElement;

            // The climb starts at the element under the pointer, so a press anywhere inside an
            // item template reaches its container; presses outside any item end here.
            var itemContainer = FindParent<ContentControl, HDRPreviewViewModel>(originalElement);
            if (itemContainer == null)
            {
                return;
            }

            var list = FindParent<ItemsPresenter, LoadImagesViewModel>(itemContainer);
            if (list == null)
            {
                return;
            }

            _dragAdorner = DragAdorner.CreateAdorner(list, itemContainer);

            var dataObj = new DataObject(FormatSpecifier, itemContainer.DataContext);
            // DoDragDrop blocks until the drop completes or is cancelled, so the cleanup below
            // runs only after the operation ends.
            DragDrop.DoDragDrop(
                     itemContainer,
                     dataObj,
                     DragDropEffects.Move);

            _dragAdorner.RemoveSelf();
            _isDragging = false;
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            if (!(sender is FrameworkElement dragOverListElement))
            {
                return;
            }

            var currentPosition = args.GetPosition(dragOverListElement);

            var verticalDelta = currentPosition.Y;

            var delta = 0d;

            if (_dragAdorner != null)
            {
                // Each offset is the pointer position over the list minus the press point; for
                // example, press (10, 20) and pointer (150, 300) give OffsetLeft 140 and OffsetTop
                // 280.
                _dragAdorner.OffsetTop = verticalDelta - _dragStartPoint.Y + delta;
                _dragAdorner.OffsetLeft = currentPosition.X - _dragStartPoint.X;
            }
        }

        /// <summary>
        /// Returns the nearest element, starting with current itself, that is a TParent with a
        /// TDataContext DataContext, or null. Each step takes the visual parent, else the logical
        /// one. The climb stops at the first ancestor that is not a FrameworkElement, and a start
        /// that is not a FrameworkElement gives null.
        /// </summary>
        public static TParent FindParent<TParent, TDataContext>(DependencyObject current) where TParent : FrameworkElement
        {
             do
            {
                var frameworkElement = current as FrameworkElement;
                if (frameworkElement is TParent)
                {
                    if (frameworkElement?.DataContext is TDataContext)
                    {
                        return (TParent)current;
                    }
                }

                current = GetParentObject(frameworkElement) as FrameworkElement;
            }
            while (current != null);

            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            return VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
