/*
 * Orders file-system entries by full path, ordinal and case-insensitive; a null entry sorts before
 * any other.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Core.Comparers
{
    public class FileSystemInfoComparer<T>
        : IComparer<T> where T : FileSystemInfo
    {
        public int Compare(T x, T y)
        {
            return string.Compare(x?.FullName, y?.FullName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
