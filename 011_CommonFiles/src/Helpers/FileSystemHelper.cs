/*
 * Static helpers over System.IO for copying and moving directory contents, opening folders or
 * selecting files in Explorer, probing paths and attributes, and waiting until a file can be
 * opened. The query helpers mostly turn failures into defaults (0, DateTime.MinValue, false, null)
 * and log them, while the copy and move helpers let IO exceptions propagate. Calls share no state
 * beyond two constants.
 */
namespace Common.Files.Helpers
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Common.Infrastructure.Helpers;
	using Common.Infrastructure.Logics.Loggers;

	public static class FileSystemHelper
	{
		private const int DelayBeforeFileCopied = 1000;

		private const string SelectFilesArgumentTemplate = "/e, /select, \"{0}\"";

		public static void DirectoryCopy(
			string source,
			string destination,
			bool recursive,
			string[] fileNamesFilter = null,
			string[] dirNamesFilter = null,
			bool throwException = false)
		{
			var sourceDir = new DirectoryInfo(source);
			var destDir = new DirectoryInfo(destination);

			DirectoryCopy(sourceDir, destDir, recursive, fileNamesFilter, dirNamesFilter, throwException);
		}

		/// <summary>
		/// Copies the files of source into destination and, when recursive, each subdirectory
		/// through the string overload, carrying both filters down to every level. A missing source
		/// returns quietly unless throwException is set.
		/// </summary>
		public static void DirectoryCopy(
			DirectoryInfo source,
			DirectoryInfo destination,
			bool recursive,
			string[] fileNamesFilter = null,
			string[] dirNamesFilter = null,
			bool throwException = false)
		{
			if (!source.Exists)
			{
				if (throwException)
				{
					throw new DirectoryNotFoundException(source.FullName);
				}

				return;
			}

			// Listed before destination is created, so a destination directly inside source is not
			// copied into itself.
			var dirs = source.GetDirectories();

			// If the destination directory doesn't exist, create it.
			if (!destination.Exists)
			{
				destination = Directory.CreateDirectory(destination.FullName);
			}

			// Get the files in the directory and copy them to the new location.
			var files = source.GetFiles();
			for (var i = 0; i < files.Length; i++)
			{
				var file = files[i];
				var newPath = Path.Combine(destination.FullName, file.Name);
				if (fileNamesFilter != null)
				{
					// A file is skipped if a filter entry equals its bare name or its full
					// destination path; with overwrite false, CopyTo throws when the target
					// already exists.
					var fileNameFiltered = fileNamesFilter.Any(item => newPath == item || file.Name == item);
					if (fileNameFiltered)
					{
						continue;
					}
				}

				file.CopyTo(newPath, false);
			}

			// if copying subdirectories, copy them and their contents to new location. 
			if (!recursive)
			{
				return;
			}

			foreach (var dir in dirs)
			{
				if (dirNamesFilter != null)
				{
					// Directories match only by bare name, so "bin" skips every directory called
					// bin at any depth.
					var dirNamefiltered = dirNamesFilter.Contains(dir.Name);
					if (dirNamefiltered)
					{
						continue;
					}
				}

				var newPath = Path.Combine(destination.FullName, dir.Name);
				DirectoryCopy(dir.FullName, newPath, true, fileNamesFilter, dirNamesFilter, throwException);
			}
		}

		/// <summary>
		/// Moves only top-level files; the destination must already exist, File.Move throws on a
		/// same-named file there, and a missing source does nothing.
		/// </summary>
		public static void MoveFiles(string sourceDirectoryPath, string destinationDirectoryPath)
		{
			if (Directory.Exists(sourceDirectoryPath))
			{
				foreach (var file in Directory.EnumerateFiles(sourceDirectoryPath))
				{
					var fileName = Path.GetFileName(file);
					var destinationFilePath = Path.Combine(destinationDirectoryPath, fileName);

					File.Move(file, destinationFilePath);
				}
			}
		}

		public static void DirectoryCopy(string source, string destination)
		{
			DirectoryCopy(source, destination, false);
		}

		public static void DirectoryOpen(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			if (Directory.Exists(path) == false)
			{
				return;
			}

			ProcessRunner.Start(path, true);
		}

		public static void FileSelect(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			// For a missing file, falls back to opening its parent folder if that exists.
			if (File.Exists(path) == false)
			{
				DirectoryOpen(Path.GetDirectoryName(path));
				return;
			}

			var processInfo = new ProcessStartInfo
			{
				FileName = "explorer",
				UseShellExecute = false,
				Arguments = string.Format(SelectFilesArgumentTemplate, path)
			};

			ProcessRunner.Start(processInfo);
		}

		/// <summary>
		/// Only builds a random path in the temp folder; unlike Path.GetTempFileName, no file is
		/// created.
		/// </summary>
		public static string GetTempFilePath()
		{
			var path = Path.GetTempPath();
			var fileName = Path.GetRandomFileName();

			return Path.Combine(path, fileName);
		}

		public static bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
		 {
		        try
		        {
		            // A randomly named file with DeleteOnClose proves write access and is removed
		            // on dispose, leaving nothing behind.
		            using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
		            {
		            }
		            return true;
		        }
		        catch
		        {
		            if (throwIfFails)
					{
						throw;
					}

					return false;
		        }
		    }

		public static bool IsDirectory(string path)
		{
			var attr = new DirectoryInfo(path);
			return attr.Exists;
		}

		public static long GetFileSize(string path)
		{
			var size = 0L;
			try
			{
				if (File.Exists(path))
				{
					var info = new FileInfo(path);
					size = info.Length;
				}
			}
			catch
			{
				Log.Warning("Error read file size: " + path);
			}

			return size;
		}

		public static DateTime GetFileCreationTime(string path)
		{
			var result = DateTime.MinValue;

			try
			{
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
				{
					result = new FileInfo(path).CreationTime;
				}
			}
			catch
			{
				Log.Warning("Error read file CreationTime: " + path);
			}

			return result;
		}

		/// <summary>
		/// For an existing file, retries opening it once a second until an open succeeds or
		/// taskExecutionTime elapses; the token is checked only between tries, so the last delay
		/// can overrun by up to a second.
		/// </summary>
		public static async Task WaitForFile(string fullPath, TimeSpan taskExecutionTime)
		{
            if (File.Exists(fullPath))
            {
                var cancellationToken = new CancellationTokenSource(taskExecutionTime);
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        using (new StreamReader(fullPath))
                        {
                            break;
                        }
                    }
                    catch
                    {
						Log.Info("Wait file copied " + fullPath);
                        await Task.Delay(DelayBeforeFileCopied);
                    }
                }
            }
        }

		public static void CreateHiddenDirectory(string path)
		{
			var directory = Directory.CreateDirectory(path);
			// The |= adds Hidden while keeping existing attributes; CreateDirectory also returns
			// an already existing directory.
			directory.Attributes |= FileAttributes.Hidden;
		}

		public static bool IsHiddenOrSystem(FileAttributes attributes)
		{
			return (attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0;
		}

        public static bool CheckPathIsValid(string path)
        {
            var isValid = false;

            if(!string.IsNullOrEmpty(path))
            {
				var fileName = Path.GetFileName(path);
                isValid = !string.IsNullOrEmpty(fileName) && !fileName.Equals("\u0085");
            }

            return isValid;
        }

		public static DirectoryInfo CreateDirectoryInfo(string path)
		{
			if(!string.IsNullOrEmpty(path) && !IsNewLine(path))
			{
				var directoryInfo = new DirectoryInfo(path);

				if (IsHiddenOrSystem(directoryInfo.Attributes))
				{
					return IsPathRoot(path) ? directoryInfo : null;
				}

				return directoryInfo;
			}

			return null;
		}

		public static bool IsPathRoot(string path)
		{
			return string.Compare(path, Path.GetPathRoot(path), StringComparison.OrdinalIgnoreCase) == 0;
		}

		public static bool IsDiskFull(Exception ex)
		{
			// The unchecked casts are required because both HRESULT literals exceed int.MaxValue.
			const int HandleDiskFullCode = unchecked((int)0x80070027);
			const int DiscFullCode = unchecked((int)0x80070070);
			return ex.HResult == HandleDiskFullCode || ex.HResult == DiscFullCode;
		}

		private static bool IsNewLine(string path)
		{
			return path.Equals("\u0085");
		}

		/// <summary>
		/// File.Delete does not throw for a missing file, so that case returns true; other failures
		/// are logged and return false.
		/// </summary>
		public static bool DeleteFile(string path)
		{
			try
			{
				File.Delete(path);
				return true;
			}
			catch (Exception ex)
			{
				Log.Warning(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Errors are logged and swallowed, so callers cannot tell whether the write succeeded.
		/// </summary>
		public static void WriteAllText(string filePath, string text, System.Text.Encoding encoding)
		{
			try
			{
				File.WriteAllText(filePath, text, encoding);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}
	}
}
