/*
 * Models one field of a date-time format pattern inside a text box whose text a MultiBlockManager
 * splits into such fields. Typed digits build up in _proposed through ApplyInput until FixedLength
 * is reached or TimeoutSeconds pass. ParseProposed turns that text into a number, left-padded with
 * zeros to Length. ShiftDate applies that number, or a step, to the single date component the
 * pattern selects and wraps the result into range. ReplaceInBuilder rewrites this field's span in
 * a shared StringBuilder and passes the change in length on through offset, while the manager's
 * NeglectProposed event clears the pending digits.
 */
using Resources2;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

namespace TORREBEX.WPF.Controls
{
    public class MultiBlock
    {
        private MultiBlockManager m_pManager;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Pattern;
        /// <summary>
        /// Digits typed so far for this field; null means none are pending, and OnNeglectProposed
        /// resets it to null.
        /// </summary>
        public string _proposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_Index;
        private int m_Length;
        /// <summary>
        /// Count of digits after which the next input starts a new entry instead of adding to the
        /// pending one.
        /// </summary>
        internal int FixedLength;
        internal DateTime LastEditTime;
        /// <summary>
        /// Defaults to 0, in which case any pause longer than zero seconds makes the next input
        /// start over.
        /// </summary>
        internal double TimeoutSeconds;

        public string Pattern
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_Pattern;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_Pattern = value;
        }

        internal int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_Index;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_Index = value;
        }

        /// <summary>
        /// Width of this block's current text in the builder; it starts as the pattern length and
        /// ReplaceInBuilder updates it to the formatted text's length.
        /// </summary>
        internal int Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_Length = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int ParseProposed()
        {
            // Null or empty input parses as zero: with Length 2, an empty string pads to "00", and
            // "5" pads to "05", giving 5.
            string str1;
            string str2 = str1 = _proposed;
            if (string.IsNullOrEmpty(str1))
                str2 = "";
            return int.Parse(str2.PadLeft(Length, '0'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyInput(int value)
        {
            // The first call starts the clock, so the first keystroke sees zero elapsed time
            // instead of a huge gap.
            if (DateTime.MinValue == LastEditTime)
                LastEditTime = DateTime.Now;
            TimeSpan timeSpan = DateTime.Now - LastEditTime;
            double totalSeconds = timeSpan.TotalSeconds;
            // Restarts from the new digit when enough digits are pending or the pause exceeded the
            // timeout. Otherwise, including when nothing is pending, the two are combined through
            // a looked-up format. With FixedLength 2, pending "12" followed by 3 becomes "3".
            if (!(_proposed == null || _proposed.Length < FixedLength) || totalSeconds > TimeoutSeconds)
                _proposed = value.ToString();
            else
                _proposed = string.Format(StringLookup.Nk3zfvvhnc(11186), _proposed, value);
            // Stamped on every input, so the timeout measures the gap between keystrokes.
            LastEditTime = DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiBlock(MultiBlockManager blockManager, string pattern, int index)
        {
            LastEditTime = DateTime.MinValue;
            m_pManager = blockManager;
            m_pManager.NeglectProposed += new EventHandler(OnNeglectProposed);
            Pattern = pattern;
            Index = index;
            Length = Pattern.Length;
            FixedLength = GetInternalValueLength(Pattern);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetInternalValueLength(string pattern)
        {
            string s = pattern;
            if (s != null)
            {
                // Single-letter date and time patterns take two digits even though the pattern is
                // one character, and one specific three-character pattern takes four. Any other
                // pattern uses its own length, so "dd" gives 2.
                switch (s.Length)
                {
                    case 1:
                        switch (s[0])
                        {
                            case 'H':
                            case 'M':
                            case 'd':
                            case 'h':
                            case 'm':
                            case 's':
                            case 'y':
                                return 2;
                        }
                        break;
                    case 3:
                        if (s == StringLookup.Nk3zfvvhnc(11008))
                            return 4;
                        break;
                }
            }
            return pattern.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNeglectProposed(object sender, EventArgs args)
        {
            _proposed = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DateTime ShiftDate(DateTime dateTime, int value, bool isValid)
        {
            // isValid selects the mode. True adds value as a step to the current component, and
            // false sets the component to value outright. In set mode, patterns for which IsValid
            // returns false leave the date unchanged.
            if (!isValid && !IsValid())
                return dateTime;
            // A value of 0 changes nothing for the first three patterns tested in the chain below.
            if (value == 0 && (Pattern.Contains(StringLookup.Nk3zfvvhnc(11062)) || Pattern.Contains(StringLookup.Nk3zfvvhnc(11068)) || Pattern.Contains(StringLookup.Nk3zfvvhnc(11074))))
                return dateTime;
            int year = dateTime.Year;
            int month = dateTime.Month;
            int day = dateTime.Day;
            int hour = dateTime.Hour;
            int minute = dateTime.Minute;
            int second = dateTime.Second;
            // Only the first pattern in this chain that matches is changed, and the last branch
            // flips the hour by 12 whatever value is.
            if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11062)))
                year = isValid ? dateTime.Year + value : value;
            else if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11068)))
                month = isValid ? dateTime.Month + value : value;
            else if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11074)))
                day = isValid ? dateTime.Day + value : value;
            else if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11102)) || Pattern.Contains(StringLookup.Nk3zfvvhnc(11088)))
                hour = isValid ? dateTime.Hour + value : value;
            else if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11116)))
                minute = isValid ? dateTime.Minute + value : value;
            else if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11130)))
                second = isValid ? dateTime.Second + value : value;
            else if (Pattern.Contains(StringLookup.Nk3zfvvhnc(11144)))
                hour = hour < 12 ? hour + 12 : hour - 12;
            // Year 10000 wraps to 1, and year 0 wraps to 9999.
            if (year > 9999)
                year = 1;
            if (year < 1)
                year = 9999;
            // A month above 13 keeps only its last digit: 25 becomes 5, and 20 becomes 0 and then
            // 1. Stepping past 12 gives 13, which wraps to 1, and 0 wraps to 12.
            if (month > 13)
            {
                month %= 10;
                if (month == 0)
                    month = 1;
            }
            if (month < 1)
                month = 12;
            if (month == 13)
                month = 1;
            // Checked against the adjusted month's length: in a 30-day month, day 45 becomes 5,
            // day 31 wraps to 1 and day 0 becomes 30.
            if (day > DateTime.DaysInMonth(year, month) + 1)
            {
                day %= 10;
                if (day == 0)
                    day = 1;
            }
            if (day < 1)
                day = DateTime.DaysInMonth(year, month);
            if (day == DateTime.DaysInMonth(year, month) + 1)
                day = 1;
            // An hour above 24 keeps its last digit, so 27 becomes 7; 24 wraps to 0 and -1 to 23.
            // Minutes and seconds likewise turn 75 into 5 and -1 into 59.
            if (hour > 24)
            {
                hour %= 10;
            }
            if (hour < 0)
                hour = 23;
            if (hour == 24)
                hour = 0;
            if (minute > 59)
            {
                minute %= 10;
            }
            if (minute < 0)
                minute = 59;
            if (second > 59)
            {
                second %= 10;
            }
            if (second < 0)
                second = 59;
            // Each component is now inside the range the DateTime constructor accepts.
            return new DateTime(year, month, day, hour, minute, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValid()
        {
            string s = Pattern;
            // False for five specific looked-up patterns and true for any other; ShiftDate refuses
            // to set those five outright.
            if (s != StringLookup.Nk3zfvvhnc(10984) && s != StringLookup.Nk3zfvvhnc(10996) && (s != StringLookup.Nk3zfvvhnc(11018) && s != StringLookup.Nk3zfvvhnc(11028) && (s != StringLookup.Nk3zfvvhnc(11180))))
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(StringLookup.Nk3zfvvhnc(11202), Pattern, Index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ReplaceInBuilder(ref int offset, StringBuilder temp, TextBoxFlag flag)
        {
            // offset holds the total change in length of blocks already rewritten. If an earlier
            // block grew from 1 to 2 characters, offset is 1 and this Index moves right by one.
            Index += offset;
            string str = null;
            // The flag picks which of the date picker's two values to format, using Pattern plus a
            // looked-up suffix, with trailing commas then stripped.
            if (flag == TextBoxFlag.Left)
                str = m_pManager.DatePicker.StartInternalValue.ToString(Pattern + StringLookup.Nk3zfvvhnc(11222)).TrimEnd(',');
            if (flag == TextBoxFlag.Right)
                str = m_pManager.DatePicker.EndInternalValue.ToString(Pattern + StringLookup.Nk3zfvvhnc(11222)).TrimEnd(',');
            // Text of 2 characters replacing a span of 1 adds 1 to offset and sets Length to 2, so
            // the next block and the next call line up.
            temp.Remove(Index, Length);
            temp.Insert(Index, str);
            offset += str.Length - Length;
            Length = str.Length;
        }
    }
}
