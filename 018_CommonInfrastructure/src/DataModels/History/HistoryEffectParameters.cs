using System;
using System.Collections.Generic;

namespace Common.Infrastructure.DataModels.History;

/// <summary>
/// Defines wrapper for changes in effect.
/// </summary>
/// <param name="newParameters">New processing value.</param>
/// <param name="oldParameters">Last processing value.</param>
/// <param name="updateValue">A delegate to update effect value in the data model with a new value.</param>
/// <param name="name">Effect name.</param>
public class HistoryEffectParameters(
    List<Tuple<string, string, float>> newParameters,
    List<Tuple<string, string, float>> oldParameters,
    Action<string, List<Tuple<string, string, float>>> updateValue,
    string name = null)
{
    /// <summary>
    /// Public mutable fields, so lists and references can be replaced after the record is built.
    /// </summary>
    public List<Tuple<string, string, float>> NewParameters = newParameters;

    public List<Tuple<string, string, float>> OldParameters = oldParameters;

    /// <summary>
    /// May be null; UpdateDataModelAndView then does nothing.
    /// </summary>
    private readonly Action<string, List<Tuple<string, string, float>>> _updateValue = updateValue;

    /// <summary>
    /// Optional and null when the constructor is given no name.
    /// </summary>
    public string Name { get; } = name;

    /// <summary>
    /// The given list goes to the delegate as is; pass OldParameters to undo and NewParameters to
    /// redo.
    /// </summary>
    public void UpdateDataModelAndView(string editId, List<Tuple<string, string, float>> value)
    {
        _updateValue?.Invoke(editId, value);
    }
}
