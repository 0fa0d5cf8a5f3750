/*
 * Turns processing notifications into a single StatusChanged event carrying a busy flag, a
 * translated message and a filter type. NotifyStatusChanged drops tool names on the ignore list
 * and sets the busy flag only for STARTED. It then maps the tool name to a FilterType by enum
 * parsing and builds the message from either the processing type or that filter's name. Reset
 * raises the same event with false, null and zero.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Processing.RenderSettings;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;


namespace Common.Core.Managers
{
    public class ProcessingStatusReporter : IProcessingStatusReporter
    {
        public event Action<bool, string, FilterType> StatusChanged;


        /// <summary>
        /// Matched by exact, case-sensitive string equality against the tool name; the list holds
        /// just the description of one filter type.
        /// </summary>
        private readonly List<string> _ignoredToolNames = new List<string> { ((FilterType)112).GetDescription() };
        private readonly string _applyText = "Applying";
        private readonly IFiltersDTOFactory _filtersDTOFactory;

        public ProcessingStatusReporter(IFiltersDTOFactory filtersDTOFactory)
        {
            _filtersDTOFactory = filtersDTOFactory;
        }

        public void NotifyStatusChanged(ProcessingType processingType, ProcessingStatusEnum status, string toolName = null)
        {
            // A null tool name is not on the list, so notifications without a tool still go
            // through.
            if (_ignoredToolNames.Contains(toolName))
            {
                return;
            }
            // Every status other than STARTED is reported as not processing.
            var isProcessing = status == ProcessingStatusEnum.STARTED;
            var filterType = GetFilterTypeByToolName(toolName);
            string message = this.GetMessage(processingType, toolName);
            StatusChanged?.Invoke(isProcessing, message, filterType);
        }
        public void Reset()
        {
            // Zero is also what GetFilterTypeByToolName returns when a name cannot be parsed.
            StatusChanged?.Invoke(false, null, 0);
        }

        private string GetMessage(ProcessingType processingType, string toolName)
        {
            // The four whole-image processing types get a fixed message whatever the tool name;
            // every other type takes its message from the tool.
            switch (processingType)
            {
                case ProcessingType.ProcessingPreset:
                case ProcessingType.PreviewProcessing:
                case ProcessingType.FullSizeProcessing:
                case ProcessingType.FlipRotateProcessing:
                    return GetMessageByProcessingType(processingType);

                default:
                    if (!string.IsNullOrEmpty(toolName))
                    {
                        var filterType = GetFilterTypeByToolName(toolName);
                        // The full English phrase, "Applying" plus the filter's original name, is
                        // built first and then translated as one string.
                        return $"{_applyText} {_filtersDTOFactory.GetFilterNameOriginal(filterType)}".Translate();
                    }

                    // No tool name means an empty message, though the event still fires.
                    return string.Empty;
            }
        }

        private string GetMessageByProcessingType(ProcessingType processingType)
        {
            return processingType switch
            {
                ProcessingType.ProcessingPreset => $"{_applyText} Preset".Translate(),
                ProcessingType.PreviewProcessing or
                ProcessingType.FullSizeProcessing or
                ProcessingType.FlipRotateProcessing => $"Processing Image".Translate(),
                _ => string.Empty,
            };
        }

        private static FilterType GetFilterTypeByToolName(string toolName)
        {
            if (!string.IsNullOrEmpty(toolName))
            {
                // A trailing "RAW" in any case is cut off, so "XRaw" is parsed as "X".
                var tool = toolName.EndsWith("RAW", StringComparison.CurrentCultureIgnoreCase)
                ? toolName[..^3]
                : toolName;
                // Parsing ignores case; Enum.TryParse also accepts a numeric string such as "5".
                if (Enum.TryParse<FilterType>(tool, true, out var filterType))
                {
                    return filterType;
                }
            }
            // Null, empty or unparseable names all fall back to zero.
            return 0;
        }
    } // class ProcessingStatusReporter
}
