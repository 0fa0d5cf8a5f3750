namespace Sydalin.Share.Networking
{
    /// <summary>
    /// The header of one frame on the wire: a JSON line, followed by Size raw bytes when the frame
    /// carries a file.
    /// </summary>
    public class TransferMessage
    {
        public const string Hello = "hello";
        public const string Files = "files";
        public const string File = "file";
        public const string Abort = "abort";
        public const string Mirror = "mirror";
        public const string MirrorShare = "mirrorShare";
        public const string RequestMirror = "requestMirror";
        public const string StopMirror = "stopMirror";
        public const string PauseMirror = "pauseMirror";
        public const string ResumeMirror = "resumeMirror";

        public string Type { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Format { get; set; }

        public long Size { get; set; }

        public int FileCount { get; set; }

        public string DesktopUid { get; set; }

        public string DesktopBundleId { get; set; }
    }
}
