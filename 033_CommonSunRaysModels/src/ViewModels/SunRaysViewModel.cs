/*
 * Binds the sun-rays centre point and the image control size for the view. SunRaysModel pushes
 * both in through events that OnNavigateTo subscribes to, and ChangedCommand sends the bound
 * centre back. The handlers are attached before the model's NavigateTo, so values the model raises
 * while navigating reach the view. OnNavigateFrom lets the model leave before the handlers are
 * removed.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.MVVM;
using Common.SunRays.Models;
using Prism.Commands;

namespace Common.SunRays.ViewModels
{
    /// <summary>
    /// Places the sun-rays centre: the centre comes from the filter through SunRaysModel and goes
    /// back as a preview while dragging and as a change on release.
    /// </summary>
    public class SunRaysViewModel : ObservableItem, INavigateAware
    {
        private readonly SunRaysModel _model;
        private Point _centerPoint;
        private double _imageControlWidth;
        private double _imageControlHeight;
        private DelegateCommand<bool?> _changedCommand;

        public SunRaysViewModel(IRenderManager renderManager)
        {
            _model = new SunRaysModel(renderManager);
        }

        public Point CenterPoint
        {
            get => _centerPoint;
            set => SetProperty(ref _centerPoint, value);
        }

        public double ImageControlWidth
        {
            get => _imageControlWidth;
            set => SetProperty(ref _imageControlWidth, value);
        }

        public double ImageControlHeight
        {
            get => _imageControlHeight;
            set => SetProperty(ref _imageControlHeight, value);
        }

        /// <summary>
        /// The command is created on first use and then reused. True sends a preview, false sends a
        /// final change, and null sends nothing.
        /// </summary>
        public DelegateCommand<bool?> ChangedCommand => _changedCommand ??= new DelegateCommand<bool?>(ChangedCommandExecute);

        public void OnNavigateTo(IImageDocument document)
        {
            _model.SetCenterPointFromCore += OnSetCenterPointFromCore;
            _model.ImageSizeChanged += OnImageSizeChanged;
            _model.NavigateTo(document);
        }

        public void OnNavigateFrom()
        {
            _model.NavigateFrom();
            _model.SetCenterPointFromCore -= OnSetCenterPointFromCore;
            _model.ImageSizeChanged -= OnImageSizeChanged;
        }

        private void ChangedCommandExecute(bool? isPreview)
        {
            // A missing flag sends neither a preview nor a change.
            if (!isPreview.HasValue)
                return;

            if (isPreview.Value)
                _model.PreviewUpdateCenterPoint(_centerPoint);
            else
                _model.UpdateCenterPoint(_centerPoint);
        }

        private void OnSetCenterPointFromCore(Point center)
        {
            // The setter notifies the view, and ChangedCommand later reads this same field.
            CenterPoint = center;
        }

        private void OnImageSizeChanged(Size size)
        {
            // Width and height are set separately, and each raises its own change notification.
            ImageControlWidth = size.Width;
            ImageControlHeight = size.Height;
        }
    }
}
