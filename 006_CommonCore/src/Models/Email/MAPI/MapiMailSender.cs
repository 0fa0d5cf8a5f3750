/*
 * Builds an unmanaged array of MAPI file descriptors, one per path, and passes a message with only
 * those attachments to MAPISendMail. It frees the array afterwards, even when sending throws.
 */
using System;
using System.Runtime.InteropServices;
using Common.Core.Interfaces;

namespace Common.Core.Models.Email.MAPI
{
	/// <summary>
	/// Hands the files to the default mail client through Simple MAPI, which opens its compose
	/// window with the files attached.
	/// </summary>
	public class MapiMailSender : IMailSender
	{
		/// <summary>
		/// MAPI_LOGON_UI lets MAPI prompt for a logon, and MAPI_DIALOG makes it show the compose
		/// window instead of sending at once.
		/// </summary>
		private const int MAPI_LOGON_UI = 0x1;
		private const int MAPI_DIALOG = 0x8;

		public void ShareFilesEmail(string[] pathes)
		{
			int size = Marshal.SizeOf<MapiFileDesc>();
			// One contiguous block, because MAPI reads the attachments as an array through a
			// single pointer.
			IntPtr files = Marshal.AllocHGlobal(size * pathes.Length);
			try
			{
				for (int i = 0; i < pathes.Length; i++)
				{
					// A position of -1 keeps the attachment out of the message body text.
					var file = new MapiFileDesc { position = -1, path = pathes[i], name = Path.GetFileName(pathes[i]) };
					Marshal.StructureToPtr(file, files + i * size, false);
				}

				var message = new MapiMessage { fileCount = pathes.Length, files = files };
				MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
			}
			finally
			{
				for (int i = 0; i < pathes.Length; i++)
				{
					// Frees the ANSI strings that StructureToPtr allocated for path and name,
					// which FreeHGlobal alone would leak.
					Marshal.DestroyStructure<MapiFileDesc>(files + i * size);
				}

				Marshal.FreeHGlobal(files);
			}
		}

		[DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
		private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

		/// <summary>
		/// Declared as a class, so it is marshaled by reference and MAPISendMail receives a pointer
		/// to the message.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiMessage
		{
			public int reserved;
			public string subject;
			public string noteText;
			public string messageType;
			public string dateReceived;
			public string conversationID;
			public int flags;
			public IntPtr originator;
			public int recipCount;
			public IntPtr recips;
			public int fileCount;
			public IntPtr files;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MapiFileDesc
		{
			public int reserved;
			public int flags;
			public int position;
			public string path;
			public string name;
			public IntPtr type;
		}
	}
}
