/*
 * Read-only payload pairing the selected image model with an optional preview, which defaults to
 * null. BlackListManager reads it null-safely.
 */
using Common.Core.Images.Base;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.DataModels
{
    public class SelectedImageChangedParameters
    {
        public IDAMImageModel SelectedModel { get; }

        public IPreviewImage CurrentPreview { get; }

        public SelectedImageChangedParameters(IDAMImageModel selectedModel, IPreviewImage currentPreview = null)
        {
            SelectedModel = selectedModel;
            CurrentPreview = currentPreview;
        }
    }
}
