/*
 * Expander control that reports its lifecycle through bindable commands and logs when expanding or
 * collapsing starts and finishes, but only while FilterName is set. The constructor hooks four
 * handlers before the XAML loads: routed Expanded/Collapsed handlers that keep nested expanders'
 * events from bubbling past it, a preview mouse handler that reroutes certain clicks, and Loaded.
 * The OnExpanded/OnCollapsed overrides log "started". The animation-completion handlers call
 * ExpandFinished, the finish commands and the scroll-into-view step, then log "finished".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM.Helper;
using Common.UI.Controls.ScrollViewers;

namespace Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for AnimatedExpander.xaml
    /// </summary>
    public partial class AnimatedExpander
    {
        public static readonly DependencyProperty LoadedCommandProperty = DependencyProperty.Register(
            nameof(LoadedCommand),
            typeof(ICommand),
            typeof(AnimatedExpander),
            new PropertyMetadata(default(ICommand)));

        public static readonly DependencyProperty ExpandHeaderMouseDownCommandProperty =
            DependencyProperty.Register(nameof(ExpandHeaderMouseDownCommand), typeof(ICommand), typeof(AnimatedExpander),
                new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// Defaults to true, so a finished expand scrolls the control into view unless a binding
        /// turns it off.
        /// </summary>
        public static readonly DependencyProperty IsAutoBringIntoViewProperty =
            DependencyProperty.Register(nameof(IsAutoBringIntoView), typeof(bool),
                typeof(AnimatedExpander),
                new PropertyMetadata(true));

        /// <summary>
        /// Empty by default, which keeps WriteLog silent until a name is assigned.
        /// </summary>
        public static readonly DependencyProperty FilterNameProperty =
            DependencyProperty.Register(nameof(FilterName), typeof(string),
                typeof(AnimatedExpander),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsExpandedByDefaultProperty =
            DependencyProperty.Register(nameof(IsExpandedByDefault), typeof(bool),
                typeof(AnimatedExpander),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsContextMenuVisibleProperty =
            DependencyProperty.Register(nameof(IsContextMenuVisible), typeof(bool),
                typeof(AnimatedExpander),
                new PropertyMetadata(false));

        /// <summary>
        /// Registered without metadata, so this property and CollapseFinishedCommand default to
        /// null and are skipped by the null-conditional Execute calls.
        /// </summary>
        public static readonly DependencyProperty ExpandFinishedCommandProperty =
            DependencyProperty.Register(nameof(ExpandFinishedCommand), typeof(ICommand), typeof(AnimatedExpander));

        public static readonly DependencyProperty CollapseFinishedCommandProperty =
            DependencyProperty.Register(nameof(CollapseFinishedCommand), typeof(ICommand), typeof(AnimatedExpander));

        /// <summary>
        /// Plain delegate, not a dependency property; ExpandStory_Completed invokes it before
        /// ExpandFinishedCommand.
        /// </summary>
        public Action ExpandFinished { get; set; }

        public string FilterName
        {
            get { return (string)GetValue(FilterNameProperty); }
            set { SetValue(FilterNameProperty, value); }
        }

        public bool IsExpandedByDefault
        {
            get { return (bool)GetValue(IsExpandedByDefaultProperty); }
            set { SetValue(IsExpandedByDefaultProperty, value); }
        }

        public bool IsContextMenuVisible
        {
            get { return (bool)GetValue(IsContextMenuVisibleProperty); }
            set { SetValue(IsContextMenuVisibleProperty, value); }
        }

        public ICommand LoadedCommand
        {
            get { return (ICommand)GetValue(LoadedCommandProperty); }
            set { SetValue(LoadedCommandProperty, value); }
        }

        public ICommand ExpandHeaderMouseDownCommand
        {
            get { return (ICommand)GetValue(ExpandHeaderMouseDownCommandProperty); }
            set { SetValue(ExpandHeaderMouseDownCommandProperty, value); }
        }

        public ICommand ExpandFinishedCommand
        {
            get { return (ICommand)GetValue(ExpandFinishedCommandProperty); }
            set { SetValue(ExpandFinishedCommandProperty, value); }
        }

        public ICommand CollapseFinishedCommand
        {
            get { return (ICommand)GetValue(CollapseFinishedCommandProperty); }
            set { SetValue(CollapseFinishedCommandProperty, value); }
        }

        public bool IsAutoBringIntoView
        {
            get { return (bool)GetValue(IsAutoBringIntoViewProperty); }
            set { SetValue(IsAutoBringIntoViewProperty, value); }
        }

        /// <summary>
        /// Handlers are attached before InitializeComponent, so events raised while the XAML
        /// content is built are already observed.
        /// </summary>
        public AnimatedExpander()
        {
            Expanded += OnExpanded;
            Collapsed += OnCollapsed;
            PreviewMouseLeftButtonDown += OnPreviewMouseDown;
            Loaded += AnimatedExpander_Loaded;
            InitializeComponent();
        }

        /// <summary>
        /// Collapsed and Expanded bubble, so an inner expander's event reaches this handler with
        /// that inner expander as OriginalSource; marking it handled stops it here, while this
        /// control's own event stays unhandled for outer listeners.
        /// </summary>
        private void OnCollapsed(object sender, RoutedEventArgs e)
        {
            e.Handled = sender != e.OriginalSource;
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            e.Handled = sender != e.OriginalSource;
        }

        /// <summary>
        /// Tunnelling handler with three cases checked in order; the first that matches swallows
        /// the click, otherwise the click passes through untouched.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var focusedElement = Keyboard.FocusedElement as UIElement;
            // When a TextBox that UIHelper.IsParent does not relate to this control holds keyboard
            // focus, the click only moves focus to the expander and goes no further.
            if (focusedElement is TextBox)
            {
                var isParent = UIHelper.IsParent(focusedElement, this);
                if (!isParent)
                {
                    Keyboard.Focus(this);
                    e.Handled = true;
                    return;
                }
            }

            // Only a click whose OriginalSource is the Border named FilterHeader itself matches;
            // clicks on its children fall through. Handling the preview stops the mouse-down from
            // reaching the header's own handlers, so the bound command, given the control as
            // parameter, decides what the click does.
            var item = e.OriginalSource as Border;
            if (item != null && item.Name == "FilterHeader")
            {
                e.Handled = true;
                ExpandHeaderMouseDownCommand?.Execute(this);
                return;
            }

            // Clicks whose source sits directly under a Popup in the logical tree are consumed
            // here.
            var originalSource = e.OriginalSource as DependencyObject;
            if (originalSource != null && LogicalTreeHelper.GetParent(originalSource) is Popup)
            {
                e.Handled = true;
            }
        }

        private void AnimatedExpander_Loaded(object sender, RoutedEventArgs e)
        {
            LoadedCommand?.Execute(this);
        }

        /// <summary>
        /// base.OnExpanded raises Expanded while IsExpanded is already true, so for FilterName
        /// "Price" the log reads "Filter Price is Expand started".
        /// </summary>
        protected override void OnExpanded()
        {
            base.OnExpanded();
            WriteLog("started");
        }

        protected override void OnCollapsed()
        {
            base.OnCollapsed();
            WriteLog("started");

        }

        /// <summary>
        /// The Action fires before the command and the scroll, so its subscribers run before the
        /// control is brought into view.
        /// </summary>
        private void ExpandStory_Completed(object sender, EventArgs e)
        {
            ExpandFinished?.Invoke();
            FinishExpand();
        }

        private void FinishExpand()
        {
            ExpandFinishedCommand?.Execute(null);
            if (IsAutoBringIntoView)
            {
                AutoBringIntoView();
            }

            WriteLog("finished");
        }

        private void CollapsedStory_Completed(object sender, EventArgs e)
        {
            CollapseFinishedCommand?.Execute(null);
            WriteLog("finished");
        }

        /// <summary>
        /// Log.Info receives a lambda, so the message, including the Expand/Collapse state read
        /// from IsExpanded, is built only when the logger evaluates it.
        /// </summary>
        private void WriteLog(string message)
        {
            if (!string.IsNullOrEmpty(FilterName))
            {
                Log.Info(() =>
                {
                    var expandState = IsExpanded ? "Expand" : "Collapse";
                    return $"Filter {FilterName} is {expandState} {message}";
                });
            }
        }

        /// <summary>
        /// Marks Enter as handled so it travels no further through the element tree; every other
        /// key passes.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
            }
        }
    }
}
