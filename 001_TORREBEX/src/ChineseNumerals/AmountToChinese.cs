/*
 * Spells a decimal amount in Chinese capital numerals for financial use. ConvertToChinese sends a
 * blank or 元 unit to StandardWriter and any other unit to SuffixedWriter, which writes that unit
 * after the number. All writers are created once by the static constructor and keep no state
 * between calls. Each writer takes the decimal's ToString text, splits it at '.', trims trailing
 * fraction zeros, and returns the numeric text unchanged when the fraction is too long to spell;
 * StandardWriter does the same when the integer part is too long. The integer part is spelled
 * right to left with place and group units and the fraction follows it; 负 is then prepended for
 * negatives and 整 appended to nonzero whole amounts.
 */
namespace ChineseNumerals
{
    using System;
    using System.Text;

    /// <summary>
    /// ConvertToChinese is the one public entry. The writer fields are filled by the static
    /// constructor before first use, so callers need no setup.
    /// </summary>
    internal static class AmountToChinese
    {
        /// <summary>
        /// Returns a constant true, so ConvertToChinese hands blank and 元 units to StandardWriter.
        /// </summary>
        private static bool UseStandardWriter()
        {
            return true;
        }

        public static string ConvertToChinese(decimal amount, string unit = "")
        {
            // A blank unit or 元 means the amount is spelled as yuan with 元, 角 and 分 units. Any
            // other unit string goes to SuffixedWriter, which appends it after the spelled number.
            if (string.IsNullOrWhiteSpace(unit) || (unit == "元"))
            {
                if (UseStandardWriter())
                {
                    return _standardWriter.ConvertAmount(amount);
                }

                return _compactWriter.ConvertCompactAmount(amount);
            }

            // The unit is non-blank on this path, so SuffixedWriter always has a suffix to append.
            return _suffixedWriter.ConvertWithSuffix(amount, unit);
        }

        /// <summary>
        /// One instance of each writer serves every call, because the writers hold only local
        /// variables and no fields.
        /// </summary>
        private static CompactWriter _compactWriter;
        private static SuffixedWriter _suffixedWriter;
        private static StandardWriter _standardWriter;

        /// <summary>
        /// Runs once before the class is first used and creates each writer.
        /// </summary>
        static AmountToChinese()
        {
            _compactWriter = new CompactWriter();
            _suffixedWriter = new SuffixedWriter();
            _standardWriter = new StandardWriter();
        }

        /// <summary>
        /// Spells yuan amounts from a unit table indexed from its start. Its integer and fraction
        /// helpers have the same structure as StandardWriter's, with different table offsets.
        /// </summary>
        private sealed class CompactWriter
        {
            /// <summary>
            /// Walks the digits right to left. unitIndex starts at 4 and rises by one per digit,
            /// and for a nonzero digit it picks the unit character at that index of the table. Zero
            /// digits go through the switch instead.
            /// </summary>
            private string ConvertIntegerPart(string digits, bool showZero)
            {
                string current = "";
                string result = "";
                string currentUnit = "";
                string firstChar = "";
                int previousDigit = -1;
                int digit = 0;
                int unitIndex = 4;
                // An all-zero integer part yields 零 only when no fraction follows. Otherwise it
                // yields an empty string, so the output starts with the fraction.
                if (Convert.ToDouble(digits) == 0)
                {
                    return showZero ? "零" : "";
                }

                for (int position = (digits.Length - 1); position >= 0; position--)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    // Stops reading digits once unitIndex passes the table length.
                    if (unitIndex > "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元角分".Length)
                    {
                        break;
                    }

                    if (digit != 0)
                    {
                        current = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1) + "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元角分".Substring(unitIndex, 1);
                    }
                    else
                    {
                        // For a zero digit, the listed positions still write their unit so the
                        // group keeps its name. Every other position leaves current empty.
                        switch (unitIndex)
                        {
                            case 4:
                                current = "元";
                                break;
                            case 8:
                                current = "万";
                                break;
                            case 12:
                                current = "亿";
                                break;
                            case 16:
                                current = "万";
                                break;
                            case 20:
                                current = "元";
                                break;
                            case 24:
                                current = "角";
                                break;
                            case 28:
                                current = "分";
                                break;
                            case 32:
                                current = "厘";
                                break;
                        }

                        // previousDigit holds the digit to the right, or -1 for the first digit
                        // read. A zero that follows a nonzero digit adds one 零, after the unit if
                        // one was set, while a run of zeros adds only one.
                        if (previousDigit != 0)
                        {
                            if (current != "")
                            {
                                if (current != "元")
                                    current += "零";
                            }
                            else
                            {
                                if (!(unitIndex == 4))
                                {
                                    current = "零";
                                }
                            }
                        }
                    }

                    // If the text built so far starts with a unit character and this position's
                    // unit ranks later in the comparison table, that leading unit is removed. This
                    // drops the group unit written by an all-zero group. IndexOf > 0 skips 仟 at
                    // index 0 and any numeral or 零, which give -1.
                    if (result.Length > 0)
                    {
                        firstChar = result.Substring(0, 1);
                        currentUnit = "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元角分".Substring(unitIndex, 1);
                        if ("仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(firstChar) > 0)
                        {
                            if ("仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(currentUnit) > "仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(firstChar))
                            {
                                result = result.Substring(1);
                            }
                        }
                    }

                    // Digits are read right to left, so each new piece is prepended.
                    result = current + result;
                    previousDigit = digit;
                    unitIndex++;
                    current = "";
                }

                return result;
            }

            /// <summary>
            /// Up to four fraction digits are spelled with units; longer ones are spelled digit by
            /// digit.
            /// </summary>
            private string ConvertFractionPart(string digits, bool afterInteger)
            {
                bool isShort = digits.Length <= 4;
                if (isShort)
                {
                    return ConvertFractionWithUnits(digits, afterInteger);
                }

                return ConvertDigits(digits);
            }

            /// <summary>
            /// Maps each character straight to its capital numeral and adds no units. Every
            /// character must be 0 to 9, or Convert.ToInt16 throws.
            /// </summary>
            private string ConvertDigits(string digits)
            {
                string character = "";
                string result = "";
                int digit = 0;
                for (int position = 0; position < digits.Length; position++)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    character = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1);
                    result += character;
                    character = "";
                }

                return result;
            }

            /// <summary>
            /// Reads the fraction left to right with unitIndex starting at 3 and falling, so each
            /// next digit takes the unit before the previous one in the table. afterInteger sets
            /// where previousDigit starts: -1 lets a leading zero write 零 after an integer part,
            /// and 0 suppresses it when the amount is below one.
            /// </summary>
            private string ConvertFractionWithUnits(string digits, bool afterInteger)
            {
                string current = "";
                string result = "";
                int previousDigit = afterInteger ? -1 : 0;
                int digit = 0;
                int unitIndex = 3;
                // An all-zero fraction spells nothing.
                if (Convert.ToInt16(digits) == 0)
                    return "";

                for (int position = 0; position < digits.Length; position++)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    if (digit != 0)
                    {
                        current = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1) + "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元角分".Substring(unitIndex, 1);
                    }
                    else
                    {
                        // When every remaining digit is zero the loop stops, so no trailing 零 is
                        // written.
                        if (Convert.ToInt16(digits.Substring(position)) == 0)
                        {
                            break;
                        }

                        if (previousDigit != 0)
                        {
                            current = "零";
                        }
                    }

                    result += current;
                    previousDigit = digit;
                    unitIndex--;
                    current = "";
                }

                return result;
            }

            /// <summary>
            /// Works on the decimal's ToString text and finds the fraction by the '.' character.
            /// Text without one is treated as a whole number.
            /// </summary>
            public string ConvertCompactAmount(decimal amount)
            {
                bool isInteger = false;
                bool isNegative = amount < decimal.Zero;
                if (isNegative)
                {
                    amount = Math.Abs(amount);
                }

                string result = "";
                string text = amount.ToString();
                int pointIndex = text.IndexOf(".");
                if (pointIndex > 0)
                {
                    string integerPart = text.Substring(0, pointIndex);
                    string fractionPart = text.Substring(pointIndex + 1);
                    StringBuilder builder = new StringBuilder(fractionPart);
                    // A decimal keeps its scale in ToString, so 12.50m gives "12.50". Trailing
                    // zeros are stripped here, which leaves the fraction as "5", and 12.00m
                    // becomes a whole amount.
                    for (int index = (builder.Length - 1); index >= 0; index--)
                    {
                        if (builder[index] == '0')
                        {
                            builder.Remove(index, 1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    fractionPart = builder.ToString();
                    // More than four significant fraction digits are not spelled, and the numeric
                    // text is returned as it is.
                    if (fractionPart.Length > 4)
                    {
                        return text;
                    }

                    // isInteger is also passed as showZero, so a zero integer part writes 零 only
                    // when no fraction follows.
                    isInteger = fractionPart.Length == 0;
                    string integerText = ConvertIntegerPart(integerPart, isInteger);
                    if (!isInteger)
                    {
                        // afterInteger is true when the integer part is nonzero, which lets a
                        // leading fraction zero produce 零.
                        string fractionText = ConvertFractionPart(fractionPart, Convert.ToDouble(integerPart) != 0);
                        result = integerText + fractionText;
                    }
                    else
                    {
                        result = integerText;
                    }
                }
                else
                {
                    isInteger = true;
                    result = ConvertIntegerPart(text, isInteger);
                }

                // The sign goes on only when something was spelled.
                if (isNegative && !string.IsNullOrEmpty(result))
                    result = "负" + result;
                // 整 marks an amount with no fraction. Zero gets no 整 and stays as 零.
                if (isInteger && !string.IsNullOrEmpty(result))
                {
                    if (amount != decimal.Zero)
                    {
                        result += "整";
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Spells an amount followed by a caller-given unit. Any fraction is written digit by digit
        /// after 元, with no 角 or 分 units.
        /// </summary>
        private sealed class SuffixedWriter
        {
            /// <summary>
            /// Uses the same right-to-left walk as CompactWriter's integer helper, over a table
            /// that ends in 元整. Here a zero at unitIndex 4 starts with an empty current instead of
            /// 元.
            /// </summary>
            private string ConvertIntegerPart(string digits, bool showZero)
            {
                string current = "";
                string result = "";
                string currentUnit = "";
                string firstChar = "";
                int previousDigit = -1;
                int digit = 0;
                int unitIndex = 4;
                // Same rule as in CompactWriter: a zero integer part gives 零 only for a whole
                // amount.
                if (Convert.ToDouble(digits) == 0)
                {
                    return showZero ? "零" : "";
                }

                for (int position = (digits.Length - 1); position >= 0; position--)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    if (unitIndex > "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元整".Length)
                    {
                        break;
                    }

                    if (digit != 0)
                    {
                        current = ("元整" == "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元整".Substring(unitIndex, 1)) ? "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1) : "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1) + "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元整".Substring(unitIndex, 1);
                    }
                    else
                    {
                        switch (unitIndex)
                        {
                            case 4:
                                current = "";
                                break;
                            case 8:
                                current = "万";
                                break;
                            case 12:
                                current = "亿";
                                break;
                            case 16:
                                current = "万";
                                break;
                            case 20:
                                current = "元";
                                break;
                            case 24:
                                current = "角";
                                break;
                            case 28:
                                current = "分";
                                break;
                            case 32:
                                current = "厘";
                                break;
                        }

                        if (previousDigit != 0)
                        {
                            if (current != "")
                            {
                                if (current != "元")
                                    current += "零";
                            }
                            else
                            {
                                if (!(unitIndex == 4))
                                {
                                    current = "零";
                                }
                            }
                        }
                    }

                    if (result.Length > 0)
                    {
                        firstChar = result.Substring(0, 1);
                        currentUnit = "仟佰拾万仟佰拾亿仟佰拾万仟佰拾元整".Substring(unitIndex, 1);
                        if ("仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(firstChar) > 0)
                        {
                            if ("仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(currentUnit) > "仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(firstChar))
                            {
                                result = result.Substring(1);
                            }
                        }
                    }

                    result = current + result;
                    previousDigit = digit;
                    unitIndex++;
                    current = "";
                }

                return result;
            }

            /// <summary>
            /// Every fraction goes straight to ConvertDigits, whatever its length.
            /// </summary>
            private string ConvertFractionPart(string digits, bool afterInteger)
            {
                return ConvertDigits(digits);
            }

            private string ConvertDigits(string digits)
            {
                string character = "";
                string result = "";
                int digit = 0;
                for (int position = 0; position < digits.Length; position++)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    character = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1);
                    result += character;
                    character = "";
                }

                return result;
            }

            /// <summary>
            /// Follows the same text split and trailing-zero trim as ConvertCompactAmount, then
            /// appends the suffix before the sign and 整 are applied.
            /// </summary>
            public string ConvertWithSuffix(decimal amount, string suffix)
            {
                bool isInteger = false;
                bool isNegative = amount < decimal.Zero;
                if (isNegative)
                {
                    amount = Math.Abs(amount);
                }

                string result = "";
                string text = amount.ToString();
                int pointIndex = text.IndexOf(".");
                if (pointIndex > 0)
                {
                    string integerPart = text.Substring(0, pointIndex);
                    string fractionPart = text.Substring(pointIndex + 1);
                    StringBuilder builder = new StringBuilder(fractionPart);
                    for (int index = (builder.Length - 1); index >= 0; index--)
                    {
                        if (builder[index] == '0')
                        {
                            builder.Remove(index, 1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    fractionPart = builder.ToString();
                    // Only the fraction length is checked. More than four digits returns the
                    // numeric text without the suffix.
                    if (fractionPart.Length > 4)
                    {
                        return text;
                    }

                    isInteger = fractionPart.Length == 0;
                    string integerText = ConvertIntegerPart(integerPart, isInteger);
                    if (!isInteger)
                    {
                        string fractionText = ConvertFractionPart(fractionPart, Convert.ToDouble(integerPart) != 0);
                        // Writes the integer words, then 元 as a separator, then the fraction
                        // digits. For 3.25, the integer's spelling is followed by 元贰伍.
                        result = integerText + "元" + fractionText;
                    }
                    else
                    {
                        result = integerText;
                    }
                }
                else
                {
                    isInteger = true;
                    result = ConvertIntegerPart(text, isInteger);
                }

                // The suffix is appended before 负 and 整, so a whole amount ends with the suffix
                // and then 整.
                if (!string.IsNullOrEmpty(result))
                {
                    result += suffix;
                }

                if (isNegative && !string.IsNullOrEmpty(result))
                    result = "负" + result;
                if (isInteger && !string.IsNullOrEmpty(result))
                {
                    if (amount != decimal.Zero)
                    {
                        result += "整";
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// This is the yuan writer that ConvertToChinese uses. Its 15-character unit table runs
        /// from 仟 (of 亿) down to 厘 and is indexed from the end, so counting positions from the ones
        /// digit maps directly onto 元, 拾, 佰, 仟, 万 and so on.
        /// </summary>
        internal sealed class StandardWriter
        {
            /// <summary>
            /// Trace for -1234.50m: the sign is removed, the text is "1234.50", and the fraction is
            /// trimmed to "5". The integer is spelled 壹仟贰佰叁拾肆元 and the fraction 伍角, then 负 is
            /// prepended, giving 负壹仟贰佰叁拾肆元伍角.
            /// </summary>
            public string ConvertAmount(decimal amount)
            {
                bool isInteger = false;
                bool isNegative = amount < decimal.Zero;
                if (isNegative)
                {
                    amount = Math.Abs(amount);
                }

                string result = "";
                string text = amount.ToString();
                int pointIndex = text.IndexOf(".");
                if (pointIndex > 0)
                {
                    string integerPart = text.Substring(0, pointIndex);
                    string fractionPart = text.Substring(pointIndex + 1);
                    StringBuilder builder = new StringBuilder(fractionPart);
                    // Uses the same trailing-zero trim as the other writers, so the fraction limit
                    // counts only significant digits.
                    for (int index = (builder.Length - 1); index >= 0; index--)
                    {
                        if (builder[index] == '0')
                        {
                            builder.Remove(index, 1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    fractionPart = builder.ToString();
                    // Integer parts longer than 12 digits (the unit table reaches 仟亿), like
                    // fractions longer than 4, are returned as the plain number text. Both ends of
                    // the amount are bounded before any spelling starts.
                    if ((fractionPart.Length > 4) || (integerPart.Length > 12))
                    {
                        return text;
                    }

                    // 0m has no point and gives 零. 0.00m trims to an empty fraction, takes this
                    // path and also gives 零.
                    isInteger = fractionPart.Length == 0;
                    string integerText = ConvertIntegerPart(integerPart, isInteger);
                    if (!isInteger)
                    {
                        // afterInteger is true for 12.05 and false for 0.05, which decides whether
                        // the fraction starts with 零.
                        string fractionText = ConvertFractionPart(fractionPart, Convert.ToDouble(integerPart) != 0);
                        result = integerText + fractionText;
                    }
                    else
                    {
                        result = integerText;
                    }
                }
                else
                {
                    isInteger = true;
                    // The same 12-digit limit applies when the value has no decimal point at all.
                    if (text.Length > 12)
                    {
                        return text;
                    }

                    result = ConvertIntegerPart(text, isInteger);
                }

                // The sign is added only to non-empty output.
                if (isNegative && !string.IsNullOrEmpty(result))
                    result = "负" + result;
                if (isInteger && !string.IsNullOrEmpty(result))
                {
                    // Zero stays plain 零. Any other whole amount gets 整, so 100m becomes 壹佰元整.
                    if (amount != decimal.Zero)
                    {
                        result += "整";
                    }
                }

                return result;
            }

            /// <summary>
            /// Reads the digits right to left. The unit is taken at Length - unitIndex of the
            /// table, so unitIndex 4, 5, 6 and 7 give 元, 拾, 佰 and 仟, 8 gives 万, and 12 gives 亿. The
            /// 12-digit limit in ConvertAmount keeps unitIndex within 4 to 15.
            /// </summary>
            private string ConvertIntegerPart(string digits, bool showZero)
            {
                if (Convert.ToDouble(digits) == 0)
                {
                    return showZero ? "零" : "";
                }

                string current = "";
                string result = "";
                string currentUnit = "";
                string firstChar = "";
                int previousDigit = -1;
                int digit = 0;
                int unitIndex = 4;
                for (int position = (digits.Length - 1); position >= 0; position--)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    // Guard that stops before the index would run past the table.
                    if (unitIndex > "仟佰拾亿仟佰拾万仟佰拾元角分厘".Length)
                    {
                        break;
                    }

                    if (digit != 0)
                    {
                        current = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1) + "仟佰拾亿仟佰拾万仟佰拾元角分厘".Substring("仟佰拾亿仟佰拾万仟佰拾元角分厘".Length - unitIndex, 1);
                    }
                    else
                    {
                        // A zero at the 元, 万 or 亿 positions (4, 8, 12) still writes that unit, so
                        // the group is named even when its lowest digit is zero.
                        switch (unitIndex)
                        {
                            case 4:
                                current = "元";
                                break;
                            case 8:
                                current = "万";
                                break;
                            case 12:
                                current = "亿";
                                break;
                            case 17:
                                current = "万";
                                break;
                            case 20:
                                current = "元";
                                break;
                            case 24:
                                current = "角";
                                break;
                            case 28:
                                current = "分";
                                break;
                            case 32:
                                current = "厘";
                                break;
                        }

                        // Trace for 1005: 5 gives 伍元. The zero at 拾 follows a 5 and becomes 零, the
                        // zero at 佰 follows a zero and adds nothing, and 1 gives 壹仟, so the result
                        // is 壹仟零伍元.
                        if (previousDigit != 0)
                        {
                            if (current != "")
                            {
                                if (current != "元")
                                    current += "零";
                            }
                            else
                            {
                                if (!(unitIndex == 4))
                                {
                                    current = "零";
                                }
                            }
                        }
                    }

                    // Trace for 100000000: zeros write 元 at position 4 and 万 at position 8, so the
                    // text reads 万元. At position 12 the digit gives 壹亿; 亿 ranks after 万 in the
                    // comparison table, so the empty 万 is dropped and the result is 壹亿元.
                    if (result.Length > 0)
                    {
                        firstChar = result.Substring(0, 1);
                        currentUnit = "仟佰拾亿仟佰拾万仟佰拾元角分厘".Substring("仟佰拾亿仟佰拾万仟佰拾元角分厘".Length - unitIndex, 1);
                        if ("仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(firstChar) > 0)
                        {
                            if ("仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(currentUnit) > "仟佰拾万仟佰拾亿仟佰拾元角分".IndexOf(firstChar))
                            {
                                result = result.Substring(1);
                            }
                        }
                    }

                    // Prepended because the digits are read from the right.
                    result = current + result;
                    previousDigit = digit;
                    unitIndex++;
                    current = "";
                }

                return result;
            }

            private string ConvertFractionPart(string digits, bool afterInteger)
            {
                // The unit table has three fraction units (角分厘); a longer fraction is spelled
                // digit by digit.
                bool isShort = digits.Length <= 3;
                if (isShort)
                {
                    return ConvertFractionWithUnits(digits, afterInteger);
                }

                return ConvertDigits(digits);
            }

            /// <summary>
            /// Used for four-digit fractions. 1.2345 gives 壹元 followed by 贰叁肆伍, with no units.
            /// </summary>
            private string ConvertDigits(string digits)
            {
                string character = "";
                string result = "";
                int digit = 0;
                for (int position = 0; position < digits.Length; position++)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    character = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1);
                    result += character;
                    character = "";
                }

                return result;
            }

            /// <summary>
            /// unitIndex 3, 2 and 1 select 角, 分 and 厘 through Length - unitIndex. For 12.05,
            /// afterInteger sets previousDigit to -1, so the leading zero gives 零 and 5 gives 伍分,
            /// making 壹拾贰元零伍分. For 0.05, previousDigit starts at 0 and only 伍分 is written.
            /// </summary>
            private string ConvertFractionWithUnits(string digits, bool afterInteger)
            {
                string current = "";
                string result = "";
                int previousDigit = afterInteger ? -1 : 0;
                int digit = 0;
                int unitIndex = 3;
                // A fraction whose digits are all zero yields an empty string.
                if (Convert.ToInt16(digits) == 0)
                    return "";

                for (int position = 0; position < digits.Length; position++)
                {
                    digit = Convert.ToInt16(digits.Substring(position, 1));
                    if (digit != 0)
                    {
                        current = "零壹贰叁肆伍陆柒捌玖".Substring(digit, 1) + "仟佰拾亿仟佰拾万仟佰拾元角分厘".Substring("仟佰拾亿仟佰拾万仟佰拾元角分厘".Length - unitIndex, 1);
                    }
                    else
                    {
                        // Stops when the rest of the fraction is all zeros, so nothing trails the
                        // last nonzero digit.
                        if (Convert.ToInt16(digits.Substring(position)) == 0)
                        {
                            break;
                        }

                        if (previousDigit != 0)
                        {
                            current = "零";
                        }
                    }

                    result += current;
                    previousDigit = digit;
                    unitIndex--;
                    current = "";
                }

                return result;
            }
        }
    }
}
