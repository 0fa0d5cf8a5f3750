/*
 * Drives a native histogram object. A GenerateHistograms overload first has it calculate the data
 * from a WPF bitmap or a native image, then nine histogram and curve bitmaps are rendered at one
 * fixed size and returned together. The constructor pushes a default color palette into the native
 * object, and chainable setters can change it later. The parameterless overload skips the
 * calculation and renders whatever the native object currently holds. Each calculate step and load
 * step runs inside a profiler scope.
 */
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using Bitmap = System.Drawing.Bitmap;

namespace Common.Core.MiplModels
{
    public class HistogramWrapper : IHistogramWrapper
    {
        /// <summary>
        /// Keeps the calculated histogram between the calculate step and the render step.
        /// </summary>
        private readonly MiplImageHistogram _miplImageHistogram;
        private readonly Size _histogramSize;

        public HistogramWrapper(IResultFactory factory, IConvertImageHelper helper, Color background,
            Color? curvesBackground = null)
        {
            _miplImageHistogram = new MiplImageHistogram(factory, helper);

            // Default channel and curve colors. Only the background colors come from the caller.
            RedColor(Color.FromArgb(0x8F1F1F))
                .GreenColor(Color.FromArgb(0x1E8C37))
                .BlueColor(Color.FromArgb(0x1D4B8E))
                .LuminanceColor(Color.FromArgb(0x9A9A9A))
                .CurvesColor(Color.FromArgb(0x585858))
                .BackgroundColor(background, curvesBackground);

            // Every bitmap that LoadHistogramImages renders uses this size.
            _histogramSize = new Size(256, 74);
        }

        /// <summary>
        /// Each setter forwards the color to the native object and returns this, which is what
        /// allows the chained calls in the constructor.
        /// </summary>
        public HistogramWrapper RedColor(Color color)
        {
            _miplImageHistogram.setRed(color);
            return this;
        }

        public HistogramWrapper GreenColor(Color color)
        {
            _miplImageHistogram.setGreen(color);
            return this;
        }

        public HistogramWrapper BlueColor(Color color)
        {
            _miplImageHistogram.setBlue(color);
            return this;
        }

        public HistogramWrapper LuminanceColor(Color color)
        {
            _miplImageHistogram.setLuminance(color);
            return this;
        }

        public HistogramWrapper BackgroundColor(Color color, Color? curvesBackgroundColor = null)
        {
            _miplImageHistogram.setBackground(color);
            // Without a separate curves background, the curves use the main background color.
            _miplImageHistogram.setCurvesBackground(curvesBackgroundColor ?? color);
            return this;
        }

        public HistogramWrapper CurvesColor(Color color)
        {
            _miplImageHistogram.setCurves(color);
            return this;
        }

        public HistogramImages GenerateHistograms(BitmapSource image)
        {
            // A null bitmap returns null rather than an empty HistogramImages. The IMiplImage
            // overload below has no such check.
            if (image == null)
            {
                return null;
            }

            using (new MiplScopeProfiler("CalculateHistogram"))
            {
                CalculateHistogram(image);
            }

            return GetHistogramImages();
        }

        public HistogramImages GenerateHistograms(IMiplImage image)
        {
            using (new MiplScopeProfiler("CalculateHistogram"))
            {
                CalculateHistogram(image);
            }

            return GetHistogramImages();
        }

        /// <summary>
        /// The images of a histogram the factory has already calculated.
        /// </summary>
        public HistogramImages GenerateHistograms()
        {
            return GetHistogramImages();
        }

        private HistogramImages GetHistogramImages()
        {
            HistogramImages images = null;
            using (new MiplScopeProfiler("LoadHistogramImages"))
            {
                images = LoadHistogramImages();
            }
            return images;
        }

        private void CalculateHistogram(IMiplImage image)
        {
            _miplImageHistogram.CalculateHistogram(image);
        }

        private void CalculateHistogram(BitmapSource image)
        {
            _miplImageHistogram.CalculateHistogram(image);
        }

        /// <summary>
        /// The attributes let the catch block handle access violations from native rendering. Any
        /// failure is logged and returns an empty HistogramImages whose properties are unset, not
        /// null. A failure in one bitmap therefore discards all of them.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private HistogramImages LoadHistogramImages()
        {
            try
            {
                // The gray curves and the mix histogram pass the four flags OR-ed together, while
                // the gray histogram uses the Gray flag alone.
                return new HistogramImages
                {
                    HistogramRed = GetImageHistogram(HistogramEnum.Red, _histogramSize),
                    HistogramBlue = GetImageHistogram(HistogramEnum.Blue, _histogramSize),
                    HistogramGreen = GetImageHistogram(HistogramEnum.Green, _histogramSize),
                    HistogramGray = GetImageHistogram(HistogramEnum.Gray, _histogramSize),
                    HistogramCurvesRed = GetImageHistogramCurves(HistogramEnum.Red, _histogramSize),
                    HistogramCurvesBlue = GetImageHistogramCurves(HistogramEnum.Blue, _histogramSize),
                    HistogramCurvesGreen = GetImageHistogramCurves(HistogramEnum.Green, _histogramSize),
                    HistogramCurvesGray = GetImageHistogramCurves(HistogramEnum.Red | HistogramEnum.Green | HistogramEnum.Blue | HistogramEnum.Luminance, _histogramSize),
                    HistogramMix = GetImageHistogram((HistogramEnum.Red | HistogramEnum.Green | HistogramEnum.Blue | HistogramEnum.Luminance), _histogramSize)
                };
            }
            catch (System.Exception e)
            {
                Log.Warning(e);
                return new HistogramImages();
            }
        }

        private BitmapSource GetImageHistogram(HistogramEnum histogramType, Size histogramSize)
        {
            // The enum is cast to its int flag value for the native call, and GetData unwraps the
            // bitmap from the result.
            return _miplImageHistogram.GetImageHistogram((int) histogramType, histogramSize).GetData();
        }

        private BitmapSource GetImageHistogramCurves(HistogramEnum histogramType, Size histogramSize)
        {
            return _miplImageHistogram.GetImageHistogramCurves((int) histogramType, histogramSize).GetData();
        }
    }
}
