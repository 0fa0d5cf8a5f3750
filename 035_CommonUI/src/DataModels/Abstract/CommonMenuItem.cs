/*
 * Base view model for menu entries: it holds the caption, the click command, optional mouse and
 * submenu commands, image data, a checked flag and nested Children. Every constructor chains down
 * to the parameterless one, so dependency injection into the instance runs before any caption,
 * command or data is assigned. Setters that feed computed flags also raise change notifications
 * for those flags. UpdateIsChecked and Uncheck walk the Children, and Dispose releases the item's
 * references after disposing its children.
 */
using System;
using Prism.Commands;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.UI.Colors;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;
using System.Collections.ObjectModel;
using Unity;

namespace Common.UI.DataModels.Abstract
{
    public abstract class CommonMenuItem : ObservableItem, ICommonMenuItem, IDisposable
    {
        /// <summary>
        /// One brush, created once and shared by every item as its initial ForegroundColor.
        /// </summary>
        private static readonly SolidColorBrush _defaultForeground = ColorsConverter.FromHex("#FFFFFF");

        private bool _isChecked;
        private bool _canDelete;

        private string _name;
        private string _inputGestureText;
        private string _automationID;
        private string _secondaryText;
        private bool _isShowLock;

        private ObservableCollection<ICommonMenuItem> _children;

        protected CommonMenuItem()
        {
            // Unity's BuildUp fills the properties marked [Dependency] on the runtime type, which
            // is how subclasses such as MembershipMenuItem receive their services.
            IOContainer.Instance.BuildUp(GetType(), this);
        }

        protected CommonMenuItem(string name) : this()
        {
            Name = name;
        }

        protected CommonMenuItem(string name, DelegateCommandBase command) : this(name)
        {
            Command = command;
        }

        protected CommonMenuItem(string name, DelegateCommandBase command, string inputGestureText) : this(name, command)
        {
            InputGestureText = inputGestureText;
        }

        protected CommonMenuItem(object itemData, string name) : this(name)
        {
            ItemData = itemData;
        }

        protected CommonMenuItem(object itemData, string name, DelegateCommandBase command) : this(name, command)
        {
            ItemData = itemData;
        }

        protected CommonMenuItem(object parentItemData, object itemData, string name, DelegateCommandBase command) : this(name, command)
        {
            ItemData = itemData;
            ParentItemData = parentItemData;
        }

        protected CommonMenuItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand) : this(itemData, name, command)
        {
            MouseEnterCommand = onMouseEnterCommand;
        }

        protected CommonMenuItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand, ICommand onMouseLeaveCommand) : this(itemData, name, command)
        {
            MouseEnterCommand = onMouseEnterCommand;
            MouseLeaveCommand = onMouseLeaveCommand;
        }

        protected CommonMenuItem(object itemData, string name, DelegateCommandBase command, BitmapImage image, double imageWidth, double imageHeight) : this(itemData, name, command)
        {
            // Freezing makes the bitmap read-only so that it can be shared between threads. An
            // image that cannot freeze is stored as it is.
            if (image != null && image.CanFreeze)
            {
                image.Freeze();
            }

            Image = image;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
        }
        protected CommonMenuItem(object parentItemData, object itemData, string name, DelegateCommandBase command, FrameworkElement imageControl) : this(parentItemData, itemData, name, command)
        {
            ImageControl = imageControl;
        }

        protected CommonMenuItem(object itemData, string name, DelegateCommandBase command, FrameworkElement imageControl) : this(itemData, name, command)
        {
            ImageControl = imageControl;
        }

        /// <summary>
        /// Payload compared with the selected value when the checked state is updated, both here
        /// and in the selectable collections.
        /// </summary>
        public object ItemData { get; set; }
        public object ParentItemData { get; set; }

        public ICommand MouseEnterCommand { get; set; }

        public ICommand MouseLeaveCommand { get; set; }

        /// <summary>
        /// Kept as DelegateCommandBase rather than ICommand so that RaiseCanExecuteChanged can be
        /// called on it.
        /// </summary>
        public DelegateCommandBase Command { get; set; }

        public ICommand DeleteCommand { get; set; }
        public ICommand SubmenuClosedCommand { get; set; }
        public ICommand SubmenuMouseEnterCommand { get; set; }
        public ICommand SubmenuMouseLeaveCommand { get; set; }

        public BitmapImage Image { get; set; }
        public double ImageWidth { get; set; }
        public SolidColorBrush HoverBackgroundColor { get; set; }
        /// <summary>
        /// Makes bound controls re-query CanExecute on Command. It does nothing when no command is
        /// set.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            Command?.RaiseCanExecuteChanged();
        }
        public double ImageHeight { get; set; }

        public bool HasInputGestureText => !string.IsNullOrEmpty(InputGestureText);

        public FrameworkElement ImageControl { get; private set; }

        public ObservableCollection<ICommonMenuItem> Children
        {
            get => _children;
            // SetProperty reports whether the value really changed, and only then is HasSubItems
            // announced, because bindings cannot see that computed flag change by themselves.
            set { if (SetProperty(ref _children, value)) RaisePropertyChanged(nameof(HasSubItems)); }
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public bool CanDelete
        {
            get => _canDelete;
            set => SetProperty(ref _canDelete, value);
        }

        public string InputGestureText
        {
            get => _inputGestureText;
            set {
                // HasInputGestureText is computed, so its notification is raised here whenever the
                // text actually changes.
                if (SetProperty(ref _inputGestureText, value)) RaisePropertyChanged(nameof(HasInputGestureText));
            }
        }

        public string AutomationID
        {
            get => _automationID;
            set => SetProperty(ref _automationID, value);
        }

        /// <summary>
        /// Выводит вторичный текст во второй ячейки элемента меню
        /// </summary>
        public string SecondaryText
        {
            get => _secondaryText;
            set => SetProperty(ref _secondaryText, value);
        }

        /// <summary>
        /// Показывает элемент иконки слева от основного текста - для платных элементов
        /// </summary>
        public virtual bool IsShowLock
        {
            get => _isShowLock;
            set => SetProperty(ref _isShowLock, value);
        }

        /// <summary>
        /// True only for a non-null collection with at least one entry. Adding to an existing
        /// collection raises no notification for this flag.
        /// </summary>
        public bool HasSubItems => Children != null && Children.Count > 0;

        public SolidColorBrush ForegroundColor { get; set; } = _defaultForeground;

        /// <summary>
        /// Checks this item when ItemData.Equals(data) is true, and unchecks it otherwise or when
        /// ItemData is null. The same rule is applied down through the children. The result is this
        /// item's own state, not whether a child matched.
        /// </summary>
        public bool UpdateIsChecked(object data)
        {
            IsChecked = (ItemData?.Equals(data)).GetValueOrDefault();
            Children.ForEachNullSafe(child => child.UpdateIsChecked(data));
            return IsChecked;
        }

        /// <summary>
        /// Clears the flag on this item and its direct children only, so grandchildren keep their
        /// state.
        /// </summary>
        public void Uncheck()
        {
            IsChecked = false;
            Children.ForEachNullSafe(child => child.IsChecked = false);
        }

        /// <summary>
        /// Disposes the children first, then drops the references to images, commands and data;
        /// going through the InputGestureText setter also raises HasInputGestureText. Name,
        /// Children and the submenu commands are left as they are.
        /// </summary>
        public void Dispose()
        {
            Children?.ForEachNullSafe(x => x.Dispose());

            Image = null;
            ImageControl = null;
            MouseEnterCommand = null;
            MouseLeaveCommand = null;
            DeleteCommand = null;
            ItemData = null;
            Command = null;
            InputGestureText = null;

            GC.SuppressFinalize(this);
        }
    }
}
