/*
 * Extends the point converter with scalar and size conversions to and from UI units, plus
 * SetImageSize, which takes a System.Drawing.Size.
 */
using System.Windows;
using DrawingSize = System.Drawing.Size;

namespace Common.Transform.Converters
{
    public interface IMoveTexturePositionConverter : IMiplMoveTexturePositionConverter
    {
        double ToUIFormat(in double value);
        double FromUIFormat(in double value);
        Size ToUIFormat(DrawingSize size);
        Size FromUIFormat(in Size value);
        void SetImageSize(DrawingSize size);
    }
}
