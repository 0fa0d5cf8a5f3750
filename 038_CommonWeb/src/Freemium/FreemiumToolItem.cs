/*
 * A tool's name, matched against FreemiumTools member names, and its remaining count.
 */
namespace Common.Web.Freemium
{
    public class FreemiumToolItem
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }
}
