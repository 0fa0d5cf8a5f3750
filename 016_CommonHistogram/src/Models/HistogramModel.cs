/*
 * Keeps the current histogram generator and selected channel type, and turns them into a histogram
 * image passed to the HistogramChanged callback. The generator comes either from the render
 * manager on request or from the manager's HistogramChanged event, and the type changes by
 * stepping to the next enum value. Every path ends in RaiseHistogramChanged, so listeners get a
 * new image after each change.
 */
using System;
using System.Linq;

using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Histogram.Models
{
    public class HistogramModel
    {
        #region Fields

        private readonly IRenderManager _renderManager;

        private IHistogramGenerator _histogramGenerator;

        /// <summary>
        /// Holds the enum's default value until SelectNextHistogram advances it.
        /// </summary>
        private HistogramEnum _typeHistogram;
        #endregion
        #region Events

        //Событие для изменения гистограммы
        public Action<IImageControl> HistogramChanged;

        #endregion

        #region Constructors

        public HistogramModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;

            Init();
        }

        #endregion

        #region Methods

        private void Init()
        {
            // This subscription lets generators pushed by the render manager reach listeners
            // without an explicit call.
            _renderManager.HistogramChanged += OnHistogramImagesChanged;
        }

        public void SetRenderedHistogramImage()
        {
            SetHistogram(_renderManager.GetHistogramGenerator());
        }

        public void SelectNextHistogram()
        {
            _typeHistogram = SwitchHistogramType();

            RaiseHistogramChanged();
        }

        #endregion

        #region EventHandlers

        private void OnHistogramImagesChanged(IHistogramGenerator histogramGenerator)
        {
            SetHistogram(histogramGenerator);
        }

        private void SetHistogram(IHistogramGenerator histogram)
        {
            _histogramGenerator = histogram;

            RaiseHistogramChanged();
        }

        #endregion

        #region RaisePropertyChanged

        /// <summary>
        /// Вызывает HistogramChanged
        /// </summary>
        private void RaiseHistogramChanged()
        {
            // With no generator yet, listeners receive null instead of an image.
            var histogramImage = _histogramGenerator?.CreateHistogram(_typeHistogram);

            HistogramChanged?.Invoke(histogramImage);
        }

        #endregion

        #region GeneralMethods

        /// <summary>
        /// Переключить текущую гистограмму на другую
        /// </summary>
        public HistogramEnum SwitchHistogramType()
        {
            // Enum.GetValues returns members ordered by value, so this picks the smallest member
            // above the current one; when none exists, FirstOrDefault yields the enum's default
            // value.
            var newHistogramType = Enum.GetValues(typeof(HistogramEnum))
                .Cast<HistogramEnum>().FirstOrDefault(x => (int) x > (int) _typeHistogram);

            // A None result restarts the cycle at Red, for example after the highest member when
            // the default is None.
            if (newHistogramType == HistogramEnum.None)
                newHistogramType = HistogramEnum.Red;

            return newHistogramType;
        }

        #endregion
    }
}
