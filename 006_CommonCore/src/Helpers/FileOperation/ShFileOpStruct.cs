/*
 * Mirrors the Win32 SHFILEOPSTRUCT passed to the shell file-operation call, with strings
 * marshalled in the platform's default character set.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Core.Helpers.FileOperation
{
	[StructLayout(LayoutKind.Sequential,CharSet = CharSet.Auto)]
	struct ShFileOpStruct
	{
		public IntPtr hwnd;

		[MarshalAs(UnmanagedType.U4)]
		public FileOperationType wFunc;

		/// <summary>
		/// The shell API expects this path list to end with two null characters.
		/// </summary>
		public string pFrom;

		public string pTo;

		public FileOperationFlags fFlags;

		[MarshalAs(UnmanagedType.Bool)]
		public bool fAnyOperationsAborted;

		public IntPtr hNameMappings;

		public string lpszProgressTitle;
	}
}
