using System;
using Common.ImageProcessing.Primitives;
using Common.Native.Models;
using MiplWrapper;
using Common.Core.DataModels;
using Common.Core.Interfaces;

namespace Common.Brush.Models
{
    /// <summary>
    /// Дефолтные настройки кисти для конкретного экземпляра
    /// </summary>
    public class InstrumentBrushPresetModel
    {
        /// <summary>
        /// Диаметр кисти в пикселях координатного пространства WPF
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Мягкость в процентах
        /// </summary>
        public int Softness { get; set; }

        /// <summary>
        /// Непрозрачность в процентах
        /// </summary>
        public int Opacity { get; set; }

        /// <summary>
        /// Преобразование к типу библиотеки обработки изображений
        /// </summary>
        public BrushSettingWrapper ToMiplType(IRenderManager renderManager)
        {
            var src = renderManager?.GetImageOriginal();
            // With no render manager or no original image there is nothing to scale against, so
            // the default settings are returned.
            if (src == null)
                return new BrushSettingWrapper();

            var imageAspectRatio = GetCropImageAspectRatio(renderManager);
            var scale = renderManager.ImageStorage.ImageState.ImageStateInfo.Scale;

            // The shorter side of the processed rectangle is the reference length, so the radius
            // is relative to it and not to the width.
            var srcMinSide = GetMinSide(src.ProcessedRect.Size);
            return ToMiplType(srcMinSide, scale, imageAspectRatio);
        }

        /// <summary>
        /// Преобразования из одного формата к формату библиотеки обработки изображений
        /// </summary>
        /// <param name="width">Ширина оригинальной картинки или координатного пространства WPF кисти</param>
        /// <param name="scale">Масштаб зума WPF</param>
        /// <param name="imageAspectRatio">Соотношение сторон отображаемой в WPF картинки</param>
        /// <returns>Тип библиотеки обработки картинок настройка кисти</returns>
        private BrushSettingWrapper ToMiplType(double width, double scale, double imageAspectRatio)
        {
            var iSize = ToImageSize(Size, width, scale, imageAspectRatio);
            // Percentages 0 to 100 become 0 to 1, so 40 becomes 0.4.
            var iSoftness = Normalize(Softness, 0, 100);
            var iOpacity = Normalize(Opacity, 0, 100);

            return new BrushSettingWrapper
            {
                Radius = iSize,
                Softness = iSoftness,
                Opacity = iOpacity
            };
        }

        /// <summary>
        /// Нормализация
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="min">Минимальная граница</param>
        /// <param name="max">Максимальная граница</param>
        /// <returns>Нормализования к диапозону [0;1]</returns>
        private static float Normalize(double value, double min, double max)
        {
            // Maps min to 0 and max to 1 without clamping, so inputs outside the range give values
            // below 0 or above 1. If min equals max, the result is infinity or NaN.
            return (float) ((value - min) / (max - min));
        }

        /// <summary>
        /// Соотношения сторн текущего кадра
        /// </summary>
        private static double GetCropImageAspectRatio(IRenderManager renderManager)
        {
            var imageInfo = renderManager.ImageStorage.ImageInfo;
            // Ratio of the current frame's shorter side to the full image's shorter side, so 500
            // over 1000 gives 0.5. A zero shorter side in ImageSize divides by zero in double
            // arithmetic and yields infinity or NaN, not an exception.
            return (double) GetMinSide(imageInfo.CurrentImageSize) / GetMinSide(imageInfo.ImageSize);
        }

        /// <summary>
        /// Сопоставляет размер в пикселях экрана к пикселям оригинального изображения
        /// </summary>
        /// <param name="diameter">Размер в пикселях координатного пространства WPF</param>
        /// <param name="imageZoomWidth">Ширина оригинального изображения или координатного пространства WPF кисти</param>
        /// <param name="scale">Масштаб зума WPF</param>
        /// <param name="imageAspectRatio">Соотношение сторон отображаемой в WPF картинки</param>
        private static float ToImageSize(double diameter, double imageZoomWidth, double scale, double imageAspectRatio)
        {
            var srcSize = imageZoomWidth;
            // Radius is half the diameter, taken into unzoomed image units by dividing by scale,
            // then expressed as a fraction of the source's shorter side and multiplied by the
            // display DPI factor. Example: diameter 100, ratio 1, scale 2, shorter side 1000, DPI
            // factor 1 gives 100/2/2/1000 = 0.025.
            return (float) (Normalize(diameter * imageAspectRatio / 2 / scale, 0, srcSize) * MonitorInfo.ScaleDpi);
        }

        /// <summary>
        /// Возвращает минимальное ребро прямоугольника
        /// </summary>
        /// <param name="size">Размер</param>
        private static double GetMinSide(IntSize size)
        {
            return Math.Min(size.Height, size.Width);
        }
    }
}
