/*
 * Shows an image in a WPF control by drawing it with OpenGL into an offscreen framebuffer and
 * publishing the result as a WriteableBitmap through ImageSource. Once SetRenderManager is called,
 * the render manager pushes processed, original, zoomed, partial and mask images through
 * callbacks. Each callback stores its image, loads it into one of seven RenderImage objects and
 * runs a render pass that only updates textures. It then calls RenderImage, which picks
 * fit-to-screen, zoom or side-by-side compare drawing from the visibility flags and publishes the
 * frame. The RenderOriginal and RenderZoom flags and the orientation fields (Angle, HFlip, VFlip)
 * are shared state that every drawing delegate reads at render time.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using MiplWrapper;
using SharpGL;
using SharpGL.WPF;
using Common.GLImageView.UserControls.Models;
using Common.Infrastructure.Extensions;
using Common.Core.Containers;
using Common.Localizer.Helpers;
using SharpGL.SceneGraph;
using Unity;
using Common.Infrastructure.Logics.Loggers;

namespace Common.GLImageView.UserControls
{
    /// <summary>
    /// Interaction logic for GLImageControl.xaml
    /// </summary>
    public partial class GLImageControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Source of the image and state callbacks; set only through SetRenderManager.
        /// </summary>
        private IRenderManager _renderManager;

        /// <summary>
        /// Offscreen FBO target that every render pass goes through; it stays null when OpenGL is
        /// unsupported, and Render and UpdateGLSize then return early.
        /// </summary>
        private OpenGLBitmap _openGLBitmap;

        /// <summary>
        /// Last orientation applied by ImageOrientationChanged, cached so that angle and flips are
        /// recomputed only when the orientation changes.
        /// </summary>
        private ImageOrientationEnum _imageOrientation;

        /// <summary>
        /// Last grid size passed to UpdateGLSize, in device-independent units; the trigger
        /// callbacks reset it to Size.Empty so that the next resize is not skipped.
        /// </summary>
        private System.Windows.Size _controlSize = new System.Windows.Size();

        /// <summary>
        /// Top-left offset, in zoom-texture pixels, at which the partial image and partial mask are
        /// written into the zoom textures; it must be set before the render pass that reads it.
        /// </summary>
        private uint _partialRectOffsetX = 0;
        private uint _partialRectOffsetY = 0;

        private OpenGLContext _openGlContext;

        /// <summary>
        /// True while mask updates are arriving, which makes RenderZoomImage draw the mask even
        /// when IsMaskVisible is false; an incoming image or zoom image resets it.
        /// </summary>
        private bool _isBrushing = false;
        #endregion

        #region Properties

        /// <summary>
        /// Drawing width in physical pixels: grid width times DPI scale, rounded, e.g. 800 × 1.25 =
        /// 1000; 0 until ImageStateInfo is set.
        /// </summary>
        private int _controlWidth => this.ImageStateInfo != null ? (int)Math.Round((this.ImageStateInfo.ImagesGridSize.Width * this.ImageStateInfo.DpiScale)) : 0;

        private int _controlHeight => this.ImageStateInfo != null ? (int)Math.Round((this.ImageStateInfo.ImagesGridSize.Height * this.ImageStateInfo.DpiScale)) : 0;

        /// <summary>
        /// Renderer for the processed image at fit-to-screen size; it is drawn with the state's
        /// scale and position.
        /// </summary>
        public RenderImage RenderImageFitToScreen { get; set; }

        /// <summary>
        /// Renderer for the original (unprocessed) image at fit-to-screen size, chosen instead of
        /// the processed one when RenderOriginal is true.
        /// </summary>
        public RenderImage RenderImageFitToScreenOriginal { get; set; }

        /// <summary>
        /// Renderer for the zoomed processed image; partial updates are copied into its texture.
        /// </summary>
        public RenderImage RenderImageZoom { get; set; }

        public RenderImage RenderImageZoomOriginal { get; set; }

        /// <summary>
        /// Renderer for the mask drawn over the zoom image with blending.
        /// </summary>
        public RenderImage RenderImageZoomMask { get; set; }

        /// <summary>
        /// Holds the latest partial patch before it is copied into RenderImageZoom.
        /// </summary>
        public RenderImage RenderImagePartial { get; set; }

        public RenderImage RenderImageMaskPartial { get; set; }

        /// <summary>
        /// Selects the original renderers instead of the processed ones in RenderZoomImage and
        /// RenderFitToScreen; callbacks set it before their texture pass, and RenderImage sets it
        /// from IsImageVisible.
        /// </summary>
        public bool RenderOriginal { get; set; }

        /// <summary>
        /// In compare mode, selects the zoom renderer pair instead of the fit-to-screen pair;
        /// RenderImage sets it from IsZoomImagesVisible.
        /// </summary>
        public bool RenderZoom { get; set; }

        /// <summary>
        /// Orientation applied to every renderer; ImageOrientationChanged sets it to 0 or 90
        /// degrees plus flips.
        /// </summary>
        public float Angle { get; set; }
        public bool HFlip { get; set; }
        public bool VFlip { get; set; }

        /// <summary>
        /// Bound value whose changes reset the zoom mask; the callback runs only when the value
        /// changes, so callers toggle it.
        /// </summary>
        public static readonly DependencyProperty UpdateControlTriggerProperty = DependencyProperty.Register("UpdateControlTrigger", typeof(bool), typeof(GLImageControl), new PropertyMetadata(OnUpdateControlTriggerChanged));

        #region public SolidColorBrush BackgroundColor : Color BackgroundColor

        public SolidColorBrush BackgroundColor
        {
            get => (SolidColorBrush)this.GetValue(GLImageControl.BackgroundColorProperty);
            set => SetValue(GLImageControl.BackgroundColorProperty, value);
        }

        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(SolidColorBrush), typeof(GLImageControl), new PropertyMetadata(null,OnBackgroundColorChanged));

        /// <summary>
        /// Redraws and republishes the frame so that the new clear color shows at once.
        /// </summary>
        private static void OnBackgroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GLImageControl).RenderImage();
        }
        #endregion

        #region public WriteableBitmap ImageSource : WriteableBitmap ImageSource

        public WriteableBitmap ImageSource
        {
            get => (WriteableBitmap)this.GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// Toggling this value replaces the zoom mask with an empty one.
        /// </summary>
        public static readonly DependencyProperty ClearMaskTriggerProperty = DependencyProperty.Register("ClearMaskTrigger", typeof(bool), typeof(GLImageControl), new PropertyMetadata(OnClearMaskTriggerChanged));

        /// <summary>
        /// Output bitmap of the control, replaced whenever a render pass runs with
        /// updateWritableImage set.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(WriteableBitmap), typeof(GLImageControl), new PropertyMetadata(null));
        #endregion

        #region public ImageVary PartImageZoom

        /// <summary>
        /// Latest partial patch from the manager; its UpdateRect gives the patch position inside
        /// the zoom image.
        /// </summary>
        public ImageVary PartImageZoom
        {
            get;
            set;
        }
        #endregion

        #region public ImageVary ImageOriginal

        public ImageVary ImageOriginal
        {
            get;
            set;
        }
        #endregion


        #region public ImageVary Image

        /// <summary>
        /// Current processed image; while it is null, RenderImage draws only the background.
        /// </summary>
        public ImageVary Image
        {
            get;
            set;
        }
        #endregion

        #region public ImageVary ImageZoomOriginal

        public ImageVary ImageZoomOriginal
        {
            get;
            set;
        }
        #endregion

        #region public ImageVary ImageZoom

        public ImageVary ImageZoom
        {
            get;
            set;
        }
        #endregion

        #region public System.Drawing.Size ImageSize

        public System.Drawing.Size ImageSize
        {
            get => (System.Drawing.Size)this.GetValue(ImageSizeProperty);
            set => SetValue(ImageSizeProperty, value);
        }
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(System.Drawing.Size), typeof(GLImageControl), new PropertyMetadata(System.Drawing.Size.Empty));
        #endregion

        #region public ImageStateInfo ImageStateInfo

        /// <summary>
        /// Grid size, DPI scale, zoom scale, position, pixel size and flip/rotate info used by
        /// every drawing path; it is assigned in UpdateImageState.
        /// </summary>
        public ImageStateInfo ImageStateInfo { get; set; }

        public static readonly DependencyProperty ImageStateInfoProperty = DependencyProperty.Register("ImageStateInfo", typeof(ImageStateInfo), typeof(GLImageControl), new PropertyMetadata(null));

        #endregion

        #region public bool UpdateControlTrigger : bool UpdateControlTrigger
        public bool UpdateControlTrigger
        {
            get => (bool)this.GetValue(UpdateControlTriggerProperty);
            set => SetValue(UpdateControlTriggerProperty, value);
        }

        public bool ClearMaskTrigger
        {
            get => (bool)this.GetValue(ClearMaskTriggerProperty);
            set => SetValue(ClearMaskTriggerProperty, value);
        }
        #endregion

        #region public bool IsShowCompare

        public bool IsShowCompare
        {
            get => (bool)this.GetValue(IsShowCompareProperty);
            set => SetValue(IsShowCompareProperty, value);
        }

        public bool IsImageOriginalVisible
        {
            get => (bool)this.GetValue(IsImageOriginalVisibleProperty);
            set => SetValue(IsImageOriginalVisibleProperty, value);
        }

        public bool IsImageVisible
        {
            get => (bool)this.GetValue(IsImageVisibleProperty);
            set => SetValue(IsImageVisibleProperty, value);
        }

        public bool IsZoomImagesVisible
        {
            get => (bool)this.GetValue(IsZoomImagesVisibleProperty);
            set => SetValue(IsZoomImagesVisibleProperty, value);
        }

        /// <summary>
        /// Divider position of compare mode in device-independent units; RenderCompare multiplies
        /// it by the DPI scale.
        /// </summary>
        public double SplitterPosition
        {
            get => (double)this.GetValue(SplitterPositionProperty);
            set => SetValue(SplitterPositionProperty, value);
        }
        public static readonly DependencyProperty SplitterPositionProperty = DependencyProperty.Register("SplitterPosition", typeof(double), typeof(GLImageControl), new PropertyMetadata(OnSplitterPositionChanged));

        /// <summary>
        /// Switches RenderImage between compare drawing and single-image drawing.
        /// </summary>
        public static readonly DependencyProperty IsShowCompareProperty = DependencyProperty.Register("IsShowCompare", typeof(bool), typeof(GLImageControl), new PropertyMetadata(false, OnIsShowCompareChanged));

        public static readonly DependencyProperty IsImageOriginalVisibleProperty = DependencyProperty.Register("IsImageOriginalVisible", typeof(bool), typeof(GLImageControl), new PropertyMetadata(false));

        /// <summary>
        /// When false, single-image drawing shows the original renderers instead of the processed
        /// ones.
        /// </summary>
        public static readonly DependencyProperty IsImageVisibleProperty = DependencyProperty.Register("IsImageVisible", typeof(bool), typeof(GLImageControl), new PropertyMetadata(false, OnIsImageVisibleChanged));

        /// <summary>
        /// Chooses zoom renderers over fit-to-screen renderers in both single and compare drawing.
        /// </summary>
        public static readonly DependencyProperty IsZoomImagesVisibleProperty = DependencyProperty.Register("IsZoomImagesVisible", typeof(bool), typeof(GLImageControl), new PropertyMetadata(false, OnIsZoomImagesVisibleChanged));
        #endregion

        #region public bool IsMaskVisible

        public bool IsMaskVisible
        {
            get => (bool)this.GetValue(IsMaskVisibleProperty);
            set => SetValue(IsMaskVisibleProperty, value);
        }

        public static readonly DependencyProperty IsMaskVisibleProperty = DependencyProperty.Register("IsMaskVisible", typeof(bool), typeof(GLImageControl), new PropertyMetadata(false,OnIsMaskVisibleChanged));

        public bool IsFillEmptyMask
        {
            get => (bool)GetValue(IsFillEmptyMaskProperty);
            set => SetValue(IsFillEmptyMaskProperty, value);
        }

        /// <summary>
        /// Defaults to true: a missing mask is then created fully set (value 1.0), otherwise fully
        /// clear (0.0).
        /// </summary>
        public static readonly DependencyProperty IsFillEmptyMaskProperty = DependencyProperty.Register("IsFillEmptyMask", typeof(bool), typeof(GLImageControl), new PropertyMetadata(true));

        #endregion

        #region public ICommand DpiChangedCommand

        public ICommand DpiChangedCommand
        {
            get => (ICommand)this.GetValue(DpiChangedCommandProperty);
            set => SetValue(DpiChangedCommandProperty, value);
        }

        public static readonly DependencyProperty DpiChangedCommandProperty = DependencyProperty.Register("DpiChangedCommand", typeof(ICommand), typeof(GLImageControl));
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The OpenGL context is resolved before Init because Init builds the FBO bitmap from its
        /// render and device context handles.
        /// </summary>
        public GLImageControl()
        {
            this.InitializeComponent();

            this._openGlContext = Common.Infrastructure.ApplicationEnvironment.IOContainer.Instance.Resolve<OpenGLContext>();

            Init();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Must be called before any image arrives, since only here are the callbacks connected.
        /// Image callbacks are assigned with =, so another call replaces them, while
        /// ImageStateInfoChanged uses +=, so each call adds one more handler. Throws when
        /// renderManager is null.
        /// </summary>
        public void SetRenderManager(IRenderManager renderManager)
        {
            this._renderManager = renderManager.OrThrowIfNull(nameof(renderManager));

            this._renderManager.RenderImageCurrentChanged = this.OnImageChanged;
            this._renderManager.RenderImageCurrentPartZoomChanged = this.OnPartImageZoomChanged;
            this._renderManager.RenderImageCurrentZoomChanged = this.OnImageZoomChanged;
            this._renderManager.RenderImageOriginalChanged = this.OnImageOriginalChanged;
            this._renderManager.RenderImageOriginalZoomChanged = this.OnImageZoomOriginalChanged;
            this._renderManager.RenderMaskZoomChanged = this.OnZoomMaskChanged;
            this._renderManager.ImageStateInfoChanged += this.OnImageStateInfoChanged;
            // Lets the image state push a new ImageStateInfo into this control directly, through
            // the same path as the change event.
            this._renderManager.ImageState.ForceUpdateImageStateInfo = this.ForceUpdateImageStateInfo;
        }

        /// <summary>
        /// OpenGL setup in the process runs at most once, but the support message is shown for each
        /// control built while OpenGL is unsupported; such a control keeps null renderers and
        /// bitmap.
        /// </summary>
        private void Init()
        {
            this.InitGL();
            this.CheckOpenGLSupport();

            if (AppStorages.LoaderApp.IsOpenGLSupported == false) { return; }

            this._openGLBitmap = new OpenGLBitmap(IntPtr.Zero, this._openGlContext.RenderContextHandle, this._openGlContext.DeviceContextHandle)
            { RenderContextType = RenderContextType.FBO };
            // Every renderer starts with bilinear filtering for both filter slots;
            // SetZoomImageFiltering later changes the second slot of the zoom renderers.
            this.RenderImageFitToScreen = new RenderImage("FIT", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            this.RenderImageFitToScreenOriginal = new RenderImage("FIT_ORIG", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            this.RenderImageZoom = new RenderImage("ZOOM", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            this.RenderImageZoomOriginal = new RenderImage("ZOOM_ORIG", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            this.RenderImageZoomMask = new RenderImage("MASK", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            this.RenderImagePartial = new RenderImage("PART", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            this.RenderImageMaskPartial = new RenderImage("MASK_PART", MiplGLTextureFilter.MIPL_FILTER_BILINEAR, MiplGLTextureFilter.MIPL_FILTER_BILINEAR);
            // Starting orientation is the identity, matching the IMOR_TOPLEFT case of
            // ImageOrientationChanged.
            this.Angle = 0;
            this.HFlip = false;
            this.VFlip = false;

        }

        /// <summary>
        /// Renders without a drawing delegate. With updateWritableImage false, the result is
        /// discarded and the pass only performs GL work.
        /// </summary>
        public void Render(bool updateWritableImage)
        {
            if (this._openGLBitmap == null)
                return;

            var wImage = this._openGLBitmap.RenderImage(updateWritableImage);

            if (updateWritableImage)
                this.ImageSource = wImage;
        }

        /// <summary>
        /// Runs delegate r inside the FBO pass. Callbacks pass false to upload or modify textures
        /// without changing the displayed image, and RenderImage passes true to publish.
        /// </summary>
        public void Render(bool updateWritableImage, OpenGLBitmap.RenderFuncDelegate r)
        {
            if (this._openGLBitmap == null)
                return;
            var wImage = this._openGLBitmap.RenderImage(updateWritableImage, r);

            if (updateWritableImage)
                this.ImageSource = wImage;
        }

        /// <summary>
        /// Resizes the FBO only when the grid size changes. The size is stored before the zero
        /// check, so a repeated zero size is also skipped. The control gets the size in
        /// device-independent units and the FBO gets it in physical pixels.
        /// </summary>
        public void UpdateGLSize(System.Windows.Size gridSize)
        {
            if (this._openGLBitmap == null)
                return;

            if (this._controlSize == gridSize)
                return;

            this._controlSize = gridSize;

            if (gridSize.Width == 0 || gridSize.Height == 0) { return; }

            this.Width = gridSize.Width;
            this.Height = gridSize.Height;

            // Uses _controlWidth and _controlHeight, which read ImageStateInfo rather than
            // gridSize, so ImageStateInfo must already hold this grid size, as UpdateImageState
            // ensures.
            this._openGLBitmap.UpdateOpenGLSize(this._controlWidth, this._controlHeight);
        }

        /// <summary>
        /// Clears color and depth before each frame. Color bytes are mapped to the 0–1 range, e.g.
        /// 128 / 255 ≈ 0.502. With no brush the previous clear color of the context stays in
        /// effect.
        /// </summary>
        private void RenderBefore(OpenGL gl)
        {
            if (this.BackgroundColor != null)
                gl.ClearColor(this.BackgroundColor.Color.R / 255f, this.BackgroundColor.Color.G / 255f, this.BackgroundColor.Color.B / 255f, this.BackgroundColor.Color.A / 255f);

            gl.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);
        }

        /// <summary>
        /// Copies the partial texture into the zoom texture at the stored offsets.
        /// </summary>
        private void UpdateZoomWithPartial(object sender, OpenGLEventArgs args)
        {
            this.RenderImageZoom.UpdateWith(this.RenderImagePartial, this._partialRectOffsetX, this._partialRectOffsetY);
        }

        private void UpdateZoomMaskWithPartial(object sender, OpenGLEventArgs args)
        {
            this.RenderImageZoomMask.UpdateWith(this.RenderImageMaskPartial, this._partialRectOffsetX, this._partialRectOffsetY);
        }

        private void UpdateZoomMask(object sender, OpenGLEventArgs args)
        {
            this.RenderImageZoomMask.Update(args.OpenGL);
        }

        /// <summary>
        /// Allocates an ARGB32 mask texture as large as the requested size of the zoom image.
        /// </summary>
        private void CreateEmptyZoomMask(object sender, OpenGLEventArgs args)
        {
            this.RenderImageZoomMask.CreateResources(this.RenderImageZoom.GetGLImage().requested_image_width(), this.RenderImageZoom.GetGLImage().requested_image_height(), MiplGLTextureFormat.MIPL_DATATYPE_ARGB32);
        }

        /// <summary>
        /// Draws the zoom texture across the whole drawing area with scale 0 and no offset, then
        /// optionally overlays the mask. The texture update runs even when no current image is set.
        /// </summary>
        private void RenderZoomImage(object sender, OpenGLEventArgs args)
        {
            OpenGL gl = args.OpenGL;
            this.RenderBefore(gl);

            var render = RenderOriginal ? RenderImageZoomOriginal : this.RenderImageZoom;

            // Pushes any pending image data of the chosen renderer to its texture before drawing.
            render.Update(gl);

            var scale = (float)(this.ImageStateInfo != null ? this.ImageStateInfo.Scale : 0);
            if (Image == null) return;
            float controlWidth = this._controlWidth;
            float controlHeight = this._controlHeight;
            render.SetFlipRotation(this.Angle, this.HFlip, this.VFlip);
            render.Draw(controlWidth, controlHeight, 0, 0, 0);

            if (IsMaskVisible || _isBrushing)
            {
                gl.Enable(OpenGL.GL_BLEND);
                // ONE / ONE_MINUS_SRC_ALPHA blending adds the mask color over the image, weighted
                // by the mask's inverse alpha, i.e. premultiplied-alpha compositing.
                gl.BlendFunc(OpenGL.GL_ONE, OpenGL.GL_ONE_MINUS_SRC_ALPHA);

                RenderImageZoomMask.SetFlipRotation(Angle, HFlip, VFlip);
                RenderImageZoomMask.DrawMask(controlWidth, controlHeight, 0, 0, 0);
                gl.Disable(OpenGL.GL_BLEND);
            }


        }

        /// <summary>
        /// Draws the fit-to-screen texture with the state's scale and pan position, all 0 when no
        /// state is set. RenderOriginal selects between processed and original.
        /// </summary>
        private void RenderFitToScreen(object sender, OpenGLEventArgs args)
        {
            OpenGL gl = args.OpenGL;
            this.RenderBefore(gl);

            var render = RenderOriginal ? RenderImageFitToScreenOriginal : this.RenderImageFitToScreen;

            render.Update(gl);
            
            float controlWidth = this._controlWidth;
            float controlHeight = this._controlHeight;
            float scale = (float)(this.ImageStateInfo != null ? this.ImageStateInfo.Scale : 0);
            float posX = (float)(this.ImageStateInfo != null ? this.ImageStateInfo.Position.X : 0);
            float posY = (float)(this.ImageStateInfo != null ? this.ImageStateInfo.Position.Y : 0);

            render.SetFlipRotation(this.Angle, this.HFlip, this.VFlip);
            render.Draw(controlWidth, controlHeight, scale, posX, posY);
        }

        /// <summary>
        /// Draws only the cleared background; used while no processed image is present.
        /// </summary>
        private void RenderBackground(object sender, OpenGLEventArgs args)
        {
            OpenGL gl = args.OpenGL;
            this.RenderBefore(gl);
        }

        /// <summary>
        /// Draws the processed and original textures split at the splitter, using either the zoom
        /// pair or the fit-to-screen pair per RenderZoom. Unlike the other drawing paths, it does
        /// not call Update on the renderers, so it shows whatever the textures already hold.
        /// </summary>
        private void RenderCompare(object sender, OpenGLEventArgs args)
        {
            OpenGL gl = args.OpenGL;
            this.RenderBefore(gl);

            float controlWidth = this._controlWidth;
            float controlHeight = this._controlHeight;

            var rend = RenderZoom ? RenderImageZoom : RenderImageFitToScreen;
            var rend_orig = RenderZoom ? RenderImageZoomOriginal : RenderImageFitToScreenOriginal;

            float scale = (float)(this.ImageStateInfo != null ? this.ImageStateInfo.Scale : 0);
            // The zoom pair is drawn with scale and offset zero, as in RenderZoomImage; only the
            // fit-to-screen pair uses the state's scale and position.
            if (RenderZoom)
                scale = 0.0f;
            float posX = RenderZoom ? 0  : (float)(this.ImageStateInfo.Position.X);
            float posY = RenderZoom ? 0 : (float)(this.ImageStateInfo.Position.Y);

            MiplProfiler.ProfileBegin("DrawCompare");

            uint tex_id = rend.GetTexID();
            uint tex_id_orig = rend_orig.GetTexID();
            // Texture size comes from the processed renderer and is used for both halves.
            uint w = rend.GetImageRectWidth();
            uint h = rend.GetImageRectHeight();

            var orientation = new MiplGLImageOrientation(Angle, HFlip, VFlip, scale, posX, posY);
            // Passes the processed renderer's IsMelissaRGB result to the orientation as its
            // conversion flag.
            orientation.SetNeedConvertion(rend.IsMelissaRGB());

            // The splitter is converted to physical pixels to match the drawing area, e.g. 400 ×
            // 1.5 = 600.
            MiplGLRenderer.DrawCompare(tex_id,
                                       tex_id_orig,
                                       (float)(this.SplitterPosition * this.ImageStateInfo.DpiScale),
                                       controlWidth, controlHeight,
                                       w, h,
                                       orientation);
            MiplProfiler.ProfileEnd();
        }

        /// <summary>
        /// Chooses the drawing path and publishes the frame: background only without a processed
        /// image, compare when IsShowCompare is set, otherwise zoom or fit-to-screen. In single
        /// mode RenderOriginal is set from IsImageVisible before drawing, so a hidden processed
        /// image shows the original instead.
        /// </summary>
        private void RenderImage()
        {
            if (this.Image == null)
            {
                this.Render(true, this.RenderBackground);
                return;
            }

            if (this.IsShowCompare)
            {
                RenderZoom = IsZoomImagesVisible;
                Render(true, this.RenderCompare);
            }
            else
            {
                RenderOriginal = !IsImageVisible;
                if (IsZoomImagesVisible)
                    Render(true, RenderZoomImage);
                else
                    Render(true, RenderFitToScreen);
                RenderOriginal = !IsImageVisible;
            }
        }

        /// <summary>
        /// Maps the state's orientation to Angle and flips, starting from identity each time. For
        /// example, IMOR_LEFTBOT gives Angle 90 with both flips. The cache starts at the enum's
        /// default value, so a first orientation equal to it leaves the identity from Init.
        /// </summary>
        private void ImageOrientationChanged()
        {
            if (this.ImageStateInfo == null)
                return;

            if (this.ImageStateInfo.FlipRotateInfo == null)
                return;

            var orientation = this.ImageStateInfo.FlipRotateInfo.GetImageOrientation();
            if (orientation == this._imageOrientation)
                return;

            this._imageOrientation = orientation;

            Angle = 0;
            HFlip = false;
            VFlip = false;

            switch (orientation)
            {
                case ImageOrientationEnum.IMOR_TOPLEFT:
                    break;
                case ImageOrientationEnum.IMOR_TOPRIGHT:
                    HFlip = true;
                    break;
                case ImageOrientationEnum.IMOR_BOTRIGHT:
                    HFlip = VFlip = true;
                    break;
                case ImageOrientationEnum.IMOR_BOTLEFT:
                    VFlip = true;
                    break;
                case ImageOrientationEnum.IMOR_LEFTTOP:
                    Angle = 90;
                    HFlip = true;
                    break;
                case ImageOrientationEnum.IMOR_RIGHTTOP:
                    Angle = 90;
                    break;
                case ImageOrientationEnum.IMOR_RIGHTBOT:
                    Angle = 90;
                    VFlip = true;
                    break;
                case ImageOrientationEnum.IMOR_LEFTBOT:
                    Angle = 90;
                    HFlip = VFlip = true;
                    break;
            }
        }

        /// <summary>
        /// Clears the size cache so that the next UpdateGLSize resizes again. When a zoom image and
        /// a mask texture exist, installs a zero-valued mask the size of the zoom image and uploads
        /// it. The displayed frame is not republished here.
        /// </summary>
        private static void OnUpdateControlTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gl = d as GLImageControl;
            gl._controlSize = System.Windows.Size.Empty;
            if (gl.ImageZoom != null && gl.ImageZoom.GLImage != null && gl.RenderImageZoomMask.GetGLImage() != null)
            {
                var img = gl.ImageZoom.GLImage;

                var width = img.requested_image_width();
                var height = img.requested_image_height();

                var mask = new MiplGLImageMask(0, width, height);
                gl.RenderImageZoomMask.SetGLImage(mask, mask.requested_image_width(), mask.requested_image_height());
                gl.Render(false, gl.UpdateZoomMask);
            }
        }

        /// <summary>
        /// Clears the size cache and installs a 0 × 0 zero-valued mask, uploaded without
        /// republishing the frame.
        /// </summary>
        private static void OnClearMaskTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gl = d as GLImageControl;

            gl._controlSize = System.Windows.Size.Empty;

            var mask = new MiplGLImageMask(0, 0, 0);
            gl.RenderImageZoomMask.SetGLImage(mask, mask.requested_image_width(), mask.requested_image_height());
            gl.Render(false, gl.UpdateZoomMask);
        }

        /// <summary>
        /// Redraws only in compare mode, the only mode that uses the splitter.
        /// </summary>
        private static void OnSplitterPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gl = d as GLImageControl;

            if (gl.IsShowCompare)
            {
                gl.RenderImage();
            }
        }

        /// <summary>
        /// Redraws only when both the processed and the original image exist, since either may be
        /// shown.
        /// </summary>
        private static void OnIsImageVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gl = d as GLImageControl;

            if (gl != null && gl.Image != null && gl.ImageOriginal != null)
            {
                gl.RenderImage();
            }
        }

        private static void OnIsShowCompareChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gl = d as GLImageControl;

            gl.RenderImage();
        }

        /// <summary>
        /// Handler of the manager's state event; it shares UpdateImageState with the forced-update
        /// path.
        /// </summary>
        private void OnImageStateInfoChanged(ImageStateInfo info)
        {
            this.UpdateImageState(info);
        }

        private void ForceUpdateImageStateInfo(ImageStateInfo info)
        {
            this.UpdateImageState(info);
        }

        /// <summary>
        /// Order matters: the orientation is set first because the later callbacks swap sizes by
        /// Angle, and the size is updated before drawing. info must not be null, since its grid
        /// size is read directly.
        /// </summary>
        private void UpdateImageState(ImageStateInfo info)
        {
            this.ImageStateInfo = info;

            this.ImageOrientationChanged();

            this.UpdateGLSize(this.ImageStateInfo.ImagesGridSize);

            // Stores state and resizes even when no images have arrived yet, but draws only when
            // both exist.
            if (this.Image == null || this.ImageOriginal == null)
                return;
            this.RenderImage();
        }

        /// <summary>
        /// Loads the original image into the fit-to-screen original renderer and returns renderId
        /// after drawing. It returns null without drawing when the image, the state or the renderer
        /// is missing; the image is stored even then.
        /// </summary>
        private long? OnImageOriginalChanged(ImageVary image, long renderId)
        {
            ImageOriginal = image;

            if (image?.GLImage == null)
                return null;

            if (this.ImageStateInfo == null)
                return null;


            var width = (uint)this.ImageStateInfo.ImagePixelSize.Width;
            var height = (uint)this.ImageStateInfo.ImagePixelSize.Height;

            // Quarter-turn orientations swap the texture size, e.g. 4000 × 3000 becomes 3000 ×
            // 4000.
            if (Angle == 90 || Angle == 270)
            {
                var temp = width;
                width = height;
                height = temp;
            }

            if (this.RenderImageFitToScreenOriginal == null)
                return null;

            this.RenderImageFitToScreenOriginal.SetGLImage(this.ImageOriginal.GLImage, width, height);
            UpdateFlipRotate(this, RenderImageFitToScreenOriginal, ImageOriginal);

            // Makes the texture pass below update the original renderer; RenderImage then resets
            // the flag from IsImageVisible.
            RenderOriginal = true;

            Render(false,RenderFitToScreen);
            this.RenderImage();

            return renderId;
        }
        /// <summary>
        /// Redraws only when the mask is hidden. When the mask is shown, the overlay appears with
        /// the next render.
        /// </summary>
        private static void OnIsMaskVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as GLImageControl;
            if(!obj.IsMaskVisible)
            obj.RenderImage();
        }

        private static void OnIsZoomImagesVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gl = d as GLImageControl;

            if (gl.ImageOriginal == null || gl.Image == null)
                return;
            gl.RenderImage();
        }

        /// <summary>
        /// Loads the processed image into the fit-to-screen renderer, using the same size swap and
        /// return rules as OnImageOriginalChanged. It also ends brushing, so the mask overlay again
        /// follows IsMaskVisible.
        /// </summary>
        private long? OnImageChanged(ImageVary image, long renderId)
        {
            _isBrushing = false;
            Image = image;

            if(image?.GLImage == null)
                return null;

            if (this.ImageStateInfo == null)
                return null;

            var width = (uint)this.ImageStateInfo.ImagePixelSize.Width;
            var height = (uint)this.ImageStateInfo.ImagePixelSize.Height;

            if (Angle == 90 || Angle == 270)
            {
                var temp = width;
                width = height;
                height = temp;
            }

            // This renderer is created in the same Init block as RenderImageFitToScreen, so it is
            // null only when Init returned early.
            if (this.RenderImageFitToScreenOriginal == null)
                return null;

            this.RenderImageFitToScreen.SetGLImage(this.Image.GLImage, width, height);
            UpdateFlipRotate(this, RenderImageFitToScreen, Image);

            RenderOriginal = false;

            this.Render(false, this.RenderFitToScreen);
            this.RenderImage();

            return renderId;
        }

        /// <summary>
        /// Loads the zoomed original at its own requested size, without the quarter-turn swap. Its
        /// filter is set from the current zoom scale, or 0 without state.
        /// </summary>
        private long? OnImageZoomOriginalChanged(ImageVary image, long renderId)
        {
            ImageZoomOriginal = image;

            if(image?.GLImage == null)
                return null;

            if (this.RenderImageZoomOriginal == null)
                return null;

            this.RenderImageZoomOriginal.SetGLImage(ImageZoomOriginal.GLImage, ImageZoomOriginal.GLImage.requested_image_width(), ImageZoomOriginal.GLImage.requested_image_height());
            UpdateFlipRotate(this, RenderImageZoomOriginal, ImageZoomOriginal);
            SetZoomImageFiltering(ImageStateInfo?.Scale ?? 0, RenderImageZoomOriginal, ImageZoomOriginal);

            RenderOriginal = true;
            Render(false, this.RenderZoomImage);
            this.RenderImage();

            return renderId;
        }


        /// <summary>
        /// Installs a new zoom mask sized to the current zoom image and sets brushing, so the mask
        /// stays drawn. Returns null without a zoom image.
        /// </summary>
        private long? OnZoomMaskChanged(ImageVary image, long renderId)
        {
            if (this.ImageZoom?.GLImage == null)
                return null;

            this._isBrushing = true;
            var width = this.ImageZoom.GLImage.requested_image_width();
            var height = this.ImageZoom.GLImage.requested_image_height();

            if (image.GLImageMask != null)
            {
                this.RenderImageZoomMask.SetGLImage(image.GLImageMask, width, height);
                this.Render(false, this.UpdateZoomMask);
            }
            else
            {
                // A missing mask is filled with 1.0, or with 0.0 when IsFillEmptyMask is false.
                float maskValue = 1.0f;

                if (!IsFillEmptyMask)
                    maskValue = 0.0f;

                var mask = new MiplGLImageMask(maskValue, width, height);
                this.RenderImageZoomMask.SetGLImage(mask, mask.requested_image_width(), mask.requested_image_height());
                this.Render(false, this.UpdateZoomMask);
            }

            this.RenderImage();

            return renderId;
        }

        /// <summary>
        /// Loads the zoomed processed image, ends brushing and, when the image asks for mask
        /// rendering, installs its mask. A missing mask is filled as in OnZoomMaskChanged.
        /// </summary>
        private long? OnImageZoomChanged(ImageVary image, long renderId)
        {
            _isBrushing = false;
            ImageZoom = image;

            if(image?.GLImage == null)
                return null;

            if(RenderImageZoom == null)
                return null;

            this.RenderImageZoom.SetGLImage(ImageZoom.GLImage, ImageZoom.GLImage.requested_image_width(), ImageZoom.GLImage.requested_image_height());
            UpdateFlipRotate(this, RenderImageZoom, ImageZoom);
            SetZoomImageFiltering(ImageStateInfo?.Scale ?? 0, RenderImageZoom, ImageZoom);

            RenderOriginal = false;

            // Uploads the zoom texture before the mask is sized from the same zoom image.
            Render(false, RenderZoomImage);

            // mask initialize
            if(this.ImageZoom.IsMaskRender)
            {
                 var width = this.ImageZoom.GLImage.requested_image_width();
                 var height = this.ImageZoom.GLImage.requested_image_height();

                if (this.ImageZoom.GLImageMask != null)
                {
                    this.RenderImageZoomMask.SetGLImage(ImageZoom.GLImageMask, width, height);
                    this.Render(false, this.UpdateZoomMask);
                }
                else
                {
                    float maskValue = 1.0f;

                    if (!IsFillEmptyMask)
                        maskValue = 0.0f;

                    var mask = new MiplGLImageMask(maskValue, width, height);
                    this.RenderImageZoomMask.SetGLImage(mask, mask.requested_image_width(), mask.requested_image_height());
                    this.Render(false, this.UpdateZoomMask);
                }
            }

            this.RenderImage();

            return renderId;
        }

        /// <summary>
        /// Writes a patch into the zoom texture, and into the zoom mask when a patch mask is
        /// present, at UpdateRect's top-left. For example, a rect at (120, 64) lands at x 120, y
        /// 64.
        /// </summary>
        private long? OnPartImageZoomChanged(ImageVary image, long renderId)
        {
            PartImageZoom = image;

            if(image?.GLImage == null)
                return null;

            var updateRect = PartImageZoom.UpdateRect;

            // update part texture
            var partImage = PartImageZoom.GLImage;
            RenderImagePartial.SetGLImage(partImage, partImage.requested_image_width(), partImage.requested_image_height());
            
            // Offsets are stored before the pass because UpdateZoomWithPartial reads them during
            // it.
            _partialRectOffsetX = (uint)updateRect.Left;
            _partialRectOffsetY = (uint)updateRect.Top;

            this.Render(false, this.UpdateZoomWithPartial);

            // update part mask
            var partMask = PartImageZoom.GLImageMask;
            if (partMask != null)
            {
                RenderImageMaskPartial.SetGLImage(partMask, partMask.requested_image_width(), partMask.requested_image_height());

                _partialRectOffsetX = (uint)updateRect.Left;
                _partialRectOffsetY = (uint)updateRect.Top;

                this.Render(false, this.UpdateZoomMaskWithPartial);
            }

            // Republishes only when the processed zoom view is shown, since only that view uses
            // the patched textures.
            if (IsImageVisible && IsZoomImagesVisible)
                RenderImage();

            return renderId;
        }

        /// <summary>
        /// Copies the control's current angle and flips onto the given renderer.
        /// </summary>
        private static void UpdateFlipRotate(GLImageControl glImageControl, RenderImage ri, ImageVary imageVary)
        {
            bool hFlip = false;
            bool vFlip = false;
            float angle = glImageControl.Angle;
            hFlip = glImageControl.HFlip;
            vFlip = glImageControl.VFlip;
            ri.SetFlipRotation(angle, hFlip, vFlip);
        }

        /// <summary>
        /// The second filter becomes nearest when zoom is above 1 and the image is not low
        /// resolution, e.g. zoom 2.0 gives nearest and 0.5 gives bilinear; the first always stays
        /// bilinear.
        /// </summary>
        private static void SetZoomImageFiltering(double zoom, RenderImage ri, ImageVary imageVary)
        {
            MiplGLTextureFilter filter = (zoom > 1 && !imageVary.IsLowResolution) ? MiplGLTextureFilter.MIPL_FILTER_NEAREST : MiplGLTextureFilter.MIPL_FILTER_BILINEAR;
            ri.SetFiltering(MiplGLTextureFilter.MIPL_FILTER_BILINEAR, filter);
        }

        /// <summary>
        /// Runs GL setup once per process through shared flags; support means MiplGLRenderer.Init
        /// returned a positive value.
        /// </summary>
        private void InitGL()
        {
            if (AppStorages.LoaderApp.IsOpenGLLoaded) return;

            AppStorages.LoaderApp.IsOpenGLSupported = (MiplGLRenderer.Init() > 0);
            AppStorages.LoaderApp.IsOpenGLLoaded = true;
        }

        /// <summary>
        /// Shows a translated message when OpenGL is unsupported; it runs for every constructed
        /// control.
        /// </summary>
        private void CheckOpenGLSupport()
        {
            if (AppStorages.LoaderApp.IsOpenGLSupported) return;

            MessageBox.Show("OpenGL 3.3 and later is required for this application to run.\\nTry updating your graphics drivers.".Translate(), "<AppName>".Translate());
        }

        /// <summary>
        /// Writes the message to the log at warning level.
        /// </summary>
        private static void DebugWriteLine(string str)
        {
            Log.Warning(str);
        }
        #endregion
    }
}
