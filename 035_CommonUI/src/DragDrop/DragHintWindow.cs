using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Common.Native.Helpers;
using Common.Native.Helpers.Types;

namespace Common.UI.DragDrop;

/// <summary>
/// Window that represents drag drop window hint
/// </summary>
internal class DragHintWindow : Window
{
	/// <summary>
	/// Win32 extended-style flags and the GetWindowLong index for extended styles.
	/// </summary>
	private const int WS_EX_TRANSPARENT = 0x00000020;
	private const int WS_EX_TOPMOST = 0x00000008;
	private const int GWL_EXSTYLE = -20;

	/// <summary>
	/// <see cref="IntPtr"/> that represents window identifier
	/// </summary>
	private IntPtr _hWnd;

	/// <summary>
	/// <see cref="Storyboard"/> that is used to animate hide of the window
	/// </summary>
	private Storyboard _hideStoryboard;

	/// <summary>
	/// Creates new instance of <see cref="DragHintWindow"/>
	/// </summary>
	public DragHintWindow()
	{
		// These must be set before the first Show; WPF needs WindowStyle.None when
		// AllowsTransparency is true.
		Topmost = true;
		WindowStyle = WindowStyle.None;
		AllowsTransparency = true;
		IsHitTestVisible = false;
		ShowActivated = false;
		ShowInTaskbar = false;
		FocusVisualStyle = null;

		// Half opacity and a centred ScaleTransform are the start values that Hide animates from.
		Opacity = 0.5;
		RenderTransform = new ScaleTransform();
		RenderTransformOrigin = new Point(0.5, 0.5);

		// Zero size until a drag sets the thumbnail size.
		Width = Height = 0;

		// The window is closed when the dispatcher shuts down; OnClosed removes this handler.
		Application.Current.Dispatcher.ShutdownStarted += OnApplicationExit;
	}

	/// <summary>
	/// Sets location and size on given position
	/// </summary>
	/// <param name="x">Expected X location on screen</param>
	/// <param name="y">Expected Y location on screen</param>
	/// <param name="width">Expected width</param>
	/// <param name="height">Expected height</param>
	public void SetPositionThreadSafe(double x, double y, double width = -1, double height = -1)
	{
		// A non-positive width or height keeps the window's current native size.
		if (width <= 0 || height <= 0)
		{
			var rect = new RECT();

			Win32Helper.GetWindowRect(_hWnd, out rect);
			width = rect.Width;
			height = rect.Height;
		}

		// MoveWindow works in physical pixels, truncated to int, and takes no WPF properties, so
		// the hook thread can call it.
		Win32Helper.MoveWindow(_hWnd, (int)x, (int)y, (int)width, (int)height, true);
	}

	/// <summary>
	/// Hides window with animated fade out effect
	/// </summary>
	public new void Hide()
	{
		// Hiding a window that is not visible does nothing, so no animation starts.
		if (Visibility is not Visibility.Visible)
			return;

		var scaleX = new DoubleAnimation
		{
			Duration = TimeSpan.FromMilliseconds(150),
			To = 0.85
		};

		Storyboard.SetTargetProperty(scaleX, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));

		var scaleY = new DoubleAnimation
		{
			Duration = TimeSpan.FromMilliseconds(150),
			To = 0.85
		};

		Storyboard.SetTargetProperty(scaleY, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));

		var opacity = new DoubleAnimation
		{
			Duration = TimeSpan.FromMilliseconds(150),
			To = 0
		};

		Storyboard.SetTargetProperty(opacity, new PropertyPath(OpacityProperty));

		// The animations take 150 ms within 200 ms. FillBehavior.Stop resets scale and opacity
		// afterwards, so the next Show starts at full size and 0.5 opacity.
		_hideStoryboard = new Storyboard
		{
			Duration = TimeSpan.FromMilliseconds(200),
			FillBehavior = FillBehavior.Stop
		};

		_hideStoryboard.Children.Add(scaleX);
		_hideStoryboard.Children.Add(scaleY);
		_hideStoryboard.Children.Add(opacity);
		// The window is hidden only when the animation completes.
		_hideStoryboard.Completed += OnStoryboardCompleted;
		_hideStoryboard.Begin(this, true);
	}

	/// <summary>
	/// Shows window and sets its transform
	/// </summary>
	/// <param name="targetRect">Target which size needs to be applied on window</param>
	public void Show(Rect targetRect)
	{
		// Stops a pending fade so its completion does not hide the window being shown.
		_hideStoryboard?.Stop(this);
		if (_hWnd == IntPtr.Zero)
			new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
		SetPositionThreadSafe(targetRect.Left, targetRect.Top, targetRect.Width, targetRect.Height);
		Show();
	}

	/// <summary>
	/// Triggers after window source has been shown on screen
	/// </summary>
	/// <param name="e"></param>
	protected override void OnSourceInitialized(EventArgs e)
	{
		var wih = new System.Windows.Interop.WindowInteropHelper(this);
		// EnsureHandle sets _hWnd before any MoveWindow or style change uses it.
		_hWnd = wih.EnsureHandle();

		// add windows message handling function attached to this window
		if (PresentationSource.FromVisual(this) is System.Windows.Interop.HwndSource source)
			source.AddHook(HookProc);

		// WS_EX_TRANSPARENT lets mouse input pass to the windows below, so drop targets under the
		// hint still receive the drag.
		var exStyle = Win32Helper.GetWindowLong(_hWnd, GWL_EXSTYLE);

		// set window extended style to be transparent and toppmost, it will ignore mouse input
		Win32Helper.SetWindowLong(_hWnd, GWL_EXSTYLE, exStyle | WS_EX_TRANSPARENT | WS_EX_TOPMOST);
	}

	/// <summary>
	/// Handles windows messages
	/// </summary>
	/// <param name="hwnd">Window handle to respond to</param>
	/// <param name="msg">Message on id</param>
	/// <param name="wParam">first param</param>
	/// <param name="lParam">second param</param>
	/// <param name="handled">set to true to stop other windows from processing this message havily</param>
	/// <returns>Calculated message result</returns>
	private IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		// WM_NCHITTEST - mark as handled when lParam does not fit into 32 bits
		if (msg is 0x0084)
		{
			// On 64-bit an lParam that does not fit 32 bits makes ToInt32 throw; that message is
			// marked handled and answered with zero.
			try
			{
				_ = lParam.ToInt32();
			}
			catch (OverflowException)
			{
				handled = true;
			}
		}

		return IntPtr.Zero;
	}

	/// <summary>
	/// Hides our drag hint window from user
	/// </summary>
	private void OnStoryboardCompleted(object sender, EventArgs e)
	{
		// Each Hide builds a new storyboard, so the handler is removed to avoid hiding twice.
		_hideStoryboard.Completed -= OnStoryboardCompleted;
		// Hide is shadowed above, so the base call does the real hide.
		base.Hide();
	}

	/// <summary>
	/// Calls <see cref="Window.Close"/> using <see cref="System.Windows.Threading.DispatcherObject.Dispatcher"/>
	/// </summary>
	private void OnApplicationExit(object sender, EventArgs e)
	{
		// Runs Close on the window's own dispatcher.
		Dispatcher.Invoke(Close);
	}

	/// <summary>
	/// Triggers after <see cref="DragHintWindow"/> has closed
	/// </summary>
	/// <param name="e"></param>
	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);

		// Application.Current can be null late in shutdown.
		if (Application.Current?.Dispatcher is not null)
			Application.Current.Dispatcher.ShutdownStarted -= OnApplicationExit;
	}
}
