/*
 * Extends the generative processor with mask painting. It declares paired
 * BeginDrawing/FinishDrawing and StartStroke/FinishStroke calls around Stroke points that take
 * brush settings. The mask can be shown, cleared, stored under a returned id and restored by that
 * id. A prompt and inference size start generation.
 */
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.ImageProcessing;

public interface IGenEraseProcessor : IGenerativeProcessor
{
    void BeginDrawing();
    void FinishDrawing();
    void StartStroke();
    void Stroke(Offset point, RoundBrushSettings brushSetting);
    void FinishStroke();
    void SetShowMask(bool showMask);
    void SetDrawingMode(BrushModesEnum mode);
    void ClearMask();
    string StoreMask();
    void RestoreMask(string maskId);
    void GenerateRequest(string prompt, IntSize inferenceSize);
    void SetColorProfile(string profile);
    void BeginCompareBlindMode();
    void FinishCompareBlindMode();
}
