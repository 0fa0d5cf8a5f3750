namespace Sydalin.Share.Networking
{
    /// <summary>
    /// One file offered to the phone: its id (the name without extension), format (the extension),
    /// where it lies on disk (empty when it comes from a stream) and its size in bytes.
    /// </summary>
    public class SendingFile
    {
        public SendingFile(string id, string format, string path, long size)
        {
            Id = id;
            Format = format;
            Path = path;
            Size = size;
        }

        public string Id { get; }

        public string Format { get; }

        public string Path { get; }

        public long Size { get; }
    }
}
