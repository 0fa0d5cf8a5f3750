/*
 * Mirrors the Win32 BY_HANDLE_FILE_INFORMATION layout with explicit byte offsets, 52 bytes in all,
 * so it can be passed to native calls as it is.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Common.Core.Helpers.FileOperation
{
	[StructLayout(LayoutKind.Explicit)]
	public struct FileInformation
	{
		[FieldOffset(0)]
		public uint FileAttributes;
		/// <summary>
		/// Each FILETIME is 8 bytes, two 32-bit halves, so the next field starts 8 bytes later.
		/// </summary>
		[FieldOffset(4)]
		public FILETIME CreationTime;
		[FieldOffset(12)]
		public FILETIME LastAccessTime;
		[FieldOffset(20)]
		public FILETIME LastWriteTime;
		[FieldOffset(28)]
		public uint VolumeSerialNumber;
		[FieldOffset(32)]
		public uint FileSizeHigh;
		[FieldOffset(36)]
		public uint FileSizeLow;
		[FieldOffset(40)]
		public uint NumberOfLinks;
		[FieldOffset(44)]
		public uint FileIndexHigh;
		[FieldOffset(48)]
		public uint FileIndexLow;
	}
}
