/*
 * Base contract for disposable generative processors. Callers initialise rendering from an image
 * context and can snapshot state as a string id through StoreState, then restore it through
 * RestoreState. A generated response can be applied either inline or from an image path. Events
 * report state restores, data and underlay changes, generated requests and export requests.
 */
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.ImageProcessing;

public interface IGenerativeProcessor : IDisposable
{
    event Action<OutState> StateRestored;
    event Action<GenerativeData> DataChanged;
    event Action<GenerativeData> UnderlayDataChanged;
    event Action<RequestInput> RequestGenerated;
    event Action<IExportImageInfo> ExportRequested;

    string ProcessorGuid { get; }
    IntSize GetCanvasSize();

    void InitRender(ImageContext context);
    void InitUnderlayRender(int maxSide);
    void SetRenderContext(ImageContext context);

    string StoreState();
    void RestoreState(string stateId);

    void ApplyGeneratedResponse(string response, IntSize inferenceSize);
    void ApplyGeneratedResponseByPath(string imagePath, IntSize inferenceSize);

    void GenerateDataForExport();
    bool IsInInitialState();
}
