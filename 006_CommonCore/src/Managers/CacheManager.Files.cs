using System.IO;

namespace Common.Core.Managers
{
	public partial class CacheManager
	{
		/// <summary>
		/// Удаляет файлы директории; вложенные директории (история, ресурсы) остаются.
		/// </summary>
		private void RemoveAllFilesFromDirectory(string directoryPath)
		{
			if (!Directory.Exists(directoryPath))
			{
				return;
			}

			foreach (var file in Directory.GetFiles(directoryPath))
			{
				_fileSystemApi.Delete(file);
			}
		}
	}
}
