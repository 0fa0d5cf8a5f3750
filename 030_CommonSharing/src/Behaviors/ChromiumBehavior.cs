/*
 * Hooks a CefSharp browser control so each frame-load start is handed to a bindable command on the
 * WPF UI thread. When a loading address contains OAuthCallback, the control is hidden and loading
 * is stopped before the command runs, so the command sees the callback address while the page
 * itself is not shown. Each frame-load end makes the control visible again. Handlers are added in
 * OnAttached and removed in OnDetaching.
 */
using System;
using System.Windows;
using CefSharp;
using CefSharp.Wpf;
using Prism.Commands;
using Microsoft.Xaml.Behaviors;
using System.Windows.Threading;

namespace Common.Sharing.Behaviors
{
    public class ChromiumBehavior : Behavior<ChromiumWebBrowser>
    {
        /// <summary>
        /// Bound in XAML to the command that receives each frame-load start.
        /// </summary>
        public static DependencyProperty FrameLoadStartProperty = DependencyProperty.Register("FrameLoadStart", typeof(DelegateCommand<FrameLoadStartEventArgs>), typeof(ChromiumBehavior), new PropertyMetadata(default(DelegateCommand<FrameLoadStartEventArgs>)));
        public DelegateCommand<FrameLoadStartEventArgs> FrameLoadStart
        {
            get { return (DelegateCommand<FrameLoadStartEventArgs>)GetValue(FrameLoadStartProperty); }
            set { SetValue(FrameLoadStartProperty, value);  }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.FrameLoadStart += OnFrameLoadStart;
            AssociatedObject.FrameLoadEnd += OnFrameLoadEnd;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.FrameLoadStart -= OnFrameLoadStart;
            AssociatedObject.FrameLoadEnd -= OnFrameLoadEnd;
        }

        private void OnFrameLoadStart(object sender, FrameLoadStartEventArgs args)
        {
            // Browser events arrive off the UI thread, so the work is queued on the dispatcher
            // before Visibility or the command is touched; with no current Application nothing
            // runs.
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (args.Url.Contains("OAuthCallback"))
                {
                    AssociatedObject.Visibility = Visibility.Hidden;
                    args.Browser.StopLoad();
                }

                if (FrameLoadStart.CanExecute(args))
                {
                    FrameLoadStart.Execute(args);
                }
            }));
        }

        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs args)
        {
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (AssociatedObject.Visibility != Visibility.Visible)
                {
                    AssociatedObject.Visibility = Visibility.Visible;
                }
            }));
        }
    }
}
