// Stand-in for Prism (Prism.Events), written for this project: where a subscriber is called.
namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }
}
