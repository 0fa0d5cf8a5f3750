using System.Windows;
using System.Windows.Media;

namespace Common.Transform.Models
{
    /// <summary>
    /// State of the move-texture tool, kept as one instance for the application: where the
    /// texture's frame stands on the image (its top-left corner and size, in image pixels), its
    /// turn in degrees about the frame's centre and its mirroring. The matrix places the texture,
    /// of its own pixel size, in that frame.
    /// </summary>
    public class MoveTextureModel
    {
        public Point Position { get; set; }

        public Size Size { get; set; }

        public double Angle { get; set; }

        public FlipInfo Flip { get; set; } = new FlipInfo(false, false);

        /// <summary>
        /// The frame covers the whole texture, unturned and unmirrored, at the image's top-left.
        /// </summary>
        public void Reset(Size textureSize)
        {
            Position = new Point();
            Size = textureSize;
            Angle = 0;
            Flip = new FlipInfo(false, false);
        }

        /// <summary>
        /// The texture is centred on the origin, scaled to the frame and mirrored there, turned,
        /// and then moved to the frame's centre.
        /// </summary>
        public Matrix GetMatrix(Size textureSize)
        {
            var matrix = Matrix.Identity;
            matrix.Translate(-textureSize.Width / 2, -textureSize.Height / 2);
            matrix.Scale(Size.Width / textureSize.Width * (Flip.IsHorizontalFlip ? -1 : 1),
                         Size.Height / textureSize.Height * (Flip.IsVerticalFlip ? -1 : 1));
            matrix.Rotate(Angle);
            matrix.Translate(Position.X + Size.Width / 2, Position.Y + Size.Height / 2);
            return matrix;
        }
    }
}
