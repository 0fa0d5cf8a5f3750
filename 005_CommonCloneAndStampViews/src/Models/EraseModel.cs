using System;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.CloneAndStamp.Models
{
    /// <summary>
    /// Erase on the open document: entering builds the erase service's brush controller, and each
    /// stroke paints what is to go, ending in the service's "Strokes Finished" step. Leaving erases
    /// what was painted and adds the erased image as a layer ("Erase: Apply"), or frees the erase
    /// processing when nothing was painted.
    /// </summary>
    public class EraseModel : StrokeToolModel
    {
        public EraseModel(IImageViewModel imageViewModel, Func<BrushSettingWrapper> brushSetting)
            : base(imageViewModel, NavigationToViewEnum.Erase, brushSetting)
        {
        }

        protected override async Task PrepareAsync(IImageDocument document)
        {
            await document.EraseService.CreateMiplBrushControllerAsync();
            document.EraseService.SetBrushSetting(BrushSetting);
        }

        protected override bool StartStroke(Point point)
        {
            Document.EraseService.StartBrush();
            Document.EraseService.Stroke(point);
            return true;
        }

        protected override void Stroke(Point point)
        {
            Document.EraseService.Stroke(point);
        }

        protected override void FinishStroke()
        {
            Document.EraseService.FinishBrush();
            Document.EraseService.SaveBrush(Document.CancellationToken);
        }

        protected override void CancelBrush()
        {
            Document.EraseService.CancelBrush();
        }

        protected override async Task ApplyAsync(IImageDocument document)
        {
            var service = document.EraseService;
            if (!service.IsBrushExist())
            {
                await service.CancelEraseAsync();
                return;
            }

            await service.EraseAsync();
            await service.CompleteEraseAsync(document, document.CancellationToken);
            service.SaveHistory(document.CancellationToken);
        }
    }
}
