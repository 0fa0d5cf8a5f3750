/*
 * Converts a decoded bitmap frame into the color profile that MonitorInfo reports for the monitor.
 * The public Convert returns the input frame unchanged in several cases: the frame is null, the
 * calling thread has no access to it, there is no monitor profile, or the frame has no embedded
 * profile or has the same one. Otherwise it wraps the frame in a frozen ColorConvertedBitmap, puts
 * that inside a new frozen BitmapFrame tagged with the target context, and returns the new frame.
 * If the conversion throws, the exception is logged as a warning and the original frame is
 * returned.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Models;

namespace Common.Core.Models.Image
{
    public static class ColorContextConverter
    {
        public static BitmapFrame Convert(BitmapFrame frame)
        {
            // Both the frame and its decoder must belong to the calling thread; otherwise the
            // frame is passed through untouched rather than converted.
            if (frame == null || !frame.CheckAccess() || frame.Decoder?.CheckAccess() != true)
            {
                return frame;
            }

            var targetColorContext = MonitorInfo.ColorContext;
            if (targetColorContext == null)
            {
                return frame;
            }

            var sourceColorContext = frame.ColorContexts?.FirstOrDefault();
            // Only the first embedded context is used as the source profile; a frame without
            // contexts is returned as it is.
            if (sourceColorContext == targetColorContext || sourceColorContext == null)
            {
                return frame;
            }

            // An unfrozen, freezable frame is used directly; a frozen or non-freezable frame is
            // cloned first.
            var source = frame.CanFreeze && !frame.IsFrozen
                             ? frame
                             : frame.Clone();
            try
            {
                var converted = Convert(source, sourceColorContext, targetColorContext);
                if (converted.CanFreeze)
                {
                    converted.Freeze();
                }

                return converted;
            }
            catch (Exception e)
            {
                Log.Warning(e);
                return frame;
            }
        }

        private static BitmapFrame Convert(BitmapSource source, ColorContext srcColorContext, ColorContext dstColorContext)
        {
            var converter = new ColorConvertedBitmap(source, srcColorContext, dstColorContext, source.Format);
            if (converter.CanFreeze)
            {
                converter.Freeze();
            }

            // The new frame carries only the target context, so a later Convert call on the result
            // reads the target as its first context.
            var bitmapFrame = BitmapFrame.Create(converter, null, null, CreateContexts(dstColorContext));
            if (bitmapFrame.CanFreeze)
            {
                bitmapFrame.Freeze();
            }

            return bitmapFrame;
        }

        private static System.Collections.ObjectModel.ReadOnlyCollection<ColorContext> CreateContexts(ColorContext colorContext)
        {
            return new System.Collections.ObjectModel.ReadOnlyCollection<ColorContext>(new System.Collections.Generic.List<ColorContext> { colorContext });
        }
    }
}
