/*
 * Code-behind of the GL image view: it passes the render manager to the embedded GL control and
 * binds the view model as the data context. It also exposes viewbox width and height dependency
 * properties that a part-image size callback fills in.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;


namespace Common.GLImageView.Views
{
	/// <summary>
	/// Interaction logic for GLImageView.xaml
	/// </summary>
	public partial class GLImageView : UserControl, IImageView
	{
		private readonly IImageViewModel _viewModel;

		public GLImageView(IRenderManager renderManager, IImageViewModel viewModel)
		{
			_viewModel = viewModel;
			// Must run before GlImageControl is used, because that named element is created by
			// InitializeComponent.
			InitializeComponent();
            GlImageControl.SetRenderManager(renderManager);
			// Set last, so bindings resolve against the view model once the GL control has its
			// renderer.
			DataContext = viewModel;
		}

		public double ImageViewboxWidth
		{
			get { return (double)GetValue(ImageViewboxWidthProperty); }
			set { SetValue(ImageViewboxWidthProperty, value); }
		}

		public double ImageViewboxHeight
		{
			get { return (double)GetValue(ImageViewboxHeightProperty); }
			set { SetValue(ImageViewboxHeightProperty, value); }
		}

		/// <summary>
		/// Defaults to 0.0 until a size arrives.
		/// </summary>
		public static readonly DependencyProperty ImageViewboxWidthProperty =
			DependencyProperty.Register("ImageViewboxWidth", typeof(double), typeof(GLImageView), new PropertyMetadata(0.0));

		public static readonly DependencyProperty ImageViewboxHeightProperty =
			DependencyProperty.Register("ImageViewboxHeight", typeof(double), typeof(GLImageView), new PropertyMetadata(0.0));

		public static readonly DependencyProperty IsMaskVisibleProperty =
			DependencyProperty.Register("IsMaskVisible", typeof(bool), typeof(GLImageView), new PropertyMetadata(false));

		private void OnPartImageSizeChanged(Size size)
		{
			// Writes the size into both viewbox dependency properties, so bindings on them update.
			SetValue(ImageViewboxWidthProperty, size.Width);
			SetValue(ImageViewboxHeightProperty, size.Height);
		}

		#region Implementation of IImageView

		public IImageViewModel ViewModel
		{
			get { return _viewModel; }
		}

		#endregion
	}
}
