/*
 * Raises Enabled when the control loads and Disabled when it unloads, on the Grid named
 * PartsContainer inside the ProgressBar's applied template. Both handlers look the grid up again
 * through GetPartsContainer each time and raise nothing when it isn't found, so a template without
 * that grid gets no events.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{
    public partial class AvailableSpaceProgressIndicatorView : UserControl
    {
        /// <summary>
        /// With Direct routing the event reaches only handlers on the element it is raised on,
        /// which here is the template's grid, for instance triggers declared in that template.
        /// </summary>
        public static readonly RoutedEvent EnabledEvent = EventManager.RegisterRoutedEvent("Enabled", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(AvailableSpaceProgressIndicatorView));
        public static readonly RoutedEvent DisabledEvent = EventManager.RegisterRoutedEvent("Disabled", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(AvailableSpaceProgressIndicatorView));

        public event RoutedEventHandler Enabled
        {
            add => AddHandler(EnabledEvent, value);
            remove => RemoveHandler(EnabledEvent, value);
        }

        public event RoutedEventHandler Disabled
        {
            add => AddHandler(DisabledEvent, value);
            remove => RemoveHandler(DisabledEvent, value);
        }

        private const string PartsContainerName = "PartsContainer";

        public AvailableSpaceProgressIndicatorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (GetPartsContainer() is { } partsContainer)
            {
                RaiseEnabledEvent(partsContainer);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (GetPartsContainer() is { } partsContainer)
            {
                RaiseDisabledEvent(partsContainer);
            }
        }

        private static void RaiseEnabledEvent(Grid rectangle)
        {
            var eventArgs = new RoutedEventArgs(EnabledEvent);
            rectangle.RaiseEvent(eventArgs);
        }

        private static void RaiseDisabledEvent(Grid rectangle)
        {
            var eventArgs = new RoutedEventArgs(DisabledEvent);
            rectangle.RaiseEvent(eventArgs);
        }

        private Grid? GetPartsContainer()
        {
            // FindName searches the template instance applied to ProgressBar, so it finds nothing
            // until that template has been applied; an element of another type under this name
            // also gives null.
            if (ProgressBar.Template.FindName(PartsContainerName, ProgressBar) is Grid grid)
            {
                return grid;
            }
            return null;
        }
    }
}
