/*
 * Represents one field of a date/time pattern (such as a year or minute field) inside a text box,
 * tracking where it sits in the displayed text and how long it is. Typed digits build up in
 * _proposed through AppendProposedChar until the field is full or the typing pause exceeds
 * timeoutSeconds, and GetValue parses them. AddToDate either sets or adds to the matching date
 * component and wraps values that fall out of range. UpdateText re-renders the field from the
 * manager's date picker start or end value and shifts the positions of later fields, while the
 * manager's NeglectProposed event discards pending digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TORREBEX.WPF.Controls
{
    public class RangeBlock
    {
        RangeBlockManager blockManager;
        
        public string Pattern { get; set; }
        internal int Index { get; set; }
        internal int Length { get; set; }
        /// <summary>
        /// Left-pads the typed digits with zeros to the field length before parsing, e.g. Length 4
        /// and "7" give "0007", which parses to 7; an empty buffer with a nonzero Length parses to
        /// 0.
        /// </summary>
        internal int GetValue()
        {
            string work = _proposed;
            if (String.IsNullOrEmpty(work)) work = "";

            return int.Parse(work.PadLeft(Length, '0'));
        }
        
        public string _proposed;
        internal int fixedLength;
        internal DateTime lastInputTime = DateTime.MinValue;
        internal double timeoutSeconds;
        
        DelayTimerControl _timer = new DelayTimerControl(new TimeSpan(0, 0, 2));
        internal DelayTimerControl GetDelayTimer()
        {
            return _timer;
        }

        internal void SetDelayTimer(DelayTimerControl value)
        {
            _timer = value;
        }

        /// <summary>
        /// The first call sets lastInputTime to now, so the gap is zero. A new entry starts when
        /// the buffer already holds fixedLength digits or the pause exceeds timeoutSeconds;
        /// otherwise the digit is appended and the delay timer is stopped. With fixedLength 2,
        /// typing 1 and then 2 quickly gives "12", and a third digit 3 restarts the buffer as "3".
        /// </summary>
        internal void AppendProposedChar(int value)
        {
            if (DateTime.MinValue == lastInputTime)
            {
                lastInputTime = DateTime.Now;
            }

            TimeSpan diff = DateTime.Now - lastInputTime;

            double diffsec = diff.TotalSeconds;

            if (!(_proposed == null || _proposed.Length < fixedLength) || diffsec > timeoutSeconds)
                _proposed = value.ToString();
            else
            {
                _proposed = String.Format("{0}{1}", _proposed, value);
                GetDelayTimer().Timer.Stop();
            }
            lastInputTime = DateTime.Now;
        }

        public RangeBlock(RangeBlockManager blockManager, string pattern, int index)
        {
            lastInputTime = DateTime.MinValue;

            this.blockManager = blockManager;
            this.blockManager.NeglectProposed += new EventHandler(blockManager_NeglectProposed);

            Pattern = pattern;
            Index = index;
            Length = Pattern.Length;
            fixedLength = GetFixedLength(Pattern);
        }

        /// <summary>
        /// Single-letter patterns such as "d" still accept two typed digits.
        /// </summary>
        private int GetFixedLength(string pattern)
        {
            switch (pattern)
            {
                case "H":
                case "M":
                case "d":
                case "h":
                case "m":
                case "s":
                case "y":
                    return 2;
                case "???":
                    return 4;
                default:
                    return pattern.Length;
            }
        }

        void blockManager_NeglectProposed(object sender, EventArgs e)
        {
            _proposed = null;
        }

        /// <summary>
        /// append true adds value to the component and false replaces it. Non-incrementable fields
        /// are skipped only when replacing. A zero year, month or day is ignored because it is not
        /// a valid date part. Only the first matching letter in the chain is changed, and "tt"
        /// ignores value and shifts the hour by 12.
        /// </summary>
        internal DateTime AddToDate(DateTime date, int value, bool append)
        {
            if (!append)
            {
                if (!IsIncrementable())
                    return date;
            }

            if (value == 0 && (Pattern.Contains("y") || Pattern.Contains("M") || Pattern.Contains("d")))
                return date;

            int _year = date.Year;
            int _month = date.Month;
            int _day = date.Day;
            int _hour = date.Hour;
            int _minute = date.Minute;
            int _sec = date.Second;

            // flat additive
            if (Pattern.Contains("y"))
                _year = (append) ? date.Year + value : value;
            else if (Pattern.Contains("M"))
                _month = (append) ? date.Month + value : value;
            else if (Pattern.Contains("d"))
                _day = (append) ? date.Day + value : value;
            else if (Pattern.Contains("h") || Pattern.Contains("H"))
                _hour = (append) ? date.Hour + value : value;
            else if (Pattern.Contains("m"))
                _minute = (append) ? date.Minute + value : value;
            else if (Pattern.Contains("s"))
                _sec = (append) ? date.Second + value : value;
            else if (Pattern.Contains("tt"))
                _hour = _hour < 12 ? _hour + 12 : _hour - 12;

            // adjustment
            if (_year > 9999)
                _year = 1;

            if (_year < 1)
                _year = 9999;

            // A month above 13 keeps its last digit, so typing 15 gives 5 and 20 gives 1. A month
            // of 13 wraps to 1, and 0 wraps to 12.
            if (_month > 13)
            {
                _month %= 10;
                if (_month == 0) _month = 1;
            }

            if (_month < 1)
                _month = 12;

            if (_month == 13)
                _month = 1;

            // After a year or month change the day is clamped, e.g. March 31 changed to February
            // 2023 becomes the 28th.
            if (Pattern.Contains("y") || Pattern.Contains("M"))
            {
                if (_day > DateTime.DaysInMonth(_year, _month) || _day < 1)
                    _day = DateTime.DaysInMonth(_year, _month);
            }
            else
            {
                // One past the month's end wraps to 1. Larger days keep their last digit, e.g. 45
                // becomes 5, and days below 1 wrap to the month's last day.
                if (_day > DateTime.DaysInMonth(_year, _month) + 1)
                {
                    _day %= 10;
                    if (_day == 0) _day = 1;

                }

                if (_day < 1)
                    _day = DateTime.DaysInMonth(_year, _month);

                if (_day == DateTime.DaysInMonth(_year, _month) + 1)
                    _day = 1;
            }

            // Hour 24 wraps to 0 and -1 to 23, while larger values keep their last digit, e.g. 35
            // becomes 5. Minutes and seconds work the same way: 60 mod 10 gives 0, and 75 gives 5.
            if (_hour > 24)
            {
                _hour %= 10;
            }

            if (_hour < 0)
                _hour = 23;

            if (_hour == 24)
                _hour = 0;

            if (_minute > 59)
            {
                _minute %= 10;
            }

            if (_minute < 0)
                _minute = 59;

            if (_sec > 59)
            {
                _sec %= 10;
            }

            if (_sec < 0)
                _sec = 59;

            return new DateTime(_year, _month, _day, _hour, _minute, _sec);
        }

        /// <summary>
        /// "tt" and "fff" cannot be changed by arrow keys or digits.
        /// </summary>
        private bool IsIncrementable()
        {

            switch (Pattern)
            {
                case "tt":
                case "fff":
                    return false;                               // cannot incremental by UP, DOWN, 0-9
                default:
                    return true;                                // may incremental by UP, DOWN, 0-9
            }

        }

        public override string ToString()
        {
            return string.Format("{0},{1}", Pattern, Index);
        }

        /// <summary>
        /// newPatternGlobalDifference carries the length change of earlier fields, so blocks must
        /// be updated left to right. For example, a field at Index 5 whose text grows from 2 to 4
        /// characters adds 2 to the shift for every later field.
        /// </summary>
        internal void UpdateText(ref int newPatternGlobalDifference, StringBuilder newPattern, TextBoxFlag flat)
        {
            Index += newPatternGlobalDifference;

            

            string rp = null;

            if (flat == TextBoxFlag.Left)
                rp = blockManager.DatePicker.StartInternalValue.ToString(Pattern + rangeUd).TrimEnd(new char[] { ','});

            if (flat == TextBoxFlag.Right)
                rp = blockManager.DatePicker.EndInternalValue.ToString(Pattern + rangeUd).TrimEnd(new char[] { ',' });

            newPattern.Remove(Index, Length);
            newPattern.Insert(Index, rp);

            newPatternGlobalDifference = newPatternGlobalDifference + (rp.Length - Length);

            Length = rp.Length;
        }

        private string rangeUd = ",";
    }
}
