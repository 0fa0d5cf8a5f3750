/*
 * The raising side paired with IToolsFiltersTabStateNotifier, with one Raise method for each event
 * there.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface IToolsFiltersTabStateReporter
    {
        void RaiseTabChanged();
        void RaiseTabNavigated(ButtonType type);
        void RaiseEditsTabLoaded();

    }
}
