using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Common.Native.Helpers;
using Common.Native.Helpers.Types;
using Common.UI.Helpers;
using Common.UI.Interfaces;

namespace Common.UI.DragDrop;

/// <summary>
/// Helper that implement static methods for DragDrop
/// </summary>
public static class DragDropHelper
{
	/// <summary>
	/// Window that shows the drag hint
	/// </summary>
	private static DragHintWindow _dragHintWindow;

	/// <summary>
	/// Captured element to be dragged
	/// </summary>
	private static FrameworkElement _capturedElement;

	/// <summary>
	/// Capture data to be sent to the drop received safely
	/// </summary>
	private static object _capturedData;

	/// <summary>
	/// Screen position where mouse was pressed for the first time
	/// </summary>
	private static Point _capturePoint;

	/// <summary>
	/// Mouse position where drag has begun
	/// </summary>
	private static Point? _beginDragMousePosition;

	/// <summary>
	/// Mouse movement threshold before triggering drag
	/// </summary>
	private const int MoveThreshold = 3;

	/// <summary>
	/// Fires after drag has started
	/// </summary>
	public static event EventHandler DragStarted;

	/// <summary>
	/// Fires after <see cref="_capturedElement"/> has successfully finished with drag and drop and is completed.
	/// </summary>
	public static event EventHandler DragCompleted;

	/// <summary>
	/// Fires while drag is in progress from <see cref="_capturedElement"/>
	/// </summary>
	public static event EventHandler Drag;

	/// <summary>
	/// Marks that drag is being in process
	/// </summary>
	public static bool IsDragging
	{
		get;
		private set;
	}

	/// <summary>
	/// Begins drag drop process for captured element and sends provided data
	/// </summary>
	/// <param name="element">Element to be captured</param>
	/// <param name="data">Data to be sent to the destination</param>
	/// <param name="beginDragMousePosition">When specified, process will cancel if mouse is still in same position when user release left mouse button</param>
	public static void BeginDragDrop(this FrameworkElement element, object data, Point? beginDragMousePosition = null)
	{
		// Nothing happens unless the left button is down; calling again for the element already
		// captured is a no-op.
		if (Mouse.LeftButton is MouseButtonState.Pressed && _capturedElement != element)
		{
			// The previous element stops getting move and up handlers and releases capture before
			// it is replaced.
			if (_capturedElement is not null)
			{
				UnsubscribeCapturedElement();
				_capturedElement.ReleaseMouseCapture();
			}

			_capturedElement = element;
			_capturedData = data;
			_beginDragMousePosition = beginDragMousePosition;
			// Must follow the assignment above, because GetCapturePoint transforms through
			// _capturedElement.
			_capturePoint = GetCapturePoint(element);

			// No drag starts here; OnElementMouseMove starts it once the mouse passes
			// MoveThreshold.
			SubscribeCapturedElement();
		}
	}

	/// <summary>
	/// Checks if click is in same position as when left mouse button was pressed
	/// </summary>
	/// <param name="position">Mouse position when released</param>
	/// <returns>How click positions are handled</returns>
	private static bool IsClickInSamePosition(Point position)
	{
		// Without a begin position, a release never counts as a click.
		if (_beginDragMousePosition is null)
			return false;

		// Both axes must stay under the system drag distance, e.g. with 4 px a move of (3, 0)
		// still counts as the same spot.
		if (Math.Abs(position.X - _beginDragMousePosition.Value.X) < SystemParameters.MinimumHorizontalDragDistance
			&& Math.Abs(position.Y - _beginDragMousePosition.Value.Y) < SystemParameters.MinimumVerticalDragDistance)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Handles element mouse move action
	/// </summary>
	/// <param name="sender"><see cref="_capturedElement"/> context</param>
	/// <param name="e">Event overloads</param>
	/// <exception cref="Win32Exception">Permission denied or other unknown problems</exception>
	private static void OnElementMouseMove(object sender, MouseEventArgs e)
	{
		if (e.LeftButton is MouseButtonState.Pressed)
		{
			// Compared in MainWindow coordinates, so the begin position has to be given in the
			// same space.
			if (IsClickInSamePosition(e.GetPosition(Application.Current.MainWindow)))
				return;

			// The element was unloaded between press and move, so state is dropped and the null
			// checks below skip the drag.
			if (_capturedElement?.IsLoaded == false)
			{
				UnsubscribeCapturedElement();
				_dragHintWindow?.Hide();
				_capturedElement = null;
				_capturedData = null;
			}

			// Capture keeps move events coming when the cursor leaves the element.
			_capturedElement?.CaptureMouse();

			// if mouse has moved above set threshold allow drag
			if (_capturedElement is not null)
			{
				var clickPoint = e.GetPosition(_capturedElement);

				// 3 px on either axis starts the drag, e.g. captured at (10, 10) and now at (13,
				// 10).
				if (Math.Abs(_capturePoint.X - clickPoint.X) >= MoveThreshold || Math.Abs(_capturePoint.Y - clickPoint.Y) >= MoveThreshold)
				{
					// Handlers are removed before DoDragDrop, which blocks in its own loop, so
					// they are not re-entered during the drag.
					UnsubscribeCapturedElement();
					_capturedElement?.ReleaseMouseCapture();

					// save captured element locally so any weird things could not happen
					var capturedElement = _capturedElement;

					if (capturedElement is not null)
					{
						_ = e.GetPosition(capturedElement);
						IsDragging = true;

						SetIsDragging(capturedElement, true);

						// notify all elements that drag has began
						DragStarted?.Invoke(capturedElement, EventArgs.Empty);

						try
						{
							// get cursor current screen position
							var mousePosition = new POINT();

							// A failure throws with the last Win32 error and ends in the catch
							// blocks below.
							if (!Win32Helper.GetCursorPos(ref mousePosition))
								throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());

							// create thumbnail bitmap of a captured element
							var bitmapImage = CreateElementThumbnail(capturedElement);

							// create drag and drop window image
							_dragHintWindow ??= new DragHintWindow();
							_dragHintWindow.Background = new ImageBrush(bitmapImage);

							// get captured element and hint window transform
							var dpi = VisualTreeHelper.GetDpi(capturedElement);
							// The cursor is in physical pixels and the capture point in DIPs, so
							// the offset is scaled. Cursor (500, 300), offset (20, 10), scale 1.5
							// gives (470, 285).
							var x = mousePosition.x - _capturePoint.X * dpi.DpiScaleX;
							var y = mousePosition.y - _capturePoint.Y * dpi.DpiScaleY;

							// set hint window size
							_dragHintWindow.Width = bitmapImage.Width;
							// The size is the thumbnail's size, which is rendered at 96 DPI.
							_dragHintWindow.Height = bitmapImage.Height;

							// show window off screen, for 1 frame to avoid flickering while we wait for actual coordinates
							_dragHintWindow.Top = short.MinValue;
							// Show creates the native handle, which SetPositionThreadSafe needs.
							_dragHintWindow.Show();

							// set location on current cursor position
							_dragHintWindow.SetPositionThreadSafe(x, y);

							// The hook only lives while DoDragDrop blocks and is disposed on every
							// exit from this block.
							using var hook = new MouseHook(OnMousePositionChanged);

							// start drag and wait for user input
							System.Windows.DragDrop.DoDragDrop(capturedElement, _capturedData, DragDropEffects.Move);

							SetIsDragging(capturedElement, false);
						}
						catch (Win32Exception w32ex) when (w32ex.NativeErrorCode is 0)
						{
							// exceptions without error code are ignored
						}
						catch (Win32Exception w32ex)
						{
							Infrastructure.Logics.Loggers.Log.Error(w32ex);
						}
						finally
						{
							// The hint is hidden after the drag, even when an exception was
							// thrown.
							_dragHintWindow?.Hide();
						}
					}

					// Handlers are removed again and all static state is reset so the next
					// BeginDragDrop starts clean.
					UnsubscribeCapturedElement();

					// all jobs are done, complete drag
					if (_capturedElement is not null)
						DragCompleted?.Invoke(_capturedElement, EventArgs.Empty);

					IsDragging = false;
					_capturedElement = null;
					_capturedData = null;
				}
			}
		}
	}

	/// <summary>
	/// Handles element mouse up action
	/// </summary>
	/// <param name="sender"><see cref="_capturedElement"/> context</param>
	/// <param name="e">Event overloads</param>
	private static void OnElementMouseUp(object sender, MouseButtonEventArgs e)
	{
		// Also reached from the mouse hook with null event args, so e must not be used.
		UnsubscribeCapturedElement();
		_capturedElement?.ReleaseMouseCapture();
		_dragHintWindow?.Hide();

		// DragCompleted fires here even when the threshold was never passed.
		if (_capturedElement is not null)
		{
			SetIsDragging(_capturedElement, false);
			DragCompleted?.Invoke(_capturedElement, EventArgs.Empty);
		}

		IsDragging = false;
		_capturedElement = null;
		_capturedData = null;
	}

	/// <summary>
	/// Captures current mouse position relative to <see cref="Window"/>
	/// </summary>
	/// <param name="element">Element that is capturing mouse input</param>
	/// <returns>Mouse position relative to <see cref="Window"/></returns>
	private static Point GetCapturePoint(FrameworkElement element)
	{
		// Returns the mouse offset from the top-left of the element's transformed bounds in window
		// DIPs, e.g. bounds at (100, 40) and mouse at (112, 50) give (12, 10).
		var window = Window.GetWindow(element);

		var fromCapturedToWindow = _capturedElement.TransformToVisual(window);

		var elementPos = fromCapturedToWindow.TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
		var mousePos = Mouse.GetPosition(window);

		var toCapturedVector = mousePos - elementPos.TopLeft;

		return (Point)toCapturedVector;
	}

	/// <summary>
	/// Subscribes <see cref="_capturedElement"/> to needed events
	/// </summary>
	private static void SubscribeCapturedElement()
	{
		// Preview events reach this handler before child elements can mark them handled.
		_capturedElement.PreviewMouseMove += OnElementMouseMove;
		_capturedElement.PreviewMouseUp += OnElementMouseUp;
	}

	/// <summary>
	/// Unsubscribes <see cref="_capturedElement"/> from needed events
	/// </summary>
	private static void UnsubscribeCapturedElement()
	{
		if (_capturedElement is not null)
		{
			_capturedElement.PreviewMouseMove -= OnElementMouseMove;
			_capturedElement.PreviewMouseUp -= OnElementMouseUp;
		}
	}

	/// <summary>
	/// Handles <see cref="MouseHook"/> position changes
	/// </summary>
	private static void OnMousePositionChanged(Point position, bool isActive)
	{
		// False means the left button was released, so the drag is ended as a mouse up on the UI
		// thread.
		if (isActive)
		{
			// Called on the hook thread, so the window is moved by native handle instead of WPF
			// properties.
			var dpi = VisualTreeHelper.GetDpi(_dragHintWindow);
			var x = position.X - _capturePoint.X * dpi.DpiScaleX;
			var y = position.Y - _capturePoint.Y * dpi.DpiScaleY;

			_dragHintWindow.SetPositionThreadSafe(x, y);

			// The delegate is copied so the check and the later call see the same handlers; Drag
			// is raised on the UI thread at Background priority.
			var dragEvent = Drag;
			if (dragEvent is not null && _capturedElement is not null)
			{
				_capturedElement?.Dispatcher.BeginInvoke(() =>
				{
					dragEvent?.Invoke(_capturedElement, EventArgs.Empty);
				}, DispatcherPriority.Background);
			}
		}
		else
		{
			_capturedElement?.Dispatcher.BeginInvoke(() =>
			{
				OnElementMouseUp(_capturedElement, null);
			}, DispatcherPriority.Background);
		}
	}

	/// <summary>
	/// Creates thumbnail <see cref="BitmapSource"/> of given <see cref="FrameworkElement"/>
	/// </summary>
	/// <param name="element">given <see cref="FrameworkElement"/></param>
	/// <returns>Thumbnail <see cref="BitmapSource"/> of given <see cref="FrameworkElement"/></returns>
	private static BitmapSource CreateElementThumbnail(FrameworkElement element)
	{
		// The bounds include the element's rotation and scale, so the thumbnail matches its
		// on-screen size.
		var elementBounds = element
			.TransformToVisual(Window.GetWindow(element))
			.TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));

		// render element and create screenshot
		var renderTarget = new RenderTargetBitmap((int)elementBounds.Width, (int)elementBounds.Height, 96, 96, PixelFormats.Pbgra32);
		// Clipping is forced for the snapshot so content outside the element is not drawn; the
		// original value is restored after rendering.
		var clipToBounds = element.ClipToBounds;

		if (!clipToBounds)
		{
			element.ClipToBounds = true;
			element.UpdateLayout();
		}

		var drawingVisual = new DrawingVisual();

		using (var drawingContext = drawingVisual.RenderOpen())
		{
			var visualBrush = new VisualBrush(element)
			{
				Stretch = Stretch.Uniform
			};

			drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(), elementBounds.Size));
		}

		renderTarget.Render(drawingVisual);
		// Freezing makes the bitmap read-only and usable from other threads.
		renderTarget.Freeze();

		element.ClipToBounds = clipToBounds;

		return renderTarget;
	}

	/// <summary>
	/// Gets is dragging status of the given <see cref="DependencyObject"/>
	/// </summary>
	/// <param name="element">Given <see cref="DependencyObject"/></param>
	/// <returns>Currently assigned <see cref="IsDraggingProperty"/> value</returns>
	public static bool GetIsDragging(DependencyObject element)
		=> (bool)element.GetValue(IsDraggingProperty);

	/// <summary>
	/// Sets is draggin status of the given <see cref="DependencyObject"/>
	/// </summary>
	/// <param name="element">Given <see cref="DependencyObject"/></param>
	/// <param name="value">Value to be set</param>
	public static void SetIsDragging(DependencyObject element, bool value)
		=> element?.SetValue(IsDraggingProperty, value);

	/// <summary>
	/// Currently dragging <see cref="UIElement"/>
	/// </summary>
	public static readonly DependencyProperty IsDraggingProperty =
		DependencyProperty.RegisterAttached("IsDragging", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false));
}
