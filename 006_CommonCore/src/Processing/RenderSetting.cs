/*
 * Holds the settings for one render request: which render steps to run, the image processor
 * settings, target size, flip/rotate info and a render-time logger created for each instance.
 * Equality and hashing look only at the crop flag and ProcessingRender, so two settings that
 * differ in size, flip/rotate or abortability compare equal.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;

namespace Common.Core.Processing
{
    public class RenderSetting : IRenderSetting
    {        
        private readonly bool _isAbortable;

        public ProcessingRenderEnum ProcessingRender { get; set; }
        public ImageProcessorSettingsWrapper ImageProcessorSettings { get; set; }
        public Size ImageResultSize { get; set; }
        public FlipRotateInfo FlipRotateInfo { get; }
        public IRenderTimeLogger RenderLogger { get; }

        /// <summary>
        /// The public constructor runs this first, so every instance gets its own logger.
        /// </summary>
        private RenderSetting()
        {
            RenderLogger = LoggersFactory.CreateRenderTimeLogger();
        }

        public RenderSetting(FlipRotateInfo flipRotateInfo, bool isAbortable)
            : this()
        {
            FlipRotateInfo = flipRotateInfo;
            _isAbortable = isAbortable;
            Init();
        }
        
        public override bool Equals(object obj)
        {
            RenderSetting rSetting = obj as RenderSetting;

            if (rSetting == null)
            {
                return false;
            }

            // No constructor sets ImageProcessorSettings; it must be assigned on both objects
            // before comparing, or this throws NullReferenceException.
            return ImageProcessorSettings.IsApplyCrop == rSetting.ImageProcessorSettings.IsApplyCrop &&
                   ProcessingRender == rSetting.ProcessingRender;
        }

        public bool Equals(RenderSetting settings)
        {
            if (settings == null)
            {
                return false;
            }

            return ImageProcessorSettings.IsApplyCrop == settings.ImageProcessorSettings.IsApplyCrop &&
                   ProcessingRender == settings.ProcessingRender;
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal settings hash alike;
            // Boolean.GetHashCode gives 1 for true and 0 for false.
            return ImageProcessorSettings.IsApplyCrop.GetHashCode() + 3*ProcessingRender.GetHashCode();
        }

        public bool GetIsRenderAbortable()
        {
            return _isAbortable;
        }

        private void Init()
        {
            ImageResultSize = Size.Empty;
        }
    }
}
