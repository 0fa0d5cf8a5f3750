/*
 * Writes a byte list to disk and reports success as a bool instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    public static class SaveDocumentHelper
    {
        public static bool WriteFile(string pathToFile, List<byte> data)
        {
            try
            {
                // FileMode.Create replaces an existing file's contents or creates the file when it
                // is absent.
                using (FileStream fs = File.Open(pathToFile, FileMode.Create))
                {
                    var writer = new BinaryWriter(fs);

                    writer.Write(data.ToArray());

                    writer.Close();
                }
            }
            
            catch
            {
                // Any failure, such as a bad path, denied access or null data, is swallowed and
                // reported as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects unreadable streams with ArgumentException. A seekable stream is rewound first,
        /// so the bytes are read from its start regardless of its current position.
        /// </summary>
        private static byte[] StreamToByteArray(System.IO.Stream inputStream)
        {
            if (!inputStream.CanRead)
            {
                throw new ArgumentException();
            }

            if (inputStream.CanSeek)
            {
                inputStream.Seek(0, System.IO.SeekOrigin.Begin);
            }

            byte[] output = new byte[inputStream.Length];
            inputStream.Read(output, 0, output.Length);
            return output;
        }
    }
}
