/*
 * Hosts the presets list. The control's data context is a PresetsListViewModel resolved from the
 * application container when the control is constructed. It also exposes a bindable
 * MaxGroupPresetHeight, which defaults to 0.
 */
namespace Sydalin4.PresetsList.Views
{
	using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
	using Common.PresetsList.ViewModels;
	using System.Windows;
	using System.Windows.Controls;

	using Common.Infrastructure;
	using Unity;

	/// <summary>
	/// Interaction logic for Sydalin4PresetsListView.xaml
	/// </summary>
	public partial class Sydalin4PresetsListView : UserControl
	{
		#region Properties

		/// <summary>
		/// Registered as a dependency property so XAML and parent layouts can bind or style it. No
		/// change callback or coercion is attached.
		/// </summary>
		public static readonly DependencyProperty MaxGroupPresetHeightProperty = DependencyProperty.Register(nameof(MaxGroupPresetHeight), typeof(double), typeof(Sydalin4PresetsListView), new PropertyMetadata(default(double)));

		public double MaxGroupPresetHeight
		{
			get => (double)GetValue(MaxGroupPresetHeightProperty);
			set => SetValue(MaxGroupPresetHeightProperty, value);
		}
		#endregion

		#region Constructors

		public Sydalin4PresetsListView()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so any DataContext set in the XAML is replaced.
			this.LoadDataContext();
		}

		#endregion

		#region Methods

		private void LoadDataContext()
		{
			var viewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<PresetsListViewModel>();
			this.DataContext = viewModel;
		}

		#endregion
	}
}
