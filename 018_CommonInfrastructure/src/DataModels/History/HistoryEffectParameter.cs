using System;

namespace Common.Infrastructure.DataModels.History;

/// <summary>
/// Defines wrapper for changes in effect.
/// </summary>
/// <param name="oldVisualValue">Last processing value.</param>
/// <param name="newVisualValue">New processing value.</param>
/// <param name="oldMiplValue">Last passed value.</param>
/// <param name="name">Effect name.</param>
/// <param name="updateValue">A delegate to update effect value in the data model with a new value.</param>
public class HistoryEffectParameter(double oldVisualValue, double newVisualValue, float oldMiplValue, string name, Action<string, double> updateValue)
{
    public double NewVisualValue { get; } = newVisualValue;

    public double OldVisualValue { get; } = oldVisualValue;

    /// <summary>
    /// Only the old value is kept in this form; there is no new counterpart here.
    /// </summary>
    public float OldMiplValue { get; } = oldMiplValue;

    public string Name { get; } = name;

    /// <summary>
    /// May be null; UpdateDataModelAndView then does nothing.
    /// </summary>
    private readonly Action<string, double> _updateValue = updateValue;

    /// <summary>
    /// The caller passes OldVisualValue for undo or NewVisualValue for redo; nothing is chosen
    /// here.
    /// </summary>
    public void UpdateDataModelAndView(string editId, double newVisualValue)
    {
        _updateValue?.Invoke(editId, newVisualValue);
    }
}
