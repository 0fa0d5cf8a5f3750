// Stand-in for PListNet, written for this project: the forms a plist is saved in.
namespace PListNet
{
    public enum PListFormat
    {
        Binary,
        Xml
    }
}
