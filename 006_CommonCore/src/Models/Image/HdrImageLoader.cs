/*
 * Merges a list of image paths into one HDR image through HdrWrapper, then describes the merged
 * result. LoadImage must run before CreateImageInfo, because it stores the path list that
 * CreateImageInfo reads. Image and MiddleImage are read from the wrapper after the merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Unity;

namespace Common.Core.Models.Image
{
    public class HdrImageLoader
    {
        private List<KeyValuePair<string, float>> _paths;
        private readonly HdrWrapper _hdrWrapper;

        public MiplWrapper.IMiplImage Image => _hdrWrapper.MiplImage;

        public MiplWrapper.MiplImageData MiddleImage => _hdrWrapper.MiplMiddle;

        [InjectionConstructor]
        public HdrImageLoader(MiplWrapper.IResultFactory factory, MiplWrapper.IConvertImageHelper helper, IExifLoader exifLoader)
        {
            _hdrWrapper = new HdrWrapper(factory, helper, exifLoader);
        }

        public void LoadImage(List<KeyValuePair<string, float>> paths, MiplWrapper.HDRSettingWrapper settings, Action<int> makeHDRStatus)
        {
            _paths = paths;
            // The handler stays subscribed after this call returns, and each further LoadImage
            // call adds one more subscription.
            _hdrWrapper.MakeHDRStatus += makeHDRStatus;
            // The caller's fullOpen value is overwritten with false before merging, and only the
            // path strings reach MakeHDR.
            settings.fullOpen = false;
            _hdrWrapper.MakeHDR(paths.Select(item => item.Key).ToArray(), settings);
        }

        public Common.Core.DataModels.ImageInfo CreateImageInfo(CancellationToken token)
        {
            var imageInfoModel = new ImageInfoModel();
            var imageInfo = imageInfoModel.GetImageInfo(_paths, Image, token);
            // A single non-empty path takes its color depth from the wrapper, two or more paths
            // report 32, and an empty list keeps the depth that GetImageInfo set.
            if (_paths.Count > 0)
            {
                if (_paths.Count == 1)
                {
                    if (!string.IsNullOrEmpty(_paths.FirstOrDefault().Key))
                    {
                        imageInfo.ColorDepth = _hdrWrapper.GetColorDepth(_paths.FirstOrDefault().Key);
                    }
                }
                else
                {
                    imageInfo.ColorDepth = 32;
                }
            }

            return imageInfo;
        }
    }
}
