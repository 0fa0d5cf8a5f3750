/*
 * Image data that hands out its bytes and must be disposed.
 */
using System;

namespace Common.ImageProcessing.Primitives
{
    public interface ICommonImageInfo : IDisposable
    {
        byte[] GetBytes();
    }
}
