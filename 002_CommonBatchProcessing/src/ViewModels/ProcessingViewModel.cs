/*
 * Runs a batch job behind a progress window. The constructor fixes the window and preview sizes
 * and builds a ProcessingModel whose progress reports update ProgressCurrent. StartProcessing
 * awaits the model's Process call, then navigates to the error page with the failed brackets or to
 * the finish page. OnNavigateTo swaps in the batch data that Process and ProgressTotal read. Two
 * cancellation sources keep a user cancel, raised by CancelOperationCommand, apart from closing
 * the window, and closing also suppresses the final navigation.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels.Base;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Localizer.Helpers;
using MiplWrapper;
using Prism.Commands;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.BatchProcessing.ViewModels
{
    public class ProcessingViewModel : BatchBaseViewModel
    {
        private BitmapSource _image;
        private readonly ProcessingModel _model;
        private Size _previewSize;
        private int _progressCurrent;
        /// <summary>
        /// Cancelled by the Cancel command and passed to Process as its first token.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        /// <summary>
        /// Cancelled by OnClose and passed to Process as the second token, kept separate from the
        /// user cancel.
        /// </summary>
        private CancellationTokenSource _exitTokenSource;
        private bool _isFailed;
        /// <summary>
        /// Set in OnClose before the exit token is cancelled, so StartProcessing sees it once
        /// Process returns and skips navigation.
        /// </summary>
        private bool _isClosing = false;

        private DelegateCommand _cancelOperationCommand;
        public DelegateCommand CancelOperationCommand
        {
            get
            {
                return _cancelOperationCommand ?? (_cancelOperationCommand = new DelegateCommand(Cancel));
            }
        }

        public ProcessingViewModel(IImageReaderWrapper imageReader, IResultFactory resultFactory, IConvertImageHelper helper, IExifLoader exifLoader, DataModels.BatchData data, IFiltersInfo filtersInfo, IEffectParameterFactory effectParameterFactory)
        {
            Width = 700;
            Height = 56;
            IsShowHeader = true;
            // Passed to Process and exposed through PreviewWidth and PreviewHeight.
            _previewSize = new Size(640, 364);

            // The Progress<int> is created here, so its reports are posted to the context current
            // at construction; each report sets ProgressCurrent, which also refreshes the Progress
            // text.
            _model = new ProcessingModel(imageReader, resultFactory, helper, exifLoader, data, new Progress<int>(progress => { ProgressCurrent = progress; }), filtersInfo, effectParameterFactory);
        }

        public BitmapSource Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                RaisePropertyChanged("Image");
            }
        }

        public int ProgressCurrent
        {
            get
            {
                return _progressCurrent;
            }
            set
            {
                _progressCurrent = value;
                RaisePropertyChanged("ProgressCurrent");
                // Progress is derived from ProgressCurrent, so it is raised too; with 3 reported
                // and 10 brackets, bindings reread the translated pattern filled with 3 and 10.
                RaisePropertyChanged("Progress");
            }
        }

        public bool IsFailed
        {
            get
            {
                return _isFailed;
            }
            set
            {
                _isFailed = value;
                RaisePropertyChanged("IsFailed");
            }
        }

        public int ProgressTotal
        {
            get
            {
                // Counts the brackets of the current data, so it follows OnNavigateTo and the
                // narrowing to faulted brackets in StartProcessing.
                return _model.Data.Brackets.Count();
            }
        }

        public string Progress
        {
            get
            {
                return string.Format(TranslatorExtension.Translate("{0} of {1} images processed"), ProgressCurrent, ProgressTotal);
            }
        }

        public int PreviewHeight
        {
            get
            {
                return _previewSize.Height;
            }
        }

        public int PreviewWidth
        {
            get
            {
                return _previewSize.Width;
            }
        }

        public override bool IsRawDevelopApply
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Expects OnNavigateTo to have set the data first; being async void, it returns no Task,
        /// so the caller cannot await it or observe its exceptions.
        /// </summary>
        public async void StartProcessing()
        {
            // New sources on every call, so Cancel and OnClose act on the run started last.
            _cancelTokenSource = new CancellationTokenSource();
            _exitTokenSource = new CancellationTokenSource();

            var faultedBrackets = await _model.Process(_previewSize, _cancelTokenSource.Token, _exitTokenSource.Token);

            // After closing has begun, no navigation happens, whatever Process returned.
            if (_isClosing)
            {
                return;
            }

            if (faultedBrackets.Any())
            {
                // Narrowing the data to the failed brackets means the error page and ProgressTotal
                // see only those.
                _model.Data.Brackets = faultedBrackets;
                NavgateTo(BatchNavigationEnum.Error, _model.Data);
            }
            else
            {
                NavgateTo(BatchNavigationEnum.Finish, _model.Data);
            }
        }

        public override void OnNavigateTo(BatchData data)
        {
            _model.Data = data;
        }

        public override void OnClose()
        {
            _isClosing = true;
            // A token from a CancellationTokenSource always reports CanBeCanceled, so in effect
            // this only skips the call when StartProcessing has not yet created the source.
            if (_exitTokenSource != null && _exitTokenSource.Token.CanBeCanceled)
            {
                _exitTokenSource.Cancel();
            }
        }

        private void Cancel()
        {
            // As in OnClose, this in effect only guards against Cancel running before
            // StartProcessing.
            if (_cancelTokenSource != null && _cancelTokenSource.Token.CanBeCanceled)
            {
                _cancelTokenSource.Cancel();
            }
        }
    }
}
