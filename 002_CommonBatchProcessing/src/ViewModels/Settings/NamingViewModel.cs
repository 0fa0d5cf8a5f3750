/*
 * Drives the output naming settings: a prefix, a base and a suffix part, each edited through its
 * own NamingSegmentViewModel, plus letter case, export folder and the overwrite choice. The
 * constructor keeps the name and extension of a first file only to build the example name, and it
 * loads the letter case list once. Init(settings) must then be called to attach a NamingSettings
 * object, because the settings-backed properties read it directly. Any change in a segment, the
 * letter case or the selected format raises ExampleFileName again, so the preview follows every
 * edit.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Helpers;
using Common.BatchProcessing.Models.Settings;
using Common.MVVM;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Common.Localizer.Helpers;
using System.Windows.Forms;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class NamingViewModel : ObservableItem
    {
        private NamingSettings _settings;
        private NamingModel _model;
        private NamingSegmentViewModel _prefix;
        private NamingSegmentViewModel _base;
        private NamingSegmentViewModel _suffix;

        private ObservableCollection<KeyValuePair<NamingLetterCase, string>> _namingLetterCases;

        private NamingFormat _namingFormat;

        private string _fileName;
        private string _fileExt;

        private DelegateCommand _browseCommand;

        #region Ctor
        public NamingViewModel(string firstFileName)
        {
            _model = new NamingModel();

            // The model splits the first file into name and extension; ExampleFileName passes only
            // the name through the settings and appends the extension unchanged.
            _fileName = _model.GetFileName(firstFileName);
            _fileExt = _model.GetExtension(firstFileName);

            this.Init();
        }
        #endregion

        #region DelegateCommands

        public DelegateCommand BrowseCommand => _browseCommand ?? (_browseCommand = new DelegateCommand(Browse));

        #endregion

        #region Properties

        public NamingFormat NamingFormat
        {
            get => _namingFormat;
            set
            {
                _namingFormat = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ExampleFileName));
                // Only the segment that matches the new format has its visibility refreshed; for
                // Prefix, Base or Suffix that segment must already exist, so Init(settings) has to
                // run before those formats are chosen.
                RefreshVisibility(_namingFormat);
            }
        }
        public NamingSegmentViewModel Prefix
        {
            get => _prefix;
            set
            {
                _prefix = value;
                RaisePropertyChanged();
            }
        }

        public NamingSegmentViewModel Base
        {
            get => _base;
            set
            {
                _base = value;
                RaisePropertyChanged();
            }
        }

        public NamingSegmentViewModel Suffix
        {
            get => _suffix;
            set
            {
                _suffix = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<KeyValuePair<NamingLetterCase, string>> NamingLetterCases
        {
            get => _namingLetterCases;
            set
            {
                _namingLetterCases = value;
                RaisePropertyChanged();
            }
        }

        public NamingLetterCase LetterCase
        {
            get => _settings.LetterCase;
            set
            {
                _settings.LetterCase = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ExampleFileName));
            }
        }

        public string ExportDirectory
        {
            get => _settings.ExportDirectory;
            set
            {
                _settings.ExportDirectory = value;
                RaisePropertyChanged();
            }
        }

        public bool IsOverwrite
        {
            get => _settings.IsOverwriteWithoutWarning;
            set
            {
                _settings.IsOverwriteWithoutWarning = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Built on every read: the translated label, a space, the name the settings produce from
        /// the first file's name, then the stored extension.
        /// </summary>
        public string ExampleFileName => "Example:".Translate() + " " + _settings.GetExampleName(_fileName) + _fileExt;

        #endregion

        #region Methods

        /// <summary>
        /// The three settings-backed properties are raised before the segments are rebuilt. Then
        /// each new segment's PropertyChanged is hooked, so a change to any part refreshes the
        /// example name.
        /// </summary>
        public NamingViewModel Init(NamingSettings settings)
        {
            _settings = settings;

            RaisePropertyChanged(nameof(LetterCase));
            RaisePropertyChanged(nameof(ExportDirectory));
            RaisePropertyChanged(nameof(IsOverwrite));

            Prefix = new NamingSegmentViewModel(settings.Prefix, NamingFormat.Prefix);
            Base = new NamingSegmentViewModel(settings.Base, NamingFormat.Base);
            Suffix = new NamingSegmentViewModel(settings.Suffix, NamingFormat.Suffix);

            Prefix.PropertyChanged += NamingSegmentPropertyChanged;
            Base.PropertyChanged += NamingSegmentPropertyChanged;
            Suffix.PropertyChanged += NamingSegmentPropertyChanged;

            // Brings the current format's segment flags in line with its type; the other segments
            // keep the flags their constructors set.
            RefreshVisibility(_namingFormat);

            return this;
        }

        private void NamingSegmentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ExampleFileName));
        }

        private void Init()
        {
            NamingLetterCases = _model.GetNamingLetterCases();
        }

        /// <summary>
        /// The WinForms folder dialog is disposed when the block ends. The export directory changes
        /// only when the dialog returns OK and the model accepts the path, so a cancel or a
        /// rejected folder keeps the old value.
        /// </summary>
        private void Browse()
        {
            using (var folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!_model.ValidateDirectory(folderDialog.SelectedPath))
                        return;

                    ExportDirectory = folderDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// None, LetterCase, Directory and any other format touch no segment.
        /// </summary>
        private void RefreshVisibility(NamingFormat format)
        {
            switch (format)
            {
                case NamingFormat.None:
                case NamingFormat.LetterCase:
                case NamingFormat.Directory:
                default:
                    break;
                case NamingFormat.Prefix:
                    Prefix.SetVisibility(Prefix.NamingType);
                    break;
                case NamingFormat.Base:
                    Base.SetVisibility(Base.NamingType);
                    break;
                case NamingFormat.Suffix:
                    Suffix.SetVisibility(Suffix.NamingType);
                    break;
            }
        }
        #endregion
    }
}
