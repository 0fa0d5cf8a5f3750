using System;

namespace Common.Core.Exceptions
{
    /// <summary>
    /// An image of a layer could not be loaded; carries the file name and what was looked for.
    /// </summary>
    public class LoadImageException : Exception
    {
        public LoadImageException(string fileName, string message)
            : base($"Cannot load image {fileName}. {message}")
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
