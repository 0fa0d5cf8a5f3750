// Stand-in for SmugMug.NET (client of the SmugMug web service), written for this project: plain, it reaches no service, so every call that would need it fails.

namespace SmugMug.NET
{
    public class Album
    {
        public string Name { get; set; }
    }
}
