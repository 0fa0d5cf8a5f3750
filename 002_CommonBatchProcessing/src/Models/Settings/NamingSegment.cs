/*
 * One segment of an output file name (prefix, base or suffix), holding a type and the text it
 * currently contributes. Setting Type recomputes the text for that type. Setting Value is accepted
 * only for counter, custom-text and file-name segments, and a counter parses the text into its
 * number. Timestamp text is taken from the clock when the type or format is set, not when a file
 * is named.
 */
using Common.BatchProcessing.Enums;
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common.BatchProcessing.Models.Settings
{
    [Serializable]
    public class NamingSegment
    {
        private NamingType _type;
        private TimestampFormat _timestamp;
        private string _value;
        /// <summary>
        /// Current counter number, kept alongside _value so IncrementCounter can step from it.
        /// </summary>
        private int _counter;

        /// <summary>
        /// Only the fields are set here, so Value stays null until Type or Value is assigned.
        /// </summary>
        public NamingSegment()
        {
            _type = NamingType.None;
            _timestamp = TimestampFormat.ddmmyyyy;
        }

        public NamingType Type
        {
            get
            {
                return _type;
            }
            // Only a real change triggers SetValue, so assigning the same type keeps a running
            // counter instead of resetting it to 1.
            set
            {
                if (_type != value)
                {
                    _type = value;

                    SetValue(_type);
                }
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            // Comparison is against the current text, and the stored result may differ from what
            // was passed in: a counter given "abc" stores "1".
            set
            {
                if (_value != value)
                {
                    SetValue(value);
                }
            }
        }

        public TimestampFormat Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;

                    // Only a Timestamp segment takes the date text; other types keep their value.
                    if (_type == NamingType.Timestamp) SetValue(_timestamp);
                }
            }
        }

        /// <summary>
        /// Steps from the current number whatever the segment's type, for example counter 1 becomes
        /// 2 and Value becomes "2".
        /// </summary>
        public void IncrementCounter()
        {
            _counter++;
            _value = _counter.ToString();
        }

        /// <summary>
        /// Choices in display order, each pairing a NamingType with its translated label.
        /// </summary>
        public ObservableCollection<KeyValuePair<NamingType, string>> GetNamingTypes()
        {
            return new ObservableCollection<KeyValuePair<NamingType, string>>
            {
                KeyValuePair.Create(NamingType.None, TranslatorExtension.Translate("None")),
                KeyValuePair.Create(NamingType.Counter, TranslatorExtension.Translate("Counter")),
                KeyValuePair.Create(NamingType.CustomText, TranslatorExtension.Translate("Custom Text")),
                KeyValuePair.Create(NamingType.FileName, TranslatorExtension.Translate("File Name")),
                KeyValuePair.Create(NamingType.Timestamp, TranslatorExtension.Translate("Timestamp"))
            };
        }

        public ObservableCollection<KeyValuePair<TimestampFormat, string>> GetTimestampFormats()
        {
            return new ObservableCollection<KeyValuePair<TimestampFormat, string>>
            {
                KeyValuePair.Create(TimestampFormat.ddmmyyyy, TranslatorExtension.Translate("DDMMYYYY")),
                KeyValuePair.Create(TimestampFormat.dd_mm_yyyy, TranslatorExtension.Translate("DD_MM_YYYY")),
                KeyValuePair.Create(TimestampFormat.mmddyyyy, TranslatorExtension.Translate("MMDDYYYY")),
                KeyValuePair.Create(TimestampFormat.mm_dd_yyyy, TranslatorExtension.Translate("MM_DD_YYYY"))
            };
        }

        /// <summary>
        /// Recomputes the text after a type change: None clears it, Timestamp formats the current
        /// date, and Counter restarts at 1.
        /// </summary>
        private void SetValue(NamingType type)
        {
            switch (type)
            {
                case NamingType.None:
                    _value = string.Empty;
                    break;
                case NamingType.Timestamp:
                    SetValue(_timestamp);
                    break;
                case NamingType.Counter:
                    _counter = 1;
                    _value = _counter.ToString();
                    break;
                case NamingType.CustomText:
                // Custom text and file name keep whatever text was already there.
                case NamingType.FileName:
                    break;
            }
        }

        /// <summary>
        /// Applies typed text according to the current type; None and Timestamp ignore it.
        /// </summary>
        private void SetValue(string val)
        {
            switch (_type)
            {
                case NamingType.Counter:
                    // Text that does not parse as an integer restarts the counter at 1, so "7"
                    // gives 7 and "x" gives 1.
                    if(int.TryParse(val, out int counter))
                    {
                        _counter = counter;
                    }
                    else
                    {
                        _counter = 1;
                    }

                    _value = _counter.ToString();
                    break;
                case NamingType.CustomText:
                case NamingType.FileName:
                    _value = val;
                    break;
            }
        }

        /// <summary>
        /// Formats today's date with day, month and four-digit year, in the order and with the
        /// underscores the format names.
        /// </summary>
        private void SetValue(TimestampFormat timestamp)
        {
            switch (timestamp)
            {
                case TimestampFormat.ddmmyyyy:
                    _value = DateTime.Now.ToString("ddMMyyyy");
                    break;
                case TimestampFormat.mmddyyyy:
                    _value = DateTime.Now.ToString("MMddyyyy");
                    break;
                case TimestampFormat.dd_mm_yyyy:
                    _value = DateTime.Now.ToString("dd_MM_yyyy");
                    break;
                case TimestampFormat.mm_dd_yyyy:
                    _value = DateTime.Now.ToString("MM_dd_yyyy");
                    break;
                // An unknown format gives empty text.
                default:
                    _value = string.Empty;
                    break;
            }
        }
    }
}
