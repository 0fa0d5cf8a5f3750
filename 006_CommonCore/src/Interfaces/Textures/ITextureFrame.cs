using System;

namespace Common.Core.Interfaces.Textures
{
    /// <summary>
    /// Interface for IRolloverTextureFrame
    /// </summary>
    public interface ITextureFrame
    {
        /// <summary>
        /// Event occurred when user frame selected/unselected.
        /// </summary>
        event Action<bool> SelectionChanged;

        /// <summary>
        /// Select frame.
        /// </summary>
        void Select();

        /// <summary>
        /// UnSelect frame.
        /// </summary>
        void UnSelect();

        /// <summary>
        /// Set highlighted.
        /// </summary>
        /// <param name="isHighlighted">Hihligted.</param>
        void SetHighlighted(bool isHighlighted);
    }
}
