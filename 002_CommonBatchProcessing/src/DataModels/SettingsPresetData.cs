/*
 * Observable preset entry whose Name, Exist and Selected setters each raise a change notification,
 * even when the value is unchanged.
 */
using System;
using Common.MVVM;

namespace Common.BatchProcessing.DataModels
{
    public class SettingsPresetData : ObservableItem
    {
        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                // Trim removes the listed characters only at the ends, so '*My/Preset?' becomes
                // 'My/Preset'; a null name throws.
                _name = value.Trim('~', '#', '%', '&', '*', '{', '}', '\\', ':', '<', '>', '?', '/', '+', '|', '\"');
                RaisePropertyChanged();
            }
        }

        private bool _exist;

        public bool Exist
        {
            get => _exist;
            set
            {
                _exist = value;
                RaisePropertyChanged();
            }
        }

        private bool _selected;

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged();
            }
        }
    }
}
