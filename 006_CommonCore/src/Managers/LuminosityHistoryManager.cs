/*
 * Adds an IsHistoryStarted flag to the base local history manager; StartHistory sets it, and Clear
 * resets it before the base clearing runs.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Brush;
using Common.Core.Models.History;
using Common.Core.Models.State;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;

namespace Common.Core.Managers;

public class LuminosityHistoryManager : BaseToolLocalHistoryManager
{
    public bool IsHistoryStarted { get; private set; }

    public void StartHistory()
    {
        IsHistoryStarted = true;
    }

    public override void Clear()
    {
        IsHistoryStarted = false;
        base.Clear();
    }
}
