/*
 * Builds a lazy image control from a byte array, or builds an IImage from an IMiplImage and its
 * flip and rotation info.
 */
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Infrastructure.Images
{
    public interface IImageFactory
    {
        LazyImageControl CreateLazyImage(byte[] imageBytes);

        IImage CreateImage(IMiplImage miplImage, FlipRotateInfo flipRotateInfo);
    }
}
