/*
 * Turns a validation value into text. For a BindingExpression it uses reflection to read the
 * resolved source and property name, and returns that property's current value instead; null
 * becomes an empty string.
 */
using System.Windows.Data;
using System.Reflection;

namespace Common.UI.Helpers;

public static class ValidationRuleHelper
{
    public static string GetStringFromValue(object value)
    {
        if (value is BindingExpression binding)
        {
            // DeclaredOnly limits the lookup to properties declared on the runtime type itself.
            PropertyInfo[] propertyInfoList = binding.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            var propertyName = propertyInfoList.FirstOrDefault(p => p.Name == "ResolvedSourcePropertyName")?.GetValue(binding, null)?.ToString();
            var source = propertyInfoList.FirstOrDefault(p => p.Name == "ResolvedSource")?.GetValue(binding, null);

            if (!string.IsNullOrEmpty(propertyName) && source != null)
            {
                value = source.GetType().GetProperty(propertyName).GetValue(source, null);
            }
        }

        return Convert.ToString(value);
    }
}
