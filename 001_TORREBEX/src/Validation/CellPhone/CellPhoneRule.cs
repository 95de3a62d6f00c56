/*
 * Validates a bound value as a mobile number for WPF binding: the value is turned into text,
 * tested against one regex, and either a pass or a failure carrying a resource message is
 * returned.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.CellPhone
{
    /// <summary>
    /// 手機號碼 驗證規則
    /// </summary>
    internal class CellPhoneRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // Requires "09" followed by nine digits grouped 2-2-2-3, with one optional separator
            // character from the bracket class allowed before each group; a null value becomes an
            // empty string and never matches.
            var strRgExp = @"^09[ |-]{0,1}[0-9][0-9][ |-]{0,1}[0-9][0-9][ |-]"
                           + "{0,1}[0-9][0-9][ |-]{0,1}[0-9][0-9][0-9]$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_CellPhoneNumerError);
            }
        }
    }
}
