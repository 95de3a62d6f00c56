/*
 * Validates a bound value as a landline number for WPF binding: its text is matched against one
 * regex, and a failure carries a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.Phone
{
    /// <summary>
    /// 市話號碼 驗證規則
    /// </summary>
    internal class PhoneRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, 
            CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // Requires an area code of "0", a non-zero digit and up to three more digits, then one
            // space or hyphen, then six to eight digits, as in "02-12345678".
            var strRgExp = @"^0{1}[1-9][0-9]{0,3}( |-)[0-9]{6,8}$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_PhoneNumerError);
            }
        }
    }
}
