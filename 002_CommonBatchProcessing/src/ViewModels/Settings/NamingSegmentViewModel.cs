/*
 * Edits one part of an output file name (a NamingSegment) for a given NamingFormat, exposing its
 * type, value and timestamp format for binding. Changing the type recalculates three visibility
 * flags, so only the input for that type shows. The option lists are built once at construction,
 * while Init(segment) can later rebind to another segment object and announce its properties
 * again. A command rejects any typed text that contains a non-digit.
 */
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Settings;
using Common.MVVM;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Prism.Commands;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class NamingSegmentViewModel : ObservableItem
    {
        private NamingSegment _segment;
        private NamingFormat _format;
        private ObservableCollection<KeyValuePair<NamingType, string>> _namingTypes;
        private ObservableCollection<KeyValuePair<TimestampFormat, string>> _timestampFormats;
        private bool _isCounterVisible;
        private bool _isCustomTextVisible;
        private bool _isTimestampVisible;

        private DelegateCommand<TextCompositionEventArgs> _previewTextInputCommand;

        #region Ctor
        public NamingSegmentViewModel(NamingSegment segment, NamingFormat format)
        {
            // Both fields must be set before Init, which reads them to build the option lists, and
            // before SetVisibility, which reads the segment's type.
            _format = format;
            _segment = segment;
            Init();
            SetVisibility(_segment.Type);
        }
        #endregion

        #region DelegateCommands

        public DelegateCommand<TextCompositionEventArgs> PreviewTextInputCommand =>
            _previewTextInputCommand ?? (_previewTextInputCommand = new DelegateCommand<TextCompositionEventArgs>(CheckInputIsNumeric));

        #endregion

        #region Properties

        public ObservableCollection<KeyValuePair<NamingType, string>> NamingTypes
        {
            get => _namingTypes;
            set
            {
                _namingTypes = value;
                RaisePropertyChanged();
            }
        }
        public NamingType NamingType
        {
            get => _segment.Type;
            set
            {
                _segment.Type = value;
                SetVisibility(_segment.Type);
                RaisePropertyChanged();
                // The segment value is announced again after a type change, so a view bound to it
                // reads it from the segment again.
                RaisePropertyChanged(nameof(SegmentValue));
            }
        }
        public string SegmentValue
        {
            get => _segment.Value;
            set
            {
                _segment.Value = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<KeyValuePair<TimestampFormat, string>> TimestampFormats
        {
            get => _timestampFormats;
            set
            {
                _timestampFormats = value;
                RaisePropertyChanged();
            }
        }

        public TimestampFormat Timestamp
        {
            get => _segment.Timestamp;
            set
            {
                _segment.Timestamp = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(SegmentValue));
            }
        }

        public bool IsCounterVisible
        {
            get => _isCounterVisible;
            set
            {
                _isCounterVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsCustomTextVisible
        {
            get => _isCustomTextVisible;
            set
            {
                _isCustomTextVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsTimestampVisible
        {
            get => _isTimestampVisible;
            set
            {
                _isTimestampVisible = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// All three flags are cleared first, so at most one is true afterwards: Counter turns on
        /// only IsCounterVisible, CustomText only IsCustomTextVisible, and None, FileName or any
        /// other type leaves all three off. Every assignment notifies, because these setters do not
        /// compare against the old value.
        /// </summary>
        public void SetVisibility(NamingType format)
        {
            IsCounterVisible = false;
            IsCustomTextVisible = false;
            IsTimestampVisible = false;
            switch (format)
            {
                case NamingType.None:
                case NamingType.FileName:
                default:
                    break;
                case NamingType.Counter:
                    IsCounterVisible = true;
                    break;
                case NamingType.CustomText:
                    IsCustomTextVisible = true;
                    break;
                case NamingType.Timestamp:
                    IsTimestampVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Swaps in a different segment without rebuilding NamingTypes or TimestampFormats; the
        /// visibility flags notify from their own setters, so only the three segment-backed
        /// properties are raised here.
        /// </summary>
        public NamingSegmentViewModel Init(NamingSegment segment)
        {
            _segment = segment;
            SetVisibility(_segment.Type);

            RaisePropertyChanged(nameof(NamingType));
            RaisePropertyChanged(nameof(Timestamp));
            RaisePropertyChanged(nameof(SegmentValue));

            return this;
        }

        private void Init()
        {
            var types = _segment.GetNamingTypes();
            // For the Base part the first entry of the returned type list is removed, so that
            // option cannot be chosen for the base name.
            if (_format == NamingFormat.Base)
                types.RemoveAt(0);

            NamingTypes = types;
            TimestampFormats = _segment.GetTimestampFormats();
        }

        /// <summary>
        /// Setting Handled to true stops the typed text from reaching the box, which happens when
        /// any character is outside 0-9: '7' passes, while 'a' or '-' is blocked.
        /// </summary>
        private void CheckInputIsNumeric(TextCompositionEventArgs args)
        {
            Regex regex = new Regex("[^0-9]");
            args.Handled = regex.IsMatch(args.Text);

        }
        #endregion
    }
}
