using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Threading;
using Common.Native.Helpers;
using Common.Native.Helpers.Types;

namespace Common.UI.DragDrop;

/// <summary>
/// Provides global mouse hook for capturing mouse events even when window is not focused
/// </summary>
internal class MouseHook : IDisposable
{
	/// <summary>
	/// Win32 hook type for low-level mouse input and the quit message id.
	/// </summary>
	private const int WH_MOUSE_LL = 14;
	private const int WM_QUIT = 0x0012;
	private string _processModuleName;

	/// <summary>
	/// Current hook id
	/// </summary>
	private IntPtr _hookId = IntPtr.Zero;

	/// <summary>
	/// Actual method that we sill hook
	/// </summary>
	private readonly Action<Point, bool> _callback;

	/// <summary>
	/// Delegate hook callback proc method
	/// </summary>
	private readonly Win32Helper.LowLevelMouseProc _proc;

	/// <summary>
	/// Native windows thread id
	/// </summary>
	private uint _win32ThreadId;

	/// <summary>
	/// Creates new <see cref="MouseHook"/>
	/// </summary>
	/// <param name="callback">action that will be called on mouse input changes</param>
	public MouseHook(Action<Point, bool> callback)
	{
		_callback = callback;
		// The delegate is kept in a field so it is not collected while native code holds a pointer
		// to it.
		_proc = HookCallback;

		// Low-level hooks are called on the installing thread, which needs its own message loop. A
		// background thread does not keep the process alive; high priority because mouse input
		// waits for the callback.
		var thread = new Thread(RunMessageLoop)
		{
			IsBackground = true,
			Priority = ThreadPriority.Highest
		};

		// The constructor returns before the hook is installed on the new thread.
		thread.Start();
	}

	/// <summary>
	/// Message loop
	/// </summary>
	private void RunMessageLoop()
	{
		var message = new System.Windows.Interop.MSG();

		using var currentProcess = Process.GetCurrentProcess();
		using var mainModule = currentProcess.MainModule;

		_processModuleName = mainModule.ModuleName;
		// Saved so BreakMessageQueue can post WM_QUIT to this thread.
		_win32ThreadId = Win32Helper.GetCurrentThreadId();
		_hookId = SetHook();

		// Pumps messages so the hook is called; WM_QUIT makes GetMessageW return 0 and ends the
		// thread.
		while (Win32Helper.GetMessageW(ref message, new IntPtr(0), 0, 0) != 0)
		{
		}
	}

	/// <summary>
	/// Set new windows on low level mouse hook
	/// </summary>
	/// <returns>Windows low level mouse hook</returns>
	private IntPtr SetHook()
	{
		// Thread id 0 installs the hook for all threads on the desktop.
		return Win32Helper.SetWindowsHookEx(WH_MOUSE_LL, _proc, Win32Helper.GetModuleHandle(_processModuleName), 0);
	}

	/// <summary>
	/// Triggers when mouse position is changes
	/// </summary>
	/// <param name="nCode">code</param>
	/// <param name="wParam">param 1</param>
	/// <param name="lParam">param 2</param>
	/// <returns>Handling result</returns>
	private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
	{
		// https://learn.microsoft.com/en-us/windows/win32/api/winuser/nc-winuser-hookproc
		// hook procedure must always call next callback, even when negative codes are given
		if (nCode >= 0)
		{
			// check keypad state, if mouse left button is pressed we need to execute callback on every movement
			var hasLeftMouseButtonMessagePressed = Win32Helper.GetKeyState(1) < 0;

			// get information about current mouse position
			var mouseLowLevelHookData = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
			// The point is in physical screen pixels.
			var point = new Point(mouseLowLevelHookData.pt.x, mouseLowLevelHookData.pt.y);

			// WM_MOUSEMOVE + LMB pressed
			// we need to reposition our drag and drop hint window
			if ((int)wParam is 0x200 & hasLeftMouseButtonMessagePressed)
			{
				// unhook current call, required before calling next
				Win32Helper.UnhookWindowsHookEx(_hookId);
				// The callback runs synchronously on the hook thread while unhooked;
				// CallNextHookEx below uses the new hook id.
				_callback?.Invoke(point, true);

				// register hook again to receive next call
				_hookId = SetHook();
			}
			else if ((int)wParam is 0x202 || !hasLeftMouseButtonMessagePressed)
			{
				// Reported once with false, then the message loop is ended.
				_callback?.Invoke(point, false);
				BreakMessageQueue();
			}
		}

		// Every message is passed on, so mouse input is never swallowed.
		return Win32Helper.CallNextHookEx(_hookId, nCode, wParam, lParam);
	}

	/// <summary>
	/// Informs windows to release message queue using <see cref="Win32Helper.PostThreadMessageW"/> before closing it
	/// </summary>
	private void BreakMessageQueue()
	{
		// Zero marks the quit as already posted, so further calls post nothing.
		if (_win32ThreadId > 0)
		{
			Win32Helper.PostThreadMessageW(new IntPtr(_win32ThreadId), WM_QUIT, IntPtr.Zero, IntPtr.Zero);
			_win32ThreadId = 0;
		}
	}

	/// <summary>
	/// Removes hook from current mouse context, release resources and breaks message queue from windows
	/// </summary>
	public void Dispose()
	{
		// Unhooks and stops the loop; calling after the loop has ended posts nothing more.
		Win32Helper.UnhookWindowsHookEx(_hookId);
		BreakMessageQueue();
		_hookId = IntPtr.Zero;
	}
}
