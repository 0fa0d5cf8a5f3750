/*
 * Shows a hand view in an owned window: building it navigates the app to the MainScreen module,
 * loading places the view into the hand element, and source initialization hands the document to
 * the view model. Closing reverses this by telling the view model it is left, navigating back to
 * Main, focusing the parent and fitting the content to the screen. Any key press other than left
 * Ctrl closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Hand.ViewModels;
using Common.Hand.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;

namespace Common.Hand.UserControls
{
    public partial class HandWindow : Window
    {
        private Window _parentWindow;
        private IImageDocument _imageDocument;
        private ICommonCommandMediatorContainer _commandMediator;
        private HandView _handView;

        private HandWindow()
        {
        }

        public HandWindow(HandView handView, Window parent, IImageDocument imageDocument)
        {
            _handView = handView;
            _parentWindow = parent;
            _imageDocument = imageDocument;
            Owner = _parentWindow;
            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.MainScreen);

            Loaded += OnLoaded;

            // Loaded is hooked before InitializeComponent and SourceInitialized after it; both are
            // raised later, once the window is shown.
            InitializeComponent();
            SourceInitialized += OnSourceInitialized;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            hand.Content = _handView;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            (hand.DataContext as HandViewModel)?.OnNavigateFrom();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Main);
            _parentWindow.Focus();
            _commandMediator.ContentCommands.FitToScreen.Execute();
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            (hand.DataContext as HandViewModel)?.OnFullScreenNavigateTo(_imageDocument);
        }

        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Right Ctrl and every other key still close the window.
            if(e.Key == Key.LeftCtrl) return;

            e.Handled = true;
            Close();
        }
    }
}
