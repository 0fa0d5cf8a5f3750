/*
 * Builds a gallery preview document over an empty image and inert proxies for its processing,
 * cache and storage, then checks that cleaning it leaves no layers and throws nothing.
 */
using System.Reflection;
using Common.Core.Interfaces;
using Common.Core.Models.Document;
using MiplWrapper;

namespace Sydalin4.Tests.Core
{
    public class GalleryPreviewDocumentTests
    {
        public class Inert : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Value-type returns get their default so the proxy's result can be unboxed; void
                // and reference types get null.
                return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void)
                    ? Activator.CreateInstance(targetMethod.ReturnType)
                    : null;
            }
        }

        [Fact]
        public void Cleaning_a_gallery_preview_document_releases_its_layers_without_throwing()
        {
            var document = new GalleryPreviewImageDocument(new MiplImage(null, null, new List<byte>()),
                DispatchProxy.Create<IProcessingManager, Inert>(), DispatchProxy.Create<ICacheManager, Inert>(),
                DispatchProxy.Create<IImageStorage, Inert>(), "guid", CancellationToken.None);

            document.CleanDocument();

            Assert.Null(document.Layers);
        }
    }
}
