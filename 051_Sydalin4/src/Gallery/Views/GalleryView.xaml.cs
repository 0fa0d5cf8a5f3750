using System;
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Info.ViewModels;
using Sydalin.DAM.Search.ViewModels;
using Sydalin4.Gallery.ViewModels;

namespace Sydalin4.Gallery.Views
{
    public partial class GalleryView : UserControl
    {
        /// <summary>
        /// The size an image takes in the list, with its margins.
        /// </summary>
        private const double ImageSize = 208;

        private readonly GalleryViewModel _viewModel;

        /// <summary>
        /// The search and the info panel beside the gallery have view models of their own.
        /// </summary>
        public GalleryView(GalleryViewModel viewModel, SearchViewModel searchViewModel, ExifInfoViewModel infoViewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            SearchView.DataContext = searchViewModel;
            InfoPanel.DataContext = infoViewModel;
        }

        /// <summary>
        /// Gives the gallery the rows and columns its navigation moves by.
        /// </summary>
        private void OnImagesSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _viewModel.ColumnsCount = Math.Max(1, (int)((e.NewSize.Width - SystemParameters.VerticalScrollBarWidth) / ImageSize));
            _viewModel.RowsCount = Math.Max(1, (int)(e.NewSize.Height / ImageSize));
        }

        private void OnImagesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ImagesList.SelectedItem != null)
            {
                ImagesList.ScrollIntoView(ImagesList.SelectedItem);
            }
        }
    }
}
