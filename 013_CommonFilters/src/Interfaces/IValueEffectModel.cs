/*
 * Extends IEffectModel with a typed value, its default, a change event and optional history
 * saving.
 */
using System;

namespace Common.Filters.Interfaces
{
    public interface IValueEffectModel<T> : IEffectModel
    {
        event Action ValueChanged;

        T Value { get; }

        void UpdateValue(T value, bool saveToHistory = true);

        T DefaultValue { get; }
    }
}
