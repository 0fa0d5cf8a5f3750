/*
 * Keeps an in-memory list of JPEG previews for filters, stored in a previews folder under a
 * document path. SetPathToCollection must run first because it creates the list and the folder
 * path. Until then, adding returns an empty string, lookups return null and deletion does nothing.
 * AddImageExpanded writes at most one entry per filter and key path. Lookups match either the
 * cache path or the key path. DeleteExpanded drops only the list entry and leaves the JPEG on
 * disk.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Infrastructure.Logics.Loggers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Common.Core.Containers.Models
{
	public class FiltersPreviewCollection
	{
		public static string FileExtension = "_tumb.jpeg";

		private string _pathToCollection;
		private const string _previewsDir = "previews";
		private List<CachePreview> _data;

		public void SetPathToCollection(string pathToDocument)
		{
			_data = new List<CachePreview>();
			_pathToCollection = Path.Combine(pathToDocument, _previewsDir);
		}

		public string AddImageExpanded(uint idFilter, string cachePath, string pathToFile, IPreviewImage texturePreview)
		{
			if (_data == null || string.IsNullOrEmpty(pathToFile))
			{
				return string.Empty;
			}

			// Example: pathToDocument doc and cachePath img\a.tif give doc\previews\a_tumb.jpeg.
			var path = Path.Combine(_pathToCollection, Path.GetFileNameWithoutExtension(cachePath) + FileExtension);

			var obj = _data.FirstOrDefault(x => x.FilterID == idFilter && x.KeyFileName == pathToFile);

			if (obj != null)
			{
				return string.Empty;
			}

			// An existing file is reused without rewriting it; otherwise the preview is written at
			// quality 80, and a failed write adds no entry.
			if (!File.Exists(path) && !texturePreview.WriteToJpeg(path, 80))
			{
				return string.Empty;
			}

			_data.Add(new CachePreview { FilterID = idFilter, CacheFileName = cachePath, KeyFileName = pathToFile, FilePreviewName = path });

			return path;
		}

		public BitmapSource GetImageExpanded(string pathToFile)
		{
			var fileName = GetFileNameExpanded(pathToFile);

			return string.IsNullOrEmpty(fileName) ? null : LoadJpeg(fileName);
		}


		public string GetFileNameExpanded(string pathToFile)
		{
			return string.IsNullOrEmpty(pathToFile) || _data == null ? null : _data.FirstOrDefault(x => x.CacheFileName == pathToFile || x.KeyFileName == pathToFile)?.FilePreviewName;
		}


		public void DeleteExpanded(uint idFilter, string pathToFile)
		{
			var obj = _data?.FirstOrDefault(x => x.FilterID == idFilter && x.CacheFileName == pathToFile);
			if (obj != null)
			{
				_data.Remove(obj);
			}
		}

		private static BitmapSource LoadJpeg(string fileName)
		{
			try
			{
				var result = new BitmapImage(new Uri(fileName));
				if (result.CanFreeze)
				{
					// A frozen bitmap can be read from threads other than the one that created it.
					result.Freeze();
				}

				return result;
			}
			catch (Exception ex)
			{
				Log.Error(ex);

				return null;
			}
		}
	}
}
