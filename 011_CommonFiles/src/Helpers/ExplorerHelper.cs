/*
 * Opens a folder in Explorer, optionally with given files selected. With no file names it
 * shell-executes the folder. Otherwise it queues work on the WPF dispatcher: that work turns the
 * folder and each existing file into shell item IDs (PIDLs), passes them to
 * SHOpenFolderAndSelectItems, and frees every native allocation in a finally block. The method
 * returns before the selection happens, and failures show up only in the log.
 */
using Common.Infrastructure.Logics.Loggers;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace Common.Files.Helpers
{
	public static class ExplorerHelper
	{
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern int SHParseDisplayName(
			[MarshalAs(UnmanagedType.LPWStr)] string pszName,
			IntPtr pbc,
			out IntPtr ppidl,
			uint sfgaoIn,
			out uint psfgaoOut);

		[DllImport("shell32.dll", SetLastError = true)]
		private static extern int SHOpenFolderAndSelectItems(
			IntPtr pidlFolder,
			uint cidl,
			IntPtr apidl,
			uint dwFlags);

		[DllImport("shell32.dll")]
		private static extern void ILFree(IntPtr pidl);

		public static void OpenFolderAndSelectFiles(string folderPath, string[] fileNames)
		{
			if (string.IsNullOrEmpty(folderPath))
				return;

			string fullFolderPath = Path.GetFullPath(folderPath).TrimEnd('\\');
			if (!Directory.Exists(fullFolderPath))
				return;

			// If no files to select, just open the folder
			if (fileNames == null || fileNames.Length == 0)
			{
				try
				{
					Process.Start(new ProcessStartInfo { FileName = fullFolderPath, UseShellExecute = true });
				}
				catch (Exception ex)
				{
					Log.Warning($"Failed to open folder: {ex.Message}");
				}
				return;
			}

			// Try Win32 selection asynchronously
			_ = Application.Current.Dispatcher.InvokeAsync(async () =>
			{
				// Brief delay to ensure Explorer registers the just-created files
				await Task.Delay(100);

				// 1. Get Folder PIDL
				if (SHParseDisplayName(fullFolderPath, IntPtr.Zero, out IntPtr pidlFolder, 0, out _) != 0)
					return;

				// Sized for every name but filled from index 0 without gaps. Unused slots stay
				// IntPtr.Zero, and the finally block skips those when freeing.
				IntPtr[] pidls = new IntPtr[fileNames.Length];
				IntPtr pArray = IntPtr.Zero;

				try
				{
					// 2. Get Item PIDLs
					int validCount = 0;
					for (int i = 0; i < fileNames.Length; i++)
					{
						string currentName = fileNames[i];
						// Rooted names are used as given, even if they point outside the folder;
						// relative names are resolved against the folder.
						string absoluteFilePath = Path.IsPathRooted(currentName)
							? Path.GetFullPath(currentName)
							: Path.GetFullPath(Path.Combine(fullFolderPath, currentName));

						if (File.Exists(absoluteFilePath))
						{
							if (SHParseDisplayName(absoluteFilePath, IntPtr.Zero, out IntPtr itemPidl, 0, out _) == 0)
							{
								pidls[validCount] = itemPidl;
								validCount++;
							}
						}
					}

					// Returning here still runs the finally block, which frees the folder PIDL.
					if (validCount == 0)
						return;

					// 3. Allocate native array for pointers
					pArray = Marshal.AllocHGlobal(IntPtr.Size * validCount);
					// Copies only the first validCount pointers, the ones filled above, into the
					// native block of IntPtr.Size * validCount bytes.
					Marshal.Copy(pidls, 0, pArray, validCount);

					// 4. Call native selection method (Flags = 0)
					// Shell handles multi-selection, single selection, and opening the window natively.
					SHOpenFolderAndSelectItems(pidlFolder, (uint)validCount, pArray, 0);
				}
				catch (Exception winEx)
				{
					Log.Warning($"Win32 error during selection: {winEx.Message}");
				}
				finally
				{
					if (pArray != IntPtr.Zero)
						Marshal.FreeHGlobal(pArray);
					if (pidlFolder != IntPtr.Zero)
						ILFree(pidlFolder);

					foreach (IntPtr pidl in pidls)
					{
						if (pidl != IntPtr.Zero)
							ILFree(pidl);
					}
				}
			});
		}
	}
}
