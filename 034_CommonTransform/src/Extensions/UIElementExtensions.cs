using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Common.Transform.Extensions
{
    public static class UIElementExtensions
    {
        /// <summary>
        /// The element's render transform of the given type, itself or the first one inside its
        /// transform group; null when it has none.
        /// </summary>
        public static T GetTransform<T>(this UIElement element) where T : System.Windows.Media.Transform
        {
            if (element.RenderTransform is T transform)
                return transform;
            return (element.RenderTransform as TransformGroup)?.Children.OfType<T>().FirstOrDefault();
        }
    }
}
