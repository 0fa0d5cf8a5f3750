/*
 * Displays a user control bound to a login view model, supplied directly or built from a callback.
 */
using Common.Login.ViewModels;
using System.Windows.Controls;

namespace Common.Login.Views
{
	// 4.3.3.7895
	public partial class TrialView : UserControl
	{
		#region Ctor
		/// <summary>
		/// Delegates to the view-model constructor below.
		/// </summary>
		public TrialView(System.Action onCheckSuccess, bool isReview = false) : this(new LoginViewModel(onCheckSuccess, isReview))
		{
		}

		public TrialView(LoginViewModel viewModel)
		{
			InitializeComponent();
			DataContext = viewModel;
		}
		#endregion
	}
}
