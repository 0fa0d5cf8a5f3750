/*
 * Stores history steps as plist files and fingerprints them. Deserialize returns null for a
 * missing file. TrySaveSerializedDocumentState rewrites a file as XML plist, and ComputeNodeHash
 * digests a node's hash string with MD5.
 */
#region Usings
using System;
using System.IO;
using System.Security.Cryptography;
using Common.Core.Extensions;
using Common.Core.Helpers;
using Common.Core.Helpers.Files;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;
#endregion

namespace Common.Core.Models.History
{
	public static class NodeSerializer
	{
		public static DictionaryNode Deserialize(string stepToFile)
		{
			DictionaryNode rootNode = null;
			if (File.Exists(stepToFile))
			{
				rootNode = PListHelper.GetRootNodeFromFile(stepToFile);
			}

			return rootNode;
		}

		public static bool TrySaveSerializedDocumentState(DictionaryNode node, string fileName)
		{
			var nodeHashIsDifferent = false;
			if (node is null || string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			try
			{
				// The old file is deleted first, so OpenOrCreate writes into an empty file and no
				// stale trailing bytes survive from a longer earlier save.
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}

				using (var fileStream = File.Open(fileName, FileMode.OpenOrCreate))
				{
					PList.Save(node, fileStream, PListFormat.Xml);
				}
				// True is returned only after the save completes; any exception is logged as a
				// warning and reported as false.
				nodeHashIsDifferent = true;
			}
			catch (Exception ex)
			{
				Log.Warning("Error saving history step. File path: " + fileName + ". System error: " + ex.Message);
			}

			return nodeHashIsDifferent;
		}

		public static string ComputeNodeHash(DictionaryNode node)
		{
			using var md5Hash = MD5.Create();
			md5Hash.Initialize();

			var data = node.ToHashString();

			md5Hash.ComputeHash(CommonHelper.GetBytes(data));
			// The digest is returned as uppercase hex byte pairs joined by hyphens, 47 characters
			// for MD5's 16 bytes.
			return BitConverter.ToString(md5Hash.Hash);
		}
	}
}
