/*
 * Fails a bound value that is null, empty or only whitespace for WPF binding and returns a
 * resource message; any other value passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Validation.Required
{
    /// <summary>
    /// 非空白 驗證規則
    /// </summary>
    internal class RequiredRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The null test must come first because ToString is called on the value afterwards; a
            // value of "   " fails through the whitespace check.
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && !string.IsNullOrWhiteSpace(value.ToString()))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_NotNull);
            }
        }
    }
}
