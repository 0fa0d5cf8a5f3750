/*
 * Exposes the model's latest DocumentShortInfo as a bindable property. The view model creates its
 * own model, which subscribes to document events, and copies each snapshot the model raises into
 * DocumentShortInfo.
 */
using Common.MVVM;
using Common.ShortInfoPanel.DataModels;
using Common.ShortInfoPanel.Models;

namespace Common.ShortInfoPanel.ViewModels
{
    public class ShortInfoPanelViewModel : ObservableItem
    {
        private ShortInfoPanelModel _shortInfoPanelModel;
        private DocumentShortInfo _documentShortInfo;

        public ShortInfoPanelViewModel()
        {
            Init();
        }

        public DocumentShortInfo DocumentShortInfo
        {
            get => _documentShortInfo;
            set
            {
                _documentShortInfo = value;
                // Notifies even when the same reference is set again.
                RaisePropertyChanged(nameof(DocumentShortInfo));
            }
        }

        private void Init()
        {
            _shortInfoPanelModel = new ShortInfoPanelModel();
            _shortInfoPanelModel.DocumentShortInfoChanged += OnDocumentInfoChanged;
        }

        private void OnDocumentInfoChanged(DocumentShortInfo shortInfo)
        {
            DocumentShortInfo = shortInfo;
        }
    }
}
