using System;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Common.CloneAndStamp.Models
{
    /// <summary>
    /// Clone and stamp on the open document: entering prepares the image as a layer of its own
    /// with the clone and stamp service's controller on it. The first click on the image sets the
    /// clone source; each later stroke stamps from it, the first stroke setting where the source
    /// lands. Leaving puts what was stamped over the current layer as one history step
    /// ("Clone And Stamp: Apply"), or drops the prepared layer when nothing was stamped.
    /// </summary>
    public class CloneAndStampModel : StrokeToolModel
    {
        private uint _layerID;
        private bool _isClonePointSet;
        private bool _isStamped;

        public CloneAndStampModel(IImageViewModel imageViewModel, Func<BrushSettingWrapper> brushSetting)
            : base(imageViewModel, NavigationToViewEnum.CloneStamp, brushSetting)
        {
        }

        protected override async Task PrepareAsync(IImageDocument document)
        {
            _layerID = document.CurrentLayer.ID;
            var cloneAndStampLayerID = await document.LayersService.PrepareCloneAndStampAsync(document, _layerID, document.CancellationToken);
            await document.CloneAndStampService.CreateMiplCloneAndStampControllerAsync(cloneAndStampLayerID);
            document.CloneAndStampService.SetBrushSetting(BrushSetting);
        }

        protected override bool StartStroke(Point point)
        {
            var service = Document.CloneAndStampService;
            if (!_isClonePointSet)
            {
                service.SetClonePoint(point);
                _isClonePointSet = true;
                return false;
            }

            if (!_isStamped)
            {
                service.SetStampPoint(point);
            }

            service.StartBrush();
            service.Stroke(point);
            return true;
        }

        protected override void Stroke(Point point)
        {
            Document.CloneAndStampService.Stroke(point);
        }

        protected override void FinishStroke()
        {
            Document.CloneAndStampService.FinishBrush(null);
            _isStamped = true;
        }

        protected override void CancelBrush()
        {
            Document.CloneAndStampService.CancelBrush();
        }

        /// <summary>
        /// The layer the result goes after is the one the tool was entered on: the prepared layer
        /// is removed before the result is added.
        /// </summary>
        protected override Task ApplyAsync(IImageDocument document)
        {
            return _isStamped
                ? document.LayersService.CompleteCloneAndStampAsync(document, _layerID, "Clone & Stamp".Translate(), document.CancellationToken)
                : document.LayersService.CancelCloneAndStampAsync(document, _layerID, document.CancellationToken);
        }
    }
}
