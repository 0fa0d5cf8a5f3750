/*
 * Declares discarding a crop, reading the discarded flag, and resetting that flag.
 */
namespace Common.Core.Interfaces;

public interface ICropCommandMediator
{
    void DiscardCrop();
    bool IsCropDiscarded { get; }
    void ResetDiscardState();
}
