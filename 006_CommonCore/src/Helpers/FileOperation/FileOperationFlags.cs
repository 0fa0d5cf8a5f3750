/*
 * Shell file-operation option bits, combinable with | because the enum is marked Flags; stored in
 * 16 bits.
 */
using System;

namespace Common.Core.Helpers.FileOperation
{
	[Flags]
	public enum FileOperationFlags : ushort
	{
		FOF_SILENT = 0x0004,
		FOF_NOCONFIRMATION = 0x0010,
		FOF_ALLOWUNDO = 0x0040,
		FOF_SIMPLEPROGRESS = 0x0100,
		FOF_NOERRORUI = 0x0400,
		FOF_WANTNUKEWARNING = 0x4000
	}
}
