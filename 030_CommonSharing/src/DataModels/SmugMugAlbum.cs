/*
 * Wraps a SmugMug.NET album so lists display its name; ToString gives null without an album.
 */
using SmugMug.NET;

namespace Common.Sharing.DataModels
{
    public class SmugMugAlbum
    {
        public SmugMugAlbum(Album album)
        {
            Album = album;
        }

        public Album Album { get; private set; }

        public override string ToString() => Album?.Name;
    }
}
