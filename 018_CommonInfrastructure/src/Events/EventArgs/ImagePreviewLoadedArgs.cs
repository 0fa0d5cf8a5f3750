/*
 * Immutable payload that bundles an image model identifier, its loaded image and a cancellation
 * token, so one event argument can carry all three.
 */
using System;
using System.Threading;
using MiplWrapper;

namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// Used for sending necessary data through the eventAgregator.
    /// </summary>
    public class ImagePreviewLoadedArgs
    {
        public string ImageModelGuid { get; }
        public IMiplImage MiplImage { get; }
        /// <summary>
        /// The token is passed along unchanged, so subscribers can observe it to stop work tied to
        /// this preview.
        /// </summary>
        public CancellationToken CancellationToken { get; }

        public ImagePreviewLoadedArgs(string imageModelGuid, IMiplImage miplImage, CancellationToken cancellationToken)
        {
            ImageModelGuid = imageModelGuid;
            MiplImage = miplImage;
            CancellationToken = cancellationToken;
        }
    }
}
