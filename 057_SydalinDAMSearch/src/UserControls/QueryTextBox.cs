/*
 * Text box for the search query that takes keyboard focus whenever it becomes visible and hands
 * focus back to its parent when hidden. It exposes bindable AdditionalInfo, QuerySuggestion and
 * ShowClearButton values, which this class only stores. It also exposes a clear command that it
 * creates itself.
 */
using Common.MVVM.Helper;
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sydalin.DAM.Search.UserControls
{
    public class QueryTextBox : TextBox
    {
        public static DependencyProperty AdditionalInfoProperty = DependencyProperty.Register("AdditionalInfo", typeof(string), typeof(QueryTextBox), new PropertyMetadata(string.Empty));
        public string AdditionalInfo
        {
            get => (string)GetValue(AdditionalInfoProperty);
            set => SetValue(AdditionalInfoProperty, value);
        }

        public static DependencyProperty QuerySuggestionProperty = DependencyProperty.Register("QuerySuggestion", typeof(string), typeof(QueryTextBox), new PropertyMetadata(string.Empty));
        public string QuerySuggestion
        {
            get => (string)GetValue(QuerySuggestionProperty);
            set => SetValue(QuerySuggestionProperty, value);
        }

		public static DependencyProperty ShowClearButtonProperty = DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(QueryTextBox), new PropertyMetadata(false));
		public bool ShowClearButton
		{
			get => (bool)GetValue(ShowClearButtonProperty);
			set => SetValue(ShowClearButtonProperty, value);
		}

		/// <summary>
		/// The private setter means bindings can read the command, but only the constructor assigns
		/// it.
		/// </summary>
		public static DependencyProperty ClearSearchQueryCommandProperty = DependencyProperty.Register("ClearSearchQueryCommand", typeof(ICommand), typeof(QueryTextBox), new FrameworkPropertyMetadata(null));
		public ICommand ClearSearchQueryCommand
		{
			get => (ICommand)GetValue(ClearSearchQueryCommandProperty);
            private set => SetValue(ClearSearchQueryCommandProperty, value);
		}

		public QueryTextBox()
        {
            IsVisibleChanged += QueryTextBox_IsVisibleChanged;
            // The command is created per instance, so each box clears only its own Text. It has no
            // can-execute check, so it stays enabled.
            ClearSearchQueryCommand = new DelegateCommand(ClearText);
        }

        private void QueryTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                Keyboard.Focus(this);
            }
            else
            {
                // On hiding, focus moves to the parent element through the helper, so keyboard
                // focus is not left on an invisible control.
                UIHelper.SetFocusOnParent((FrameworkElement)Parent);
            }
        }

        private void ClearText()
        {
            Text = string.Empty;
        }
    }
}
