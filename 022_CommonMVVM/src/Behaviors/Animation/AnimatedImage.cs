using System.Windows.Controls;

namespace Common.MVVM.Behaviors.Animation
{
    /// <summary>
    /// Hosts the image that a connected animation flies between views.
    /// </summary>
    public class AnimatedImage : Decorator
    {
        public Image Image { get; } = new Image();

        public AnimatedImage()
        {
            Child = Image;
        }
    }
}
