/*
 * Reads a whole file into a new byte list. A missing or unreadable file throws from
 * File.ReadAllBytes.
 */
using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    public static class LoadDocumentHelper
    {
        public static List<byte> ReadFile(string pathToFile)
        {
            return new List<byte>(File.ReadAllBytes(pathToFile));
        }
    }
}
