/*
 * Popup menu entry that holds a caption, a command, up to three images with a shared size, a
 * selected flag and a splitter flag. Only IsSelected raises change notifications; later changes to
 * the other properties are not announced to bindings. IdMenuItem is set only by the single-image
 * constructor and IsSplitter only by the bool constructor. Both are read-only afterwards.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Common.MVVM;

namespace Common.UI.DataModels
{
    /// <summary>
    /// Элемент меню для всплывающего окна меню
    /// </summary>
    public class SydalinPopupMenuItem : ObservableItem
    {
        private bool _isSelected;
        private bool _isSplitter;

        public object IdMenuItem { get; }

        public string Name { get; set; }

        public ICommand Command { get; set; }
        /// <summary>
        /// Изображения для элемента меню
        /// </summary>
        public BitmapImage Image { get; set; } // обычное состояние

        public BitmapImage ImageOver { get; set; } // состояние при наведении курсора

        public BitmapImage ImageSelected { get; set; } // состояние при выборе пункта

        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Backed by a field that only the bool constructor sets. Passing false there gives an
        /// empty item that is not a splitter.
        /// </summary>
        public bool IsSplitter => _isSplitter;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SydalinPopupMenuItem()
        {
        }

        public SydalinPopupMenuItem(string name, ICommand command)
        {
            Name = name;
            Command = command;
        }

        public SydalinPopupMenuItem(bool isSplitter)
        {
            // Every other property is set to its empty value, so a splitter has no caption,
            // command or images.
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

        // Создание пункта меню только с одним изображением
        public SydalinPopupMenuItem(object idMenuItem, string name, ICommand command, BitmapImage image, double widthImage, double heightImage)
        {
            IdMenuItem = idMenuItem;
            Name = name;
            Command = command;
            // The hover and selected images stay null for this kind of entry.
            Image = image;
            ImageWidth = widthImage;
            ImageHeight = heightImage;
        }

        // Создание пункта меню с тремя изображениями
        public SydalinPopupMenuItem(string name, ICommand command, BitmapImage image, BitmapImage imageOver,
            BitmapImage imageSelected, double widthImage, double heightImage)
        {
            Name = name;
            Command = command;
            Image = image;
            ImageOver = imageOver;
            ImageSelected = imageSelected;
            ImageWidth = widthImage;
            ImageHeight = heightImage;
        }

        // Создание пункта меню с тремя изображениями и выделением
        public SydalinPopupMenuItem(string name, ICommand command, BitmapImage image, BitmapImage imageOver,
            BitmapImage imageSelected, double widthImage, double heightImage, bool isSelected)
        {
            Name = name;
            Command = command;
            Image = image;
            ImageOver = imageOver;
            ImageSelected = imageSelected;
            ImageWidth = widthImage;
            ImageHeight = heightImage;
            // Only this constructor sets an initial selection; the others leave IsSelected false.
            IsSelected = isSelected;
        }
    }
}
