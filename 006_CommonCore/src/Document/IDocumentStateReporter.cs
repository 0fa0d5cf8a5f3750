using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;

namespace Common.Core.Document
{
    /// <summary>
    /// Interface for class that store event handlers related with document load. 
    /// </summary>
    public interface IDocumentStateReporter
    {
        /// <summary>
        /// Event occurs when new document load started.
        /// </summary>
        event Action<Task<IImageDocument>> NewLoadStarted;

        /// <summary>
        /// Event occurs when new document load finished.
        /// </summary>
        event Action<IImageDocument> NewLoadFinished;

        /// <summary>
        /// Gets document if it was loaded. Returns null, otherwise.
        /// </summary>
        /// <returns>Document if it is exists, null - otherwise.</returns>
        Task<IImageDocument> GetDocumentAsync();

        /// <summary>
        /// Wait while document load and return this one.
        /// </summary>
        /// <returns>Document if it is exists, null - otherwise.</returns>
        Task<IImageDocument> WaitDocumentAsync();
    }
}
