/*
 * Validates a bound value as an ID card number for WPF binding by matching its text against one
 * regex and returning either a pass or a failure with a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.IdCard
{
    /// <summary>
    /// 身分證字號 驗證規則
    /// </summary>
    internal class IdCardRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // Requires exactly ten characters: one letter of either case, a 1 or 2, then eight
            // digits, as in "A123456789"; only this shape is tested.
            var strRgExp = @"^[A-Za-z]{1}[1-2]{1}\d{8}$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_IDCardError);
            }
        }
    }
}
