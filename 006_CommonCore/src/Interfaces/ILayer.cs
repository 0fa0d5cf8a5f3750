/*
 * Declares a layer as an extension of ILayout. It adds the layer's type, image source, filters
 * group, workspace, raw develop parameters, transform matrix and thumbnail access. It also extends
 * ICloneable and IDisposable. Beside Clone, two Copy overloads take a uint copy id, and one of
 * them also takes an image and a resource path.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces.Filters;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Common.Core.Interfaces
{
    public interface ILayer : ILayout, IMaskInfo, ICloneable, IDisposable
    {
        int DisplayNumber { get; }
        LayerTypeEnum LayerType { get; }
        LayerImageTypeEnum LayerImageType { get; }
        bool IsPresetChanged { get; }
        IFiltersGroupDTO FiltersGroup { get;}
        string WorkspaceIdentifier { get; }
        bool IsWorkspaceChanged { get; }
        bool IsRaw { get; }
        bool IsBaseLayer { get; }
        double FiltersAmount { get; }        
        BitmapSource ImageMask { get; }
        IMiplImage ImageSource { get;}
        string CacheNameImageFile { get; }
        bool IsOriginalTextureModyfied { get; }
        ImageMappingModes ImageMappingMode { get; }
        DevelopParameters DevelopParameters { get; }
        Matrix TransformMatrix { get; }
        /// <summary>
        /// The only property that ILayer itself declares as settable; it maps string keys to double
        /// amounts.
        /// </summary>
        Dictionary<string, double> LayerPresetAmounts { get; set; }
        Guid TiledImageDataState { get; }

        Size GetImageSize();
        /// <summary>
        /// maxWidth and maxHeight are in-parameters, passed by read-only reference.
        /// </summary>
        Size GetMaxImageSize(Size size, in int maxWidth, in int maxHeight);
        /// <summary>
        /// The FlipRotateInfo type is written with its partial namespace because that namespace is
        /// not imported in this file.
        /// </summary>
        BitmapSource GetThumbnail(Size size, Infrastructure.Models.FlipRotate.FlipRotateInfo flipRotateInfo);
        void PresetCreated(IFiltersGroupDTO preset);
        void SetLayerOriginalTextureModyfied();
        ILayer Copy(uint copyId);
        ILayer Copy(uint copyId, IMiplImage image, string pathToResource);
        bool GetIsSyntheticTexture();
    }
}
