/*
 * WPF validation rule that accepts a value only when its text parses as an int no larger than
 * 15000. When it is handed a BindingExpression, it first reads the bound source property through
 * reflection. The check then sees the stored value instead of the expression object.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Common.Infrastructure.DataModels.Export.Validators
{
    public class MaxSizeValidationRule : ValidationRule
    {
        #region Constants

        private const int MAX_EDGE_SIZE = 15000;

        #endregion Constants

        #region Public Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = ValidationResult.ValidResult;

            int size;
            string str = GetStringFromValue(value);
            // A null or unparsable value fails, as does anything over the limit. Zero and negative
            // numbers pass, since only the upper bound is checked. A failure carries no error
            // content.
            if (!int.TryParse(str, out size) || size > MAX_EDGE_SIZE)
            {
                result = new ValidationResult(false, null);
            }

            return result;
        }

        #endregion Public Methods

        #region Private methods

        private static string GetStringFromValue(object value)
        {
            // ResolvedSource and ResolvedSourcePropertyName are read by reflection. If either
            // lookup yields nothing, the expression object itself is converted below.
            if (value is System.Windows.Data.BindingExpression bindingExpression)
            {
                var sourcePropertyName = bindingExpression.GetType()
                                                          .GetProperty("ResolvedSourcePropertyName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)
                                                          ?.GetValue(bindingExpression, null)?.ToString();
                var source = bindingExpression.GetType()
                                              .GetProperty("ResolvedSource", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)
                                              ?.GetValue(bindingExpression, null);

                if (!string.IsNullOrEmpty(sourcePropertyName) && source != null)
                    value = source.GetType().GetProperty(sourcePropertyName).GetValue(source, null);
            }

            // Convert.ToString turns null into an empty string, which then fails to parse in
            // Validate.
            return Convert.ToString(value);
        }

        #endregion Private methods
    }
}
