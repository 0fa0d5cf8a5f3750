/*
 * Keeps Geometry set to the outline of Text, rebuilt on each render size change and centred in the
 * new size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UI.Controls
{
	public class GeometryTextBlock : TextBlock
	{
		public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register(
			nameof(Geometry),
			typeof(Geometry),
			typeof(GeometryTextBlock));

		public Geometry Geometry
		{
			get { return (Geometry)GetValue( GeometryProperty ); }
			set { SetValue( GeometryProperty, value ); }
		}

		protected override void OnRenderSizeChanged( SizeChangedInfo sizeInfo )
		{
			base.OnRenderSizeChanged( sizeInfo );

			// Only the outline is used, so the black brush does not affect the result; font
			// stretch is fixed to Normal.
			var text = new FormattedText( Text,
			                              System.Threading.Thread.CurrentThread.CurrentUICulture,
			                              FlowDirection.LeftToRight,
			                              new Typeface( FontFamily, FontStyle, FontWeight, FontStretches.Normal ),
			                              FontSize, Brushes.Black );

			// Example: a width of 100 and a text width of 40 put the text at x 30; text wider than
			// the box gets a negative start.
			var point = new Point( ( sizeInfo.NewSize.Width - text.Width ) / 2,
			                       ( sizeInfo.NewSize.Height - text.Height ) / 2 );

			SetValue( GeometryProperty, text.BuildGeometry( point ) );
		}
	}
}
