/*
 * Declares a disposable store of file paths with add, lookup, count, save, clear and
 * serialization-path members. It also declares filters that pick image paths from a folder or a
 * path array, and document files from a directory or a FileInfo sequence, optionally checked
 * against paths already known.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Core.Interfaces
{
    public interface IFilePathsModel : IDisposable
    {
        void AddFileToHash(string filePath);
        bool IsFileInHash(string filePath);
        void SaveHash();
        int GetHashLength();
        string GetHashSerializationPath();
        void Clear();
        /// <summary>
        /// searchOption defaults to SearchOption.TopDirectoryOnly and existingImages to null, so a
        /// caller can pass only the folder.
        /// </summary>
        List<FileInfo> GetFilteredImagePaths(string folderPath, HashSet<string> existingImages = null, SearchOption searchOption = SearchOption.TopDirectoryOnly);
        List<string> GetFilteredImagePaths(string[] paths, HashSet<string> existingImages = null);
        List<string> GetFilteredImagePathsForPlugin(string[] paths);
        List<FileInfo> GetFilteredDocumentPaths(string directoryPath, HashSet<string> existingDocumentPaths = null);
        List<FileInfo> GetFilteredDocumentPaths(IEnumerable<FileInfo> documentFiles, HashSet<string> existingDocumentPaths = null);
    }
}
