using System.Drawing;
using Common.Core.Helpers.Files;
using Common.Core.Models.HistoryStep;
using PListNet.Nodes;

namespace Common.Core.Models.History
{
    public static class CropDescriptionDeserializer
    {
        /// <summary>
        /// Возвращает размер изображения после кадрирования по шагу истории
        /// </summary>
        /// <param name="pathToHistoryStep">Путь до файла с описанием шага истории</param>
        /// <param name="size">Размер кадрированного изображения</param>
        /// <returns>Истина в случае успеха, ложь в случае неудачи</returns>
        public static bool TryGetCroppedImageSizeFromHistoryStep(string pathToHistoryStep, out Size size)
        {
            // Initialised before the try, so the out value is defined even when parsing throws.
            size = new Size(1, 1);
            try
            {
                DictionaryNode rootNode = PListHelper.GetRootNodeFromFile(pathToHistoryStep);

                size = ParseState(rootNode);

                // A missing crop description yields Size.Empty, reported as failure; any exception
                // also returns false.
                return !size.IsEmpty;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Разбирает descriptor.plist для получения stack-а кадрирования
        /// </summary>
        private static Size ParseState(DictionaryNode rootNode)
        {
            // Чтение CropDescription
            var parser = new StateParserModel();

            var cropAdjustment = parser.GetCropDescription(rootNode);

            if (cropAdjustment == null)
            {
                return Size.Empty;
            }

            return new Size(cropAdjustment.CropSize.Width, cropAdjustment.CropSize.Height);
        }
    }
}
