using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for work with data context in image view.
    /// </summary>
    public interface INavigateAwareExtended
    {
        /// <summary>
        /// On navigate to view.
        /// </summary>
        void OnNavigateTo();

        /// <summary>
        /// On navigate destination view.
        /// </summary>
        /// <param name="destinationMode">Destination view model.</param>
        void OnNavigateFrom(NavigationToViewEnum destinationMode);
    }
}
