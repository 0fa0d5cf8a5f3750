// Stand-in for SmugMug.NET (client of the SmugMug web service): plain, it reaches no service; calls that would fail.

namespace SmugMug.NET
{
    public class Album
    {
        public string Name { get; set; }
    }
}
