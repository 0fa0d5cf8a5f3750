using Common.Core.Interfaces;

namespace Common.Core.Document
{
    /// <summary>
    /// Interface for class that can switch to document load mode. 
    /// </summary>
    public interface IDocumentStateWriter
    {
        /// <summary>
        /// Start loading handler.
        /// </summary>
        void StartLoad();

        /// <summary>
        /// End loading handler.
        /// </summary>
        /// <param name="imageDocument">Loaded document instance.</param>
        void EndLoad(IImageDocument imageDocument);
    }
}
