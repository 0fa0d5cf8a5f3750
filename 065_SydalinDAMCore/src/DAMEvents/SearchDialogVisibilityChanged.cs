/*
 * A Prism pub-sub event whose payload is a single bool.
 */
using Prism.Events;

namespace Sydalin.DAM.Core.DAMEvents
{
    public class SearchDialogVisibilityChanged : PubSubEvent<bool>
    {
    }
}
