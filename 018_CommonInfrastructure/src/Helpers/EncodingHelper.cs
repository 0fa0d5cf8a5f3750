using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Common.Infrastructure.Helpers
{
    public static class EncodingHelper
    {
        public static string Base64ToUtf8(this string base64)
        {
            // Invalid base64 throws FormatException. Invalid UTF-8 bytes become replacement
            // characters instead of throwing.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        public static string Utf8ToBase64(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static T FromXmlString<T>(this string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using var reader = new StringReader(xml);
            return (T)serializer.Deserialize(reader);
        }

        public static string ToXmlString<T>(this T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using var writer = new StringWriter();
            serializer.Serialize(writer, value);
            // StringWriter reports UTF-16, so the XML declaration says utf-16 whatever encoding
            // the string is later stored in.
            return writer.ToString();
        }

        /// <summary>
        /// The SHA-256 of the file's content as hex, so equal files give equal hashes.
        /// </summary>
        public static string GetFileHash(string filePath)
        {
            using var stream = File.OpenRead(filePath);
            // The file is streamed through the hash rather than loaded whole. The result is 64
            // uppercase hex characters.
            return Convert.ToHexString(SHA256.HashData(stream));
        }
    }
}
