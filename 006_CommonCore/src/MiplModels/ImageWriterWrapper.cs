/*
 * Checks the arguments, then passes a single image or a list of layers to the injected writer and
 * unwraps the writer's result into a bool.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.Core.MiplModels
{
    public class ImageWriterWrapper : IImageWriterWrapper
    {
        private readonly IImageWriter _writer;

        public ImageWriterWrapper(IImageWriter writer)
        {
            _writer = writer.OrThrowIfNull(nameof(writer));
        }

        public bool WriteImageToFile(IMiplImage image, MiplExportParameters parameters)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Sets OriginalFileName from FileName on the caller's parameters object, so the change
            // remains after the call; the layers overload does not do this.
            if (string.IsNullOrEmpty(parameters.OriginalFileName))
            {
                parameters.OriginalFileName = parameters.FileName;
            }

            // GetData unwraps the writer's result into the returned bool.
            return _writer.WriteImageToFile(image, parameters).GetData();
        }

        public bool WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters)
        {
            if (layers == null)
            {
                throw new ArgumentNullException(nameof(layers));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            return _writer.WriteImageToFile(layers, parameters).GetData();
        }
    }
}
