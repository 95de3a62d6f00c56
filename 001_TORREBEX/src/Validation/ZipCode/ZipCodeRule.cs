/*
 * Validates a bound value as a postal code for WPF binding by matching its text against one regex;
 * a failure carries a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.ZipCode
{
    /// <summary>
    /// 郵遞區號 驗證規則
    /// </summary>
    internal class ZipCodeRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // Accepts three digits, optionally followed by a hyphen or a space and two more
            // digits: "100", "100-01" and "100 01" pass, but "10001" fails.
            var strRgExp = @"^(^[0-9]{3}|^[0-9]{3}-[0-9]{2}|"
                           + @"^[0-9]{3} [0-9]{2})$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_ZipCodeError);
            }
        }
    }
}
