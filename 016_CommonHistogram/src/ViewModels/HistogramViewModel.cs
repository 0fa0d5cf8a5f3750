/*
 * Exposes the histogram image for binding and a command that advances the histogram type. It
 * builds its own HistogramModel from the injected render manager, routes the model's callback into
 * HistogramImage and then requests the initial image. Every later image, whether from a new
 * generator or from the command, arrives through that same callback.
 */
using System;

using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Histogram.Models;
using Common.MVVM;
using Prism.Commands;

namespace Common.Histogram.ViewModels
{
    /// <summary>
    /// Класс для обработки событий, отображения на UI и получения входящих сигналов для гистограм
    /// </summary>
    public class HistogramViewModel : ObservableItem
    {
        #region Fields

        private readonly HistogramModel _histogramModel;

        private DelegateCommand _histogramChangeCommand;

        private IImageControl _histogramImage;
        #endregion
        #region Properties

        public IImageControl HistogramImage
        {
            get { return _histogramImage; }
            set
            {
                // The comparison is by reference, so PropertyChanged fires only when a different
                // image object arrives.
                if (_histogramImage != value)
                {
                    _histogramImage = value;
                    RaisePropertyChanged("HistogramImage");
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Delegate command to changing the histogram looking
        /// </summary>
        public DelegateCommand HistogramChangeCommand =>
            _histogramChangeCommand ?? (_histogramChangeCommand = new DelegateCommand(HistogramChangeCommandExecute));

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="renderManager">renderManager from DI</param>
        public HistogramViewModel(IRenderManager renderManager)
        {
            _histogramModel = new HistogramModel(renderManager);

            Init();
        }

        #endregion

        #region Methods

        private void Init()
        {
            // This replaces any handler already on the public delegate field, and it must come
            // before the next call or the initial image is lost.
            _histogramModel.HistogramChanged = OnHistogramChanged;

            // This pulls the generator the render manager already holds, because the model
            // otherwise hears only of later changes.
            _histogramModel.SetRenderedHistogramImage();
        }

        #endregion

        #region EventHandlers

        private void OnHistogramChanged(IImageControl histogram)
        {
            HistogramImage = histogram;
        }

        #endregion

        #region CommandExec

        private void HistogramChangeCommandExecute()
        {
            // The model invokes its callback directly, so HistogramImage is updated before this
            // returns.
            _histogramModel.SelectNextHistogram();
        }

        #endregion
    }
}
