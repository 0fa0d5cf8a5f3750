/*
 * Serializable content link with width and height; IsEmpty is true for a null or empty Link
 * whatever the sizes hold.
 */
using System;

namespace Common.Web.DataModels
{
    [Serializable]
    public class ContentResponseData
    {
        public bool IsEmpty => string.IsNullOrEmpty(Link);

        public string Link { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
