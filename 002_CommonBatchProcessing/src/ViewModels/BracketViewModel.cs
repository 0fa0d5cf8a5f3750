/*
 * Groups preview images into one bracket, held in an observable collection for binding, while a
 * BracketModel decides whether an image may join. The bracket takes its name from the first image
 * accepted through Add when no name is set yet. ManualAdd applies the model's manual rule and
 * leaves the name alone.
 */
using System.Collections.ObjectModel;
using System.IO;
using Common.BatchProcessing.Models;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels
{
    public class BracketViewModel : ObservableItem
    {
        // Fields
        private ObservableCollection<PreviewViewModel> _images;
        private string _name;

        private BracketModel _model;

        // Constructor
        public BracketViewModel()
        {
            _model = new BracketModel();
            Images = new ObservableCollection<PreviewViewModel>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the collection exists before the first
        /// preview is added.
        /// </summary>
        public BracketViewModel(PreviewViewModel preview) : this()
        {
            _images.Add(preview);
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<PreviewViewModel> Images
        {
            get => _images;
            private set
            {
                _images = value;
                RaisePropertyChanged();
            }
        }

        public bool Add(HDRPreviewViewModel preview)
        {
            bool result = _model.Add(_images, preview);
            if (result && string.IsNullOrEmpty(_name))
            {
                // For example, a preview at D:\shots\IMG_01.CR2 names the bracket IMG_01.CR2. The
                // field is set directly, so no change notification is raised.
                _name = Path.GetFileName(preview.FullName);
            }
            return result;
        }

        public bool ManualAdd(HDRPreviewViewModel preview)
        {
            return _model.ManualAdd(_images, preview);
        }
    }
}
