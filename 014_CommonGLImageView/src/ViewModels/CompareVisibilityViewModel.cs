/*
 * Switches between three visibility layouts of the image view. The default layout shows only the
 * processed image. Compare shows the processed image, the original and the splitter. Quick compare
 * shows only the original. The model's two events drive the switch. Quick compare remembers
 * whether the splitter was shown, so that ending it returns to compare or to the default layout.
 */
using Prism.Events;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.MVVM;


namespace Common.GLImageView.ViewModels
{
	public class CompareVisibilityViewModel : ObservableItem, ICompareVisibilityViewModel
	{
		/// <summary>
		/// Created in the constructor and subscribed to by Init for the object's whole lifetime.
		/// </summary>
		private CompareVisibilityModel _compareVisibilityModel;

		public CompareVisibilityViewModel(IRenderManager renderManager, IEventAggregator eventAggregator)
		{
			_compareVisibilityModel = new CompareVisibilityModel(renderManager, eventAggregator);
			Init();
		}

		bool _originalImageIsVisible;
		public bool OriginalImageIsVisible
		{
			get { return _originalImageIsVisible; }
			set
			{
				if (_originalImageIsVisible != value)
				{
					_originalImageIsVisible = value;
					RaisePropertyChanged(nameof(OriginalImageIsVisible));
				}
			}
		}

		bool _imageIsVisible;
		public bool ImageIsVisible
		{
			get { return _imageIsVisible; }
			set
			{
				if (_imageIsVisible != value)
				{
					_imageIsVisible = value;
					RaisePropertyChanged(nameof(ImageIsVisible));
				}
			}
		}

		bool _splitterImageIsVisible;
		public bool SplitterImageIsVisible
		{
			get { return _splitterImageIsVisible; }
			set
			{
				if (_splitterImageIsVisible != value)
				{
					_splitterImageIsVisible = value;
					RaisePropertyChanged(nameof(SplitterImageIsVisible));
				}
			}
		}

		/// <summary>
		/// Splitter visibility saved when quick compare begins, read when it ends.
		/// </summary>
		bool _splitterImageIsVisibleBeforeQuickCompare;
		/// <summary>
		/// True between SetQuickCompareVisibility and RemoveQuickCompareVisibility.
		/// </summary>
		bool _isQuickCompareActivate;

		public void LoadControlSettings(IControlSettings controlSettings)
		{
			_compareVisibilityModel.LoadModel(controlSettings);
		}

		public void ResetControlSettings()
		{
			_compareVisibilityModel.UnloadModel();
		}

		public void SetDefaultVisibility()
		{
			SplitterImageIsVisible = false;
			OriginalImageIsVisible = false;
			ImageIsVisible = true;
		}

		public void SetQuickCompareVisibility()
		{
			// Repeated activation is ignored: otherwise the second call would save the already
			// hidden splitter (false) and ending quick compare would drop back to the default
			// layout instead of compare.
			if (_isQuickCompareActivate)
			{
				return;
			}

			_splitterImageIsVisibleBeforeQuickCompare = SplitterImageIsVisible;
			SplitterImageIsVisible = false;
			OriginalImageIsVisible = true;
			ImageIsVisible = false;
			_isQuickCompareActivate = true;
		}

		public void RemoveQuickCompareVisibility()
		{
			// Example: compare on, quick compare on saves true, quick compare off calls
			// SetCompareVisibility.
			if (_splitterImageIsVisibleBeforeQuickCompare)
			{
				SetCompareVisibility();
			}
			else
			{
				SetDefaultVisibility();
			}

			_isQuickCompareActivate = false;
		}

		public void SetCompareVisibility()
		{
			SplitterImageIsVisible = true;
			OriginalImageIsVisible = true;
			ImageIsVisible = true;
		}

		void Init()
		{
			_compareVisibilityModel.CompareVisibilityChanged += OnModelCompareVisibilityChanged;
			_compareVisibilityModel.QuickCompareVisibilityChanged += OnModelQuickCompareVisibilityChanged;
			// Starts in the default layout before any model event arrives.
			SetDefaultVisibility();
		}

		void OnModelCompareVisibilityChanged(bool isVisible)
		{
			if (isVisible)
			{
				SetCompareVisibility();
			}
			else
			{
				SetDefaultVisibility();
			}
		}

		void OnModelQuickCompareVisibilityChanged(bool isVisible)
		{
			if (isVisible)
			{
				SetQuickCompareVisibility();
			}
			else
			{
				RemoveQuickCompareVisibility();
			}
		}
	}
}
