/*
 * Holds one OpenGL texture and the Mipl GL image it is filled from, plus the orientation and
 * filter settings used when drawing. The setters only record requests or set flags; the GL work
 * happens in Update. Update must run with the OpenGL context before Draw for a new image or a
 * filter change to reach the texture. A texture is recreated only when the image dimensions differ
 * from the last upload or the filters change. Otherwise pixels are uploaded into the existing
 * texture. Draw and DrawMask build an orientation from the stored rotation, flips, zoom and
 * offsets, then draw a full-window quad from the texture.
 */
using SharpGL;
using MiplWrapper;

namespace Common.GLImageView.UserControls.Models
{
  // Класс контейнер для отображаемых изображений.
  // Содержит текстуру для отображения, ссылку на Mipl-изображение.
  // Загружает данные из Магазина изображений в текстуру.
  // Рисует загруженное изображение.

  public class RenderImage
    {
        #region Fields

        /// <summary>
        /// Both flags are set by SetGLImage and SetFiltering and cleared in UpdateDirect.
        /// </summary>
        private bool _needRecreateTexture;
        private bool _needUpdateFiltering;
        private uint _textureID;
        /// <summary>
        /// Holds the dimensions of the last uploaded image, used to decide whether the texture must
        /// be reallocated. They start at 0, so the first non-empty image always creates a texture.
        /// </summary>
        private uint _width;
        private uint _height;
        /// <summary>
        /// This rect size is passed to the renderer at draw time and is kept separately from the
        /// texture dimensions.
        /// </summary>
        private uint _rectWidth;
        private uint _rectHeight;
        private float _rotationAngle;
        private bool _hFlip;
        private bool _vFlip;
        private MiplWrapper.MiplGLTextureFilter _minFilter;
        private MiplWrapper.MiplGLTextureFilter _magFilter;
        /// <summary>
        /// Two buffer IDs that DeleteResources releases together with the texture.
        /// </summary>
        private uint[] _texturePixelBufferObjectIDs;
        private bool _needUpdateTextureFromPbo;
        private MiplGLImageBase _glImage;
        private string _name;

        #endregion Fields

        #region Constructor

        public RenderImage(string name, MiplGLTextureFilter minFilter,
            MiplGLTextureFilter magFilter)
        {
            _needRecreateTexture = false;
            _needUpdateFiltering = false;
            _textureID = 0;
            _width = _height = 0;
            _rectWidth = _rectHeight = 0;
            _texturePixelBufferObjectIDs = new uint[2];
            _needUpdateTextureFromPbo = false;
            _rotationAngle = 0;
            _hFlip = _vFlip = false;
            _name = name;

            _minFilter = minFilter;
            _magFilter = magFilter;
        }

        #endregion Constructor

        #region Public

        /// <summary>
        /// Ширина отображаемой области.
        /// </summary>
        public uint GetImageRectWidth()
        {
            return _rectWidth;
        }

        /// <summary>
        /// Высота отображаемой области.
        /// </summary>
        public uint GetImageRectHeight()
        {
            return _rectHeight;
        }

        /// <summary>
        /// Ширина созданной текстуры.
        /// </summary>
        public uint GetTextureWidth()
        {
            // This reads the current image rather than the allocated texture, so it already
            // reflects a pending image before Update runs. An image must have been set first.
            return _glImage.width();
        }

        /// <summary>
        /// Высота созданной текстуры.
        /// </summary>
        public uint GetTextureHeight()
        {
            return _glImage.height();
        }

        /// <summary>
        /// ID созданной текстуры.
        /// </summary>
        public uint GetTexID()
        {
            return _textureID;
        }

        /// <summary>
        /// Текущее Mipl-изображение.
        /// </summary>
        public MiplGLImageBase GetGLImage()
        {
            return _glImage;
        }

        /// <summary>
        /// Проверка наличия запросов на обновление.
        /// </summary>
        public bool IsUpdatePending()
        {
            // A pending filter change is not included in this check.
            return _needRecreateTexture || _needUpdateTextureFromPbo;
        }

        /// <summary>
        /// Проверка цветовой модели изображения GLImage.
        /// </summary>
        public bool IsMelissaRGB()
        {
          // This delegates to the current image, which must be set.
          return _glImage.isMelissaRGB();
        }

        /// <summary>
        /// Запрос на изменение фильтрации.
        /// </summary>
        public void SetFiltering(MiplGLTextureFilter minFilter, MiplGLTextureFilter magFilter)
        {
            // Unchanged filters need no new texture.
            if (_minFilter == minFilter && _magFilter == magFilter)
            {
                return;
            }

            _minFilter = minFilter;
            _magFilter = magFilter;
            // Setting the same pair of filters again leaves the flag untouched and costs no
            // texture rebuild.
            _needUpdateFiltering = true;
        }

        /// <summary>
        /// Запрос на обновление изображения.
        /// </summary>
        public void SetGLImage(MiplGLImageBase glImage, uint rectW, uint rectH)
        {
            _rectWidth = rectW;
            _rectHeight = rectH;
            _glImage = glImage;
            // No GL calls happen here. The texture is filled or replaced on the next Update.
            _needRecreateTexture = true;
        }

        /// <summary>
        /// Запрос на изменения ориентации текстуры.
        /// </summary>
        public void SetFlipRotation(float angle, bool hFlip, bool vFlip)
        {
            // No flag is needed, because the orientation is built fresh on every Draw.
            _rotationAngle = angle;
            _hFlip = hFlip;
            _vFlip = vFlip;
        }

        /// <summary>
        /// Обновление ресурсов.
        /// </summary>
        public void Update(OpenGL gl)
        {
            MiplProfiler.ProfileBegin("Update");
            UpdateDirect(gl);
            MiplProfiler.ProfileEnd();
        }

        /// <summary>
        /// Обновление текущей текстуры указанной текстурой 'ri'.
        /// </summary>
        public void UpdateWith(RenderImage ri, uint offsetX, uint offsetY)
        {
            // This writes the other image's pixels into this texture at once, at the given offset,
            // using whatever texture ID is current. It has an effect only after Update has created
            // this image's texture.
            MiplGLRenderer.UpdateTexture(_textureID, ri.GetGLImage(), offsetX, offsetY);
        }
    
        public void UpdateWith(MiplGLImageMask imageMask, uint offsetX, uint offsetY)
        {
            MiplGLRenderer.UpdateTexture(_textureID, imageMask, offsetX, offsetY);
        }

        /// <summary>
        /// Отображение текущей текстуры с применением ориентации и масштабирования.
        /// </summary>
        public void Draw(float winWidth, float winHeight, float zoom, float offsetX, float offsetY)
        {
            MiplProfiler.ProfileBegin("Draw");
            MiplGLImageOrientation orientation = new MiplGLImageOrientation(_rotationAngle,
                _hFlip, _vFlip, zoom, offsetX, offsetY);

            if (_glImage != null)
            {
                // The colour conversion flag follows the image's colour model. Without an image,
                // the orientation keeps its default.
                orientation.SetNeedConvertion(_glImage.isMelissaRGB());
            }

            MiplGLRenderer.DrawFullscreenTexturedQuad(_textureID, winWidth, winHeight,
                _rectWidth, _rectHeight, orientation);
            MiplProfiler.ProfileEnd();
        }

        public void DrawMask(float winWidth, float winHeight, float zoom, float offsetX, float offsetY)
        {
            MiplProfiler.ProfileBegin("DrawMask");
            MiplGLImageOrientation orientation = new MiplGLImageOrientation(_rotationAngle,
                _hFlip, _vFlip, zoom, offsetX, offsetY);

            if (_glImage != null)
            {
                orientation.SetNeedConvertion(_glImage.isMelissaRGB());
            }

            // Marking the orientation as a mask is the only difference from Draw.
            orientation.SetMask(true);
            MiplGLRenderer.DrawFullscreenTexturedQuad(_textureID, winWidth, winHeight, _rectWidth, _rectHeight,
                orientation);
            MiplProfiler.ProfileEnd();
        }


        #endregion Public

        #region Private

        private void DeleteResources(OpenGL gl)
        {
            // DeleteTextures takes an array, so the single ID is wrapped in one.
            uint[] textureIDs = { _textureID };
            gl.DeleteTextures(1, textureIDs);
            MiplGLRenderer.DeletePixelBufferObject(_texturePixelBufferObjectIDs[0]);
            MiplGLRenderer.DeletePixelBufferObject(_texturePixelBufferObjectIDs[1]);
        }

        private void UpdateDirect(OpenGL gl)
        {
            if (_needRecreateTexture && _glImage != null)
            {
                MiplGLImageBase glImage = _glImage;
                // For example, after a 1024x768 upload, a new 1024x768 image reuses the texture. A
                // 2048x768 image deletes the old texture and creates a new one.
                if (glImage.width() != _width || glImage.height() != _height)
                {
                    // A texture ID of 0 means no texture has been created yet, so there is nothing
                    // to delete.
                    if (_textureID != 0)
                    {
                        DeleteResources(gl);
                    }

                    // This overload reads the data format from _glImage, which is the same image
                    // as glImage here.
                    CreateResources(glImage.width(), glImage.height());
                }

                MiplGLRenderer.UpdateTexture(_textureID, glImage, 0u, 0u);

                _width = glImage.width();
                _height = glImage.height();
                _needRecreateTexture = false;
                // A full upload replaces any pending buffer-based update, so both flags are
                // cleared.
                _needUpdateTextureFromPbo = false;
            }

            // An existing texture is recreated with the new filters and the current image is
            // uploaded into it again.
            if (_needUpdateFiltering)
            {
                // Without a texture or an image the request is simply dropped. The new filters
                // still apply later, because CreateResources reads _minFilter and _magFilter.
                if (_textureID != 0 && _glImage != null)
                {
                    DeleteResources(gl);
                    // The texture is rebuilt at the dimensions of the last upload.
                    CreateResources(_width, _height);
                    MiplGLRenderer.UpdateTexture(_textureID, _glImage, 0u, 0u);
                }
                _needUpdateFiltering = false;
            }
        }

        public void CreateResources(uint width, uint height)
        {
            // An image must be set, since the texture format comes from it.
            MiplGLTextureFormat glTextureFormat = _glImage.getDataFormat();
            _textureID = MiplGLRenderer.CreateDynamicTexture(width, height, glTextureFormat, _minFilter, _magFilter);
        }

        public void CreateResources(uint width, uint height, MiplGLTextureFormat fmt)
        {
            // This overload takes the format explicitly, so it does not need an image to be set.
            _textureID = MiplGLRenderer.CreateDynamicTexture(width, height, fmt, _minFilter, _magFilter);
        }

        #endregion Private
    }
}
