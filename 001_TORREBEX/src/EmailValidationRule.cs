/*
 * Checks a bound value against the regex pattern returned for key 42178. It passes with no error
 * content or fails with the e-mail resource message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

class EmailValidationRule : ValidationRule
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override ValidationResult Validate(object value,CultureInfo cultureInfo)
    {
        string input = (value != null) ? value.ToString() : "";
        string RegexPattern = GNj5tFTQeknVEhiLK0j.aKbPtZTb2dBw82jbvC4.v9fzZv0LxK(42178);
		
        // IsMatch succeeds on a match anywhere in the input unless the pattern itself is anchored.
        if (Regex.IsMatch(input, RegexPattern,RegexOptions.Compiled))
        {
            return new ValidationResult(true, null);
        }
        else
        {
            return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_EmailError);
        }
    }
}
