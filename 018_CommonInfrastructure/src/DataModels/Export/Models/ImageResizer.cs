/*
 * Computes export pixel sizes from an original image size and a resize mode. Resize picks the raw
 * target for the mode and passes box fitting to GetSizeForExplicitDimensions. It then applies two
 * caps in order: enlarge suppression, then a 15000-pixel long-edge limit that works by calling
 * Resize again in LongEdge mode. Every result comes from integer truncation.
 */
using System;
using System.Drawing;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    public static class ImageResizer
    {
        /// <summary>
        /// Upper bound on the long edge; it matches the 15000 limit in MaxSizeValidationRule.
        /// </summary>
        private const int _maxSize = 15000;

        /// <summary>
        /// width is the target edge for LongEdge and ShortEdge. height is read only by
        /// ExplicitDimensions, Dimensions and Fit. Results are truncated, not rounded.
        /// </summary>
        public static Size Resize(ResizeTypes resizeType, Size original, int width, int height = 0, bool isSuppressEnlarge = false)
        {
            // Width over height, so a value above 1 means landscape; square images fall into the
            // portrait branches below.
            double aspectRatio = (double)original.Width / original.Height;
            Size size;

            switch (resizeType)
            {
                // These modes keep the original size, subject to the caps after the switch.
                case ResizeTypes.ActualSize:
                case ResizeTypes.None:
                case ResizeTypes.Original:
                    size = original;
                    break;
                case ResizeTypes.ExplicitDimensions:
                case ResizeTypes.Dimensions:
                case ResizeTypes.Fit:
                    size = GetSizeForExplicitDimensions(original, width, height);
                    break;
                // Scales so the long edge equals width. Example: 4000x3000 with width 1000 gives
                // 1000x750, and 3000x4000 gives 750x1000.
                case ResizeTypes.LongEdge:
                    size = aspectRatio > 1
                             ? new Size(width, (int)(width / aspectRatio))
                             : new Size((int)(width * aspectRatio), width);
                    break;
                // Scales so the short edge equals width. Example: 4000x3000 with width 1000 gives
                // 1333x1000, truncated from 1333.3.
                case ResizeTypes.ShortEdge:
                    size = aspectRatio > 1
                             ? new Size((int)(width * aspectRatio), width)
                             : new Size(width, (int)(width / aspectRatio));
                    break;
                default:
                    throw new NotImplementedException(resizeType.ToString());
            }

            // Only height is compared. When it grows past the original height, the whole original
            // size is restored, and the long-edge cap below still runs afterwards.
            if (isSuppressEnlarge && size.Height > original.Height)
            {
                size = original;
            }

            // The long edge is width for landscape and height otherwise. Example: 20000x10000 at
            // ActualSize fails here and is rerun as LongEdge 15000, giving 15000x7500. That rerun
            // sets the long edge to exactly 15000, so it cannot trip the cap again.
            if (aspectRatio > 1 && size.Width > _maxSize || aspectRatio <= 1 && size.Height > _maxSize)
            {
                size = Resize(ResizeTypes.LongEdge, original, _maxSize);
            }

            return size;
        }

        /// <summary>
        /// Fits the original inside a requested box without changing its proportions. It first
        /// turns the box to match the image orientation, so the larger requested value always lies
        /// along the image's long edge.
        /// </summary>
        private static Size GetSizeForExplicitDimensions(Size original, int width, int height)
        {
            Size size;
            double aspectRatio;
            int heightOriginal, widthOriginal;
            int widthExplicit, heightExplicit;

            if (original.Width > original.Height)
            {
                widthOriginal = original.Width;
                heightOriginal = original.Height;

                if (width > height)
                {
                    widthExplicit = width;
                    heightExplicit = height;
                }
                else
                {
                    widthExplicit = height;
                    heightExplicit = width;
                }

                aspectRatio = (double)widthOriginal / heightOriginal;
                // t1 is the long edge the image would have if its short edge filled the box's
                // short side. If that overflows the box's long side, the long side governs
                // instead. Example: 4000x3000 in 1000x1000 gives t1 1333, which is too wide, so
                // the result is 1000x750; in 2000x800 it gives 1066x800.
                int t1 = (int)(heightExplicit * aspectRatio);

                if (t1 > widthExplicit)
                {
                    int t2 = (int)(widthExplicit / aspectRatio);
                    size = new Size(widthExplicit, t2);
                }
                else
                {
                    size = new Size(t1, heightExplicit);
                }
            }
            else
            {
                // Portrait and square images use height over width as the ratio, and the roles of
                // width and height in the result swap. Example: 3000x4000 in 1000x1000 gives t1
                // 1333, which is too tall, so the result is 750x1000.
                heightOriginal = original.Height;
                widthOriginal = original.Width;

                if (width > height)
                {
                    widthExplicit = width;
                    heightExplicit = height;
                }
                else
                {
                    widthExplicit = height;
                    heightExplicit = width;
                }

                aspectRatio = (double)heightOriginal / widthOriginal;
                int t1 = (int)(heightExplicit * aspectRatio);

                if (t1 > widthExplicit)
                {
                    int t2 = (int)(widthExplicit / aspectRatio);
                    size = new Size(t2, widthExplicit);
                }
                else
                {
                    size = new Size(heightExplicit, t1);
                }
            }

            return size;
        }
    }
}
