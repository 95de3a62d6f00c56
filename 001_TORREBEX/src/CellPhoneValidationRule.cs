/*
 * Checks a bound value against the regex pattern that
 * GNj5tFTQeknVEhiLK0j.aKbPtZTb2dBw82jbvC4.v9fzZv0LxK returns for key 44904. It passes with no
 * error content or fails with the cell-phone resource message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

class CellPhoneValidationRule : ValidationRule
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override ValidationResult Validate(object value,CultureInfo cultureInfo)
    {
        // A null value is tested as the empty string instead of throwing.
        string input = (value != null) ? value.ToString() : "";
        string RegexPattern = GNj5tFTQeknVEhiLK0j.aKbPtZTb2dBw82jbvC4.v9fzZv0LxK(44904);									

        if (Regex.IsMatch(input, RegexPattern,RegexOptions.Compiled))
        {
            return new ValidationResult(true, null);
        }
        else
        {
            return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_CellPhoneNumerError);
        }
    }
}
