/*
 * Progress indicator view that binds a new ProgressIndicatorViewModel and also signals visibility
 * to its progress bar's track. On each render pass it looks up the element named PART_Track in the
 * bar's template. It raises Enabled on that element while the view model reports IsVisible, and
 * Disabled otherwise.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interaction logic for Sydalin4ProgressIndicatorView.xaml
    /// </summary>
    public partial class Sydalin4ProgressIndicatorView : UserControl
    {
        /// <summary>
        /// Both events use the Direct strategy, so when raised on the track rectangle only handlers
        /// on that rectangle itself receive them.
        /// </summary>
        public static readonly RoutedEvent EnabledEvent = EventManager.RegisterRoutedEvent("Enabled", 
            routingStrategy: RoutingStrategy.Direct, 
            handlerType: typeof(RoutedEventHandler), 
            typeof(Sydalin4ProgressIndicatorView));

        public static readonly RoutedEvent DisabledEvent = EventManager.RegisterRoutedEvent("Disabled",
            routingStrategy: RoutingStrategy.Direct,
            handlerType: typeof(RoutedEventHandler),
            typeof(Sydalin4ProgressIndicatorView));

        public event RoutedEventHandler Enabled
        {
            add { AddHandler(EnabledEvent, value); }
            remove { RemoveHandler(EnabledEvent, value); }
        }

        public event RoutedEventHandler Disabled
        {
            add { AddHandler(DisabledEvent, value); }
            remove { RemoveHandler(DisabledEvent, value); }
        }

        /// <summary>
        /// Kept in a field because OnRender reads IsVisible from it.
        /// </summary>
        private ProgressIndicatorViewModel _viewModel;

        public Sydalin4ProgressIndicatorView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            _viewModel = new ProgressIndicatorViewModel();
            DataContext = _viewModel;
        }

        private void RaiseEnabledEvent(Rectangle rectangle)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(Sydalin4ProgressIndicatorView.EnabledEvent);
            rectangle.RaiseEvent(newEventArgs);
        }

        private void RaiseDisabledEvent(Rectangle rectangle)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(Sydalin4ProgressIndicatorView.DisabledEvent);
            rectangle.RaiseEvent(newEventArgs);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The named ProgressBar element is cast and its own template searched. If no Rectangle
            // named PART_Track is found, the method returns without raising anything.
            var rectangle = ((ProgressBar)ProgressBar).Template.FindName("PART_Track", ProgressBar) as Rectangle;
            if (rectangle == null)
            {
                return;
            }

            // The events follow IsVisible only as often as the control is rendered again, not on
            // each property change.
            if (_viewModel.IsVisible)
            {
                RaiseEnabledEvent(rectangle);
            }
            else
            {
                RaiseDisabledEvent(rectangle);
            }
        }
    }
}
