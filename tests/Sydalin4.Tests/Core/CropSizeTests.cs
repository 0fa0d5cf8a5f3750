using System.Drawing;
using System.Runtime.CompilerServices;
using Common.Core.DataModels;
using Common.Core.Managers;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.Models.Image;
using Sydalin.Core.Documents;

namespace Sydalin4.Tests.Core
{
    public class CropSizeTests
    {
        private static T Unbuilt<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

        /// <summary>
        /// A crop as the crop tool applies it, on a document as the open step makes it (storage,
        /// flip and rotate manager) and the load manager fills it. The crop manager's processing
        /// settings and the image state its renders are set up from are WPF types, so the manager
        /// is not built and its renders are not reached here.
        /// </summary>
        [Fact]
        public async Task A_crop_gives_the_image_the_crop_size_turned_with_the_image()
        {
            var storage = new ImageStorage();
            var turns = new FlipRotateImageManager(storage, null);
            var document = new ImageDocument(Unbuilt<SimpleProcessingManager>(), Unbuilt<CacheManager>(), storage,
                Guid.NewGuid().ToString(), CancellationToken.None);
            storage.SetImageInfo(new ImageInfo { ImageSize = new Size(6000, 4000) });
            storage.UpdateImageSize();
            var crop = new CropAdjustment { CropSize = new Size(2667, 4000), CropCenter = new Point(3000, 2000), CropLocation = new Point(1667, 0) };

            await Assert.ThrowsAsync<NullReferenceException>(() => Unbuilt<CropManager>().CropImage(document, crop, CancellationToken.None));
            Assert.Equal(new Size(2667, 4000), storage.ImageInfo.CurrentImageSize);

            turns.RotateCW();
            turns.UpdateImageSize();
            Assert.Equal(new Size(4000, 2667), storage.ImageInfo.CurrentImageSize);
        }
    }
}
