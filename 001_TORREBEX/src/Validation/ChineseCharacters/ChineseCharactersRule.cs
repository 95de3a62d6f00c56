/*
 * Validates a bound value as Chinese text for WPF binding by turning it into a string and matching
 * it against one regex; a mismatch returns a failure with a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.ChineseCharacters
{
    /// <summary>
    /// 中文 驗證規則
    /// </summary>
    internal class ChineseCharactersRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // Only characters from the CJK Unified Ideographs block pass, and at least one is
            // needed, so spaces, digits, punctuation and the empty string made from null all fail.
            var strRgExp = @"^[\p{IsCJKUnifiedIdeographs}]+$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_ChineseCharactersError);
            }
        }
    }
}
