/*
 * Reports which tools are locked or unsupported, as lists of names. Computes locked tool types for
 * the current state, for a given state or for a preset, and answers whether a state or tool type
 * is locked.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.Interfaces
{
    public interface ILockedToolsHelper
    {
        IReadOnlyList<string> GetLockedTools();

        IReadOnlyList<string> GetNotSupportedTools();

        /// <summary>
        /// skipAlreadyLockedEdits defaults to false in every member that takes it.
        /// </summary>
        ToolType GetCurrentStateLockedToolsType(bool skipAlreadyLockedEdits = false);

        ToolType GetStateLockedToolsType(StateSettings state, bool skipAlreadyLockedEdits = false);

        ToolType GetPresetLockedToolsType(PresetSettings presetSettings);

        bool HasLockedTool(ToolType toolType);

        bool CurrentStateHasLockedTools(bool skipAlreadyLockedEdits = false);

        /// <summary>
        /// Only this member accepts an explicit list of unsupported tools, which defaults to null.
        /// </summary>
        bool StateHasLockedTools(StateSettings state, bool skipAlreadyLockedEdits = false,
            IReadOnlyList<string> notSupportedTools = null);
    }
}
