/*
 * Prism event with a SelectedImageChangedParameters payload; BlackListManager reads the selected
 * Guid.
 */
using Prism.Events;
using Sydalin.DAM.Core.DataModels;

namespace Sydalin.DAM.Core.DAMEvents
{
    public class SelectedImageModelChanged : PubSubEvent<SelectedImageChangedParameters>
    {
    }
}
