// Stand-in for SmugMug.NET (client of the SmugMug web service): plain, it reaches no service; calls that would fail.

namespace SmugMug.NET
{
    public class User
    {
        public string Name { get; set; }
    }
}
