/*
 * Shows a blurred, downscaled copy of the current preview image as the main window's background
 * while the dynamic background option is on. Two Image elements added to the window's background
 * grid act as a swap chain. Each new bitmap goes into the hidden one, which fades in while the
 * other fades out. Requests are debounced by 1500 ms through a cancellation token, so only the
 * last request in a burst is shown. The option event switches between re-applying the remembered
 * image control and clearing the background.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Common.Core.Images.Bitmap;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using Common.Infrastructure.Images;
using Common.MVVM.Helper;
using Common.UI.Interfaces;
using Prism.Events;
using WindowApplication = System.Windows.Application;

namespace Common.UI.Controls;

public class WindowBackgroundChanger : IWindowBackgroundChanger
{
    private readonly IDispatcher _dispatcher;
    private const string BackgroundGridName = "WindowBackground";
    private const int MinSize = 256;
    private const int DefaultDPI = 96;
    private bool _useDynamicBackground;
    private IImageControl _currentImageControl;
    private List<Image> _swapchain = new();
    private CancellationTokenSource _cancellationTokenSource;
    private DoubleAnimation _fadeOutAnimation;
    private DoubleAnimation _fadeInAnimation;
    private ImageSource _previousPreview;

    public WindowBackgroundChanger(IDispatcher dispatcher,
                                   IEventAggregator eventAggregator)
    {
        _dispatcher = dispatcher;
        eventAggregator.GetEvent<DynamicBackgroundOptionChangedEvent>().Subscribe(OnDynamicBackgroundOptionChanged);
        // The main window and its WindowBackground grid must exist at construction; otherwise no
        // images or animations are created.
        InitializeSwapChain();
    }

    private void OnDynamicBackgroundOptionChanged(bool useDynamicBackground)
    {
        _useDynamicBackground = useDynamicBackground;

        if (_useDynamicBackground && _currentImageControl is not null)
        {
            SetPreview(_currentImageControl);
        }
        else if (!_useDynamicBackground)
        {
            RemovePreview();
        }
    }

    private void InitializeSwapChain()
    {
        Window window = WindowApplication.Current.MainWindow;
        FrameworkElement find = UIHelper.FindChild(window, BackgroundGridName);

        if (window is not null && find is Grid grid)
        {
            var image1 = new Image { VerticalAlignment = VerticalAlignment.Center, Stretch = Stretch.UniformToFill, Opacity = 0 };
            var image2 = new Image { VerticalAlignment = VerticalAlignment.Center, Stretch = Stretch.UniformToFill, Opacity = 0 };
            grid.Children.Add(image1);
            grid.Children.Add(image2);

            _swapchain.Add(image1);
            _swapchain.Add(image2);

            _fadeOutAnimation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromMilliseconds(1200) };
            _fadeInAnimation = new DoubleAnimation { To = 1, Duration = TimeSpan.FromMilliseconds(1200), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
        }
    }

    public void SetPreview(IImageControl preview)
    {
        // Stored even while the option is off, so turning the option on later can show this
        // preview.
        _currentImageControl = preview;
        if (_useDynamicBackground)
        {
            _dispatcher.InvokeAsync(() =>
            {
                // Only bitmap controls with a source produce a background; other controls leave
                // the current one.
                if (preview is BitmapImageControl bitmapImageControl && bitmapImageControl.Source is not null)
                {
                    SetPreview(bitmapImageControl.Source);
                }
            });
        }
    }

    public void SetPreview(ImageSource preview)
    {
        // Compared by reference; RemovePreview clears the stored reference so the same image can
        // be shown again.
        if (preview != _previousPreview)
        {
            var drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // The longest side is scaled to 256: 1920x1080 gives scale 7.5 and a size of 256x144,
            // and smaller images are scaled up.
            var scale = (preview.Width > preview.Height ? preview.Width : preview.Height) / MinSize;
            var newSize = new Size(preview.Width / scale, preview.Height / scale);

            drawingContext.DrawImage(preview, new Rect(0, 0, newSize.Width, newSize.Height));
            drawingContext.Close();
            drawingVisual.Effect = new BlurEffect { Radius = 8 };
            drawingVisual.Opacity = 0.7;

            var renderTarget = new RenderTargetBitmap((int)newSize.Width, (int)newSize.Height, DefaultDPI, DefaultDPI, PixelFormats.Default);
            renderTarget.Render(drawingVisual);

            SetDelayedBitmap(renderTarget);
            _previousPreview = preview;
        }
    }

    public void RemovePreview()
    {
        // A null bitmap fades the shown image out and an empty one in, which clears the background
        // after the delay.
        SetDelayedBitmap(null);
        _previousPreview = null;
    }

    private void SetDelayedBitmap(RenderTargetBitmap renderTarget)
    {
        // Cancelling the previous token makes an earlier pending TrySetBitmap return after its
        // delay without swapping.
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource = new CancellationTokenSource();
        TrySetBitmap(renderTarget, _cancellationTokenSource.Token);
    }

    private async Task TrySetBitmap(RenderTargetBitmap renderTarget, CancellationToken token)
    {
        await Task.Delay(1500);
        if (token.IsCancellationRequested)
        {
            return;
        }

        StartAnimation(renderTarget);
    }

    private void StartAnimation(RenderTargetBitmap renderTarget)
    {
        // Rotating the list moves the visible image to index 0 and the hidden one to index 1. For
        // example, [A, B] with B shown becomes [B, A]; A gets the bitmap and fades in over 1200 ms
        // while B fades out.
        _swapchain.Add(_swapchain[0]);
        _swapchain.RemoveAt(0);
        _swapchain[1].Source = renderTarget;
        _swapchain[0].BeginAnimation(UIElement.OpacityProperty, _fadeOutAnimation);
        _swapchain[1].BeginAnimation(UIElement.OpacityProperty, _fadeInAnimation);
    }
}
