/*
 * A delayed busy indicator: IsProcessingInfoVisible is the requested state and
 * ActualIsProcessingInfoVisible is the shown state, which only two DispatcherTimers change. A
 * request to show starts the 300 ms show-up timer, and its tick stops both timers, resets the text
 * and sets the shown state to true. A request to hide stops the show-up timer, so a request
 * shorter than 300 ms never shows anything, and starts the 600 ms stay-visible timer unless it is
 * already running; that timer's tick stops both timers and clears the shown state. Init creates
 * the timers, so it must run before a property callback reaches them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.ImageView.UserControls
{
    public partial class ProcessingInfo
    {
        #region Variables

        /// <summary>
        /// As DispatcherTimers, both tick on the dispatcher of the thread that created them in the
        /// constructor, which is the thread owning this control.
        /// </summary>
        private DispatcherTimer _showUpTimer;
        private DispatcherTimer _stayVisibleTimer;

        private readonly TimeSpan ShowUpTimeout = TimeSpan.FromMilliseconds(300);
        private readonly TimeSpan StayVisibleTimeout = TimeSpan.FromMilliseconds(600);

        /// <summary>
        /// Static, so Translate runs once, when the type is initialized; the result is both the
        /// text's default value and the text ShowProcessingInfo restores each time it shows.
        /// </summary>
        private static readonly string ImageProcessingText = Localizer.Helpers.TranslatorExtension.Translate("Image Processing...");

        #endregion Variables

        #region Properties and fields

        public static readonly DependencyProperty ProcessingInfoTextProperty =
            DependencyProperty.Register(
                "ProcessingInfoText",
                typeof(string),
                typeof(ProcessingInfo),
                new UIPropertyMetadata(ImageProcessingText, OnProcessingInfoTextChanged));

        public static readonly DependencyProperty IsProcessingInfoVisibleProperty =
            DependencyProperty.Register(
                "IsProcessingInfoVisible",
                typeof(bool),
                typeof(ProcessingInfo),
                new UIPropertyMetadata(false, OnIsProcessingInfoVisibleChanged));

        /// <summary>
        /// Within this class only the timer ticks change this value; the private setter keeps the
        /// wrapper property read-only from outside.
        /// </summary>
        public static readonly DependencyProperty ActualIsProcessingInfoVisibleProperty =
            DependencyProperty.Register(
                "ActualIsProcessingInfoVisible",
                typeof(bool),
                typeof(ProcessingInfo),
                new UIPropertyMetadata(false));

        public string ProcessingInfoText
        {
            get => (string)GetValue(ProcessingInfoTextProperty);
            set => SetValue(ProcessingInfoTextProperty, value);
        }

        public bool IsProcessingInfoVisible
        {
            get => (bool)GetValue(IsProcessingInfoVisibleProperty);
            set => SetValue(IsProcessingInfoVisibleProperty, value);
        }

        public bool ActualIsProcessingInfoVisible
        {
            get => (bool)GetValue(ActualIsProcessingInfoVisibleProperty);
            private set => SetValue(ActualIsProcessingInfoVisibleProperty, value);
        }

        #endregion Properties and fields

        #region Constructors

        public ProcessingInfo()
        {
            InitializeComponent();

            Init();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Changing the text starts the show-up delay only while IsProcessingInfoVisible is true.
        /// </summary>
        private static void OnProcessingInfoTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var processingInfo = d as ProcessingInfo;
            if (processingInfo.IsProcessingInfoVisible)
                processingInfo.StartShowUp();
        }

        /// <summary>
        /// Dependency property callbacks run only when the value actually changes, so setting true
        /// twice starts the show-up path only once.
        /// </summary>
        private static void OnIsProcessingInfoVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var processingInfo = d as ProcessingInfo;
            if ((bool)e.NewValue)
            {
                processingInfo.StartShowUp();
            }
            else
            {
                processingInfo.StartHide();
            }
        }

        #endregion Events

        #region Methods

        private void Init()
        {
            _showUpTimer = new DispatcherTimer();
            _showUpTimer.Interval = ShowUpTimeout;
            _showUpTimer.Tick += ShowUpTimerTick;

            _stayVisibleTimer = new DispatcherTimer();
            _stayVisibleTimer.Interval = StayVisibleTimeout;
            _stayVisibleTimer.Tick += StayVisibleTimerTick;
        }

        private void ShowUpTimerTick(object sender, EventArgs e)
        {
            _showUpTimer.Stop();
            _stayVisibleTimer.Stop();
            ShowProcessingInfo();
        }

        private void StayVisibleTimerTick(object sender, EventArgs e)
        {
            _showUpTimer.Stop();
            _stayVisibleTimer.Stop();
            HideProcessingInfo();
        }

        private void StartShowUp()
        {
            // The guard leaves a running show-up delay as it is, so a text change or a repeated
            // request does not postpone the display.
            if (!_showUpTimer.IsEnabled)
                _showUpTimer.Start();
        }

        private void StartHide()
        {
            // Called only from the visibility callback with the new value false, so in these calls
            // this condition holds and the show-up timer stops; the second condition then reduces
            // to the stay-visible timer not running.
            if (!IsProcessingInfoVisible)
                _showUpTimer.Stop();

            if (IsProcessingInfoVisible || !_stayVisibleTimer.IsEnabled)
                _stayVisibleTimer.Start();
        }

        private void ShowProcessingInfo()
        {
            if (ActualIsProcessingInfoVisible)
            {
                return;
            }
            // SetCurrentValue changes the text without replacing a binding or local value. If the
            // text differs, OnProcessingInfoTextChanged runs and, while the info is still
            // requested, starts the show-up timer again. That timer's next tick finds the info
            // already shown and returns early.
            SetCurrentValue(ProcessingInfoTextProperty, ImageProcessingText);
            SetValue(ActualIsProcessingInfoVisibleProperty, true);
        }

        private void HideProcessingInfo()
        {
            SetValue(ActualIsProcessingInfoVisibleProperty, false);
        }

        #endregion Methods
    }
}
