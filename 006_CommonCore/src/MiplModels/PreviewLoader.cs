/*
 * Reads previews and thumbnails through the injected preview reader, passing the monitor's color
 * profile and color context wherever a preview is produced. Each public method catches every
 * exception, including native access violations that the attributes make catchable, logs it and
 * returns null. Callers therefore get null on failure, which differs from a result that holds no
 * data. When the thumbnail reader returns no data, OpenThumbnail falls back to a normal image open
 * through an image reader wrapper resolved from the container.
 */
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Models;
using MiplWrapper;
using Unity;
using System.Windows.Media.Imaging;
using Common.Infrastructure;

namespace Common.Core.MiplModels
{
    public class PreviewLoader : IPreviewLoader
    {
        private readonly IPreviewImageFactory _previewImageFactory;

        private readonly IPreviewReader _reader;

        [InjectionConstructor]
        public PreviewLoader(IPreviewReader reader, IPreviewImageFactory previewImageFactory)
        {
            _previewImageFactory = previewImageFactory;
            _reader = reader.OrThrowIfNull(nameof(reader));
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public IPreviewImage GetPreview(string fileName, Size requestedSize)
        {
            try
            {
                // The preview is requested with the monitor profile and color context, and the
                // reader's result is unwrapped before the factory builds the preview image.
                var res = _reader.GetPreview(fileName, requestedSize, false, MonitorInfo.MiplColorProfile, MonitorInfo.ColorContext);

                return _previewImageFactory.CreatePreview(res.GetData());
            }
            catch (System.Exception e)
            {
                Log.Warning(e);
                return null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public IResult<BitmapFrame> GetPreviewFromImageData(MiplImageData data, Size size)
        {
            try
            {
                // The reader's result is returned unchanged, so it is not unwrapped here.
                return _reader.GetResizedPreviewFromImageData(data, size, MonitorInfo.MiplColorProfile, MonitorInfo.ColorContext);
            }
            catch (System.Exception e)
            {
                Log.Warning(e);
                return null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public IResult<IMiplImage> GetThumbnail(string fileName, string guid, Size requestedSize, ImageOpenFlagWrapper flag)
        {
            try
            {
                return _reader.GetThumbnail(fileName, guid, requestedSize);
            }
            catch (System.Exception e)
            {
                Log.Warning(e);
                return null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag)
        {
            try
            {
                var result = _reader.OpenThumbnail(fileName, requestedSize);

                // When the thumbnail reader returns no data, the image is opened at the requested
                // size through the container-resolved reader instead.
                if(result.GetData() == null)
                {
                    //Fallback miplThumbnail version
                    var opResult = Common.Infrastructure.ApplicationEnvironment.IOContainer.Instance.Resolve<IImageReaderWrapper>().OpenImage(fileName, requestedSize, flag);
                    var res = opResult.GetData();

                    // The opened image is copied into the original result only when loading
                    // reports IR_OK; otherwise the result is returned still empty.
                    if (res != null &&
                        res.LoadResult == MiplReaderErrorCode.IR_OK)
                    {
                        result.SetResult(res.Image);
                    }
                }

                return result;
            }
            catch (System.Exception e)
            {
                Log.Warning(e);
                return null;
            }
        }
    }
}
