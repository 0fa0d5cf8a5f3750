/*
 * Adds a generation request built from a crop adjustment, an inference size and prompt text.
 */
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels;

namespace Common.Infrastructure.ImageProcessing;

public interface IGenExpandProcessor : IGenerativeProcessor
{
    void GenerateRequest(CropAdjustment cropAdjustment, IntSize inferenceSize, string promptText);
}
