/*
 * Publishes, as ViewBox, this control's own rectangle in the coordinates of the element assigned
 * to Visual. The box is recomputed whenever this control or Visual changes size. Assigning Visual
 * only subscribes to its SizeChanged, so ViewBox first changes on the next size change. Example:
 * placed at (50, 20) inside Visual and sized 200 by 100, ViewBox becomes (50, 20, 200, 100).
 */
using System.Windows;

namespace Common.UI.Controls
{
	/// <summary>
	/// Interaction logic for BlurBackgroundControl.xaml
	/// </summary>
	public partial class BlurredBackgroundControl
	{
		public static readonly DependencyProperty VisualProperty = DependencyProperty.Register(
			nameof(Visual),
			typeof(FrameworkElement),
			typeof(BlurredBackgroundControl),
			new PropertyMetadata(default(FrameworkElement), VisualPropertyChanged));

		public static readonly DependencyProperty ViewBoxProperty = DependencyProperty.Register(
			nameof(ViewBox),
			typeof(Rect),
			typeof(BlurredBackgroundControl));

		public FrameworkElement Visual
		{
			get { return (FrameworkElement)GetValue( VisualProperty ); }
			set { SetValue( VisualProperty, value ); }
		}

		/// <summary>
		/// The setter is private; values come only from CalculateViewBox.
		/// </summary>
		public Rect ViewBox
		{
			get { return (Rect)GetValue( ViewBoxProperty ); }
			private set { SetValue( ViewBoxProperty, value ); }
		}

		public BlurredBackgroundControl()
		{
			InitializeComponent();

			SizeChanged += OnSizeChanged;
		}

		private static void VisualPropertyChanged( DependencyObject sender,
			DependencyPropertyChangedEventArgs e )
		{
			var customer = sender as BlurredBackgroundControl;

			customer?.OnCustomerChanged();
		}

		protected virtual void OnCustomerChanged()
		{
			if ( Visual != null )
				Visual.SizeChanged += OnVisualSizeChanged;
		}

		private void OnSizeChanged( object sender, SizeChangedEventArgs e )
		{
			CalculateViewBox();
		}

		private void OnVisualSizeChanged( object sender, SizeChangedEventArgs e )
		{
			CalculateViewBox();
		}

		private void CalculateViewBox()
		{
			var width = ActualWidth;
			var height = ActualHeight;
			double left = 0;
			double top = 0;

			// With zero width or height, or no Visual, the box stays anchored at (0, 0).
			if ( width != 0 && height != 0 && Visual != null )
			{
				var point = TranslatePoint( new Point( 0, 0 ), Visual );
				left = point.X;
				top = point.Y;
			}

			var viewBox = new Rect( left, top, width, height );

			ViewBox = viewBox;
		}
	}
}
