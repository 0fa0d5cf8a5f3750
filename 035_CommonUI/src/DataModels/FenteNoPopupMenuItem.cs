/*
 * Bindable data for one popup menu entry: a name, a command, three images (Image, ImageOver,
 * ImageSelected) with one shared size, a selected flag and a splitter flag. Only IsSelected goes
 * through ObservableItem's SetProperty; the other setters are plain auto-properties. The
 * constructors fill different subsets of these values, and only the bool overload can make a
 * splitter.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Common.MVVM;

namespace Common.UI.DataModels
{
    public class FenteNoPopupMenuItem : ObservableItem
    {
        /// <summary>
        /// Get-only, so it is set only by the constructor that takes an id and stays null for every
        /// other overload.
        /// </summary>
        public object IdMenuItem { get; }
        public string Name { get; set; }
        public ICommand Command { get; set; }

        public BitmapImage Image { get; set; }
        public BitmapImage ImageOver { get; set; }
        public BitmapImage ImageSelected { get; set; }

        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        private bool _isSplitter;
        /// <summary>
        /// Read-only; only the bool constructor sets it, so an item cannot become a splitter after
        /// creation.
        /// </summary>
        public bool IsSplitter => _isSplitter;

        public FenteNoPopupMenuItem()
        {

        }
        public FenteNoPopupMenuItem(string name, ICommand command)
        {
            Name = name;
            Command = command;
        }
        /// <summary>
        /// Builds an entry with an empty name, no command, no images and zero image size; the flag
        /// alone decides whether it is a splitter.
        /// </summary>
        public FenteNoPopupMenuItem(bool isSplitter)
        {
            _isSplitter = isSplitter;

            Name = string.Empty;
            Command = null;
            Image = null;
            ImageOver = null;
            ImageSelected = null;
            ImageWidth = 0;
            ImageHeight = 0;
            IsSelected = false;
        }
        /// <summary>
        /// The only overload that sets IdMenuItem; it takes one image and leaves ImageOver and
        /// ImageSelected null.
        /// </summary>
        public FenteNoPopupMenuItem(object idMenuItem, string name, ICommand command, BitmapImage image, double widthImage, double heightImage)
        {
            IdMenuItem = idMenuItem;
            Name = name;
            Command = command;
            Image = image;
            ImageWidth = widthImage;
            ImageHeight = heightImage;
        }
        public FenteNoPopupMenuItem(
            string name,
            ICommand command, 
            BitmapImage image, 
            BitmapImage imageOver, 
            BitmapImage imageSelected, 
            double widthImage, 
            double heightImage)
        {
            Name = name;
            Command = command;
            Image = image;
            ImageOver = imageOver;
            ImageSelected = imageSelected;
            ImageWidth = widthImage;
            ImageHeight = heightImage;
        }
        public FenteNoPopupMenuItem(
            string name,
            ICommand command, 
            BitmapImage image, 
            BitmapImage imageOver, 
            BitmapImage imageSelected, 
            double widthImage,
            double heightImage, 
            bool isSelected)
        {
            Name = name;
            Command = command;
            Image = image;
            ImageOver = imageOver;
            ImageSelected = imageSelected;
            ImageWidth = widthImage;
            ImageHeight = heightImage;
            IsSelected = isSelected;
        }
    }
}
