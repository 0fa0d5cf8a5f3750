using System;

namespace Common.Infrastructure.DataModels.History;

/// <summary>
/// Defines wrapper for changes in effect with an optional parameter in it.
/// </summary>
/// <param name="newValue">New processing value.</param>
/// <param name="oldValue">Old processing value.</param>
/// <param name="newOptionalDataInfo">New custom text info stored with new processing value.</param>
/// <param name="oldOptionalDataInfo">Old custom text info stored with old processing value.</param>
/// <param name="updateValue">A delegate to update processing value in data model and visual value in view model.</param>
/// <param name="name">Effect name.</param>
public class HistoryEffectOptionalParameter(
    object newValue,
    object oldValue,
    string newOptionalDataInfo,
    string oldOptionalDataInfo,
    Action<string, object, string> updateValue,
    string name)
{
    /// <summary>
    /// May be null; UpdateDataModelAndView then does nothing.
    /// </summary>
    private readonly Action<string, object, string> _updateValue = updateValue;

    public object NewValue { get; } = newValue;

    public object OldValue { get; } = oldValue;

    /// <summary>
    /// Text kept with the processing value so undo and redo can restore both together.
    /// </summary>
    public string NewOptionalDataInfo { get; } = newOptionalDataInfo;

    public string OldOptionalDataInfo { get; } = oldOptionalDataInfo;

    public string Name { get; } = name;
        
    /// <summary>
    /// Passes values straight to the delegate, so the caller chooses whether the old or new pair is
    /// applied.
    /// </summary>
    public void UpdateDataModelAndView(string editId, object optionalData, string optionalDataInfo)
    {
        _updateValue?.Invoke(editId, optionalData, optionalDataInfo);
    }
}
