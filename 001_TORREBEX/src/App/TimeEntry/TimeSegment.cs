/*
 * Models one field of a formatted date/time display, such as a month or hour run, and tracks where
 * its text sits in the rendered string. Typed digits build up in DisplayText through TypeDigit,
 * and ParseDisplayedValue reads them back as a number. AdjustDateTime then sets or steps one
 * DateTime field to that number and wraps it into range. UpdateInBuilder writes the segment's new
 * text into a StringBuilder shared by all segments. The editor's ValueChanged event clears the
 * typed text of each subscribed segment.
 */
#pragma warning disable 1591

namespace App.TimeEntry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    using System.Threading;
    using System.Diagnostics;

#pragma warning disable
    internal class TimeSegment
    {
        private DatePickerSegments.DateSegmentEditor editor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string format;
        /// <summary>
        /// Digits typed so far for this segment, or null once the editor's value has changed.
        /// </summary>
        public string DisplayText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;
        private int length;
        /// <summary>
        /// Number of typed digits after which the next digit starts a new entry instead of being
        /// appended.
        /// </summary>
        internal int MinLength;
        /// <summary>
        /// DateTime.MinValue means no digit has been typed since construction.
        /// </summary>
        internal DateTime LastEditTime;
        /// <summary>
        /// Seconds between keystrokes after which a digit replaces the typed text rather than
        /// extending it.
        /// </summary>
        internal double TimeoutSeconds;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TORREBEX.WPF.Controls.DelayTimerControl timer;

        public string GetFormat() => this.format;

        public void SetFormat(string a) => this.format = a;

        /// <summary>
        /// Start offset of this segment's text within the rendered string.
        /// </summary>
        internal int Index
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
            get => this.index;
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
            set => this.index = value;
        }

        /// <summary>
        /// Current character length of the segment's text, which UpdateInBuilder refreshes after
        /// each render.
        /// </summary>
        internal int Length
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
            get => this.length;
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
            set => this.length = value;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        internal int ParseDisplayedValue()
        {
            string valueToInsert = this.DisplayText;
            if (string.IsNullOrEmpty(valueToInsert))
                valueToInsert = "";
            // Left-pads to Length, so "5" with Length 2 parses as 5, and null or empty text
            // becomes all zeros, giving 0; non-digit text makes int.Parse throw.
            return int.Parse(valueToInsert.PadLeft(this.Length, '0'));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
                        
        internal void TypeDigit(int numVal)
        {
            // On the first keystroke the elapsed time comes out as zero, so the timeout cannot
            // force a fresh entry.
            if (DateTime.MinValue == this.LastEditTime)
            {
                this.LastEditTime = DateTime.Now;
            }
            double totalSeconds = (DateTime.Now - this.LastEditTime).TotalSeconds;
            // With MinLength 2, typing 1 and then 2 within the timeout gives "12", and a third
            // digit 3 restarts at "3"; a pause longer than TimeoutSeconds also restarts.
            if (!(this.DisplayText == null || this.DisplayText.Length < this.MinLength) || totalSeconds > this.TimeoutSeconds)
            {
                this.DisplayText = numVal.ToString();
            }
            else
            {
                this.DisplayText = string.Format("{0}{1}", this.DisplayText, numVal);
                // Appending a digit stops the timer.
                this.GetTimer().Timer.Stop();
            }
            this.LastEditTime = DateTime.Now;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        internal TORREBEX.WPF.Controls.DelayTimerControl GetTimer() => this.timer;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        internal void SetTimer(TORREBEX.WPF.Controls.DelayTimerControl a) => this.timer = a;

        public TimeSegment(DatePickerSegments.DateSegmentEditor utilityProvider, string keydatefmt, int pos)
        {
            this.LastEditTime = DateTime.MinValue;
            // Two-second delay timer, reachable through GetTimer and SetTimer.
            this.timer = new TORREBEX.WPF.Controls.DelayTimerControl(new TimeSpan(0, 0, 2));
            this.editor = utilityProvider;
            // Clearing DisplayText on every editor value change makes the next typed digit begin a
            // new entry.
            this.editor.ValueChanged += new EventHandler(this.OnValueChanged);
            this.SetFormat(keydatefmt);
            this.Index = pos;
            this.Length = this.GetFormat().Length;
            this.MinLength = this.GetMinLength(this.GetFormat());
        }

        /// <summary>
        /// Single-letter formats allow two digits, "fff" allows four, and any other format allows
        /// as many digits as it has letters, so "yyyy" gives 4.
        /// </summary>
        private int GetMinLength(string formatted)
        {
            switch (formatted)
            {
                case "d":
                case "h":
                case "m":
                case "M":
                case "s":
                case "y":
                case "H":
                  return 2;
                case "fff":
                  return 4;
                default:
                  return formatted.Length;
            }
        }

        private void OnValueChanged(object sender, System.EventArgs e) => this.DisplayText = null;

        internal DateTime AdjustDateTime(DateTime value, int amt, bool rollover)
        {
            // Day-name and AM/PM formats cannot take a typed value; they change only by rolling.
            if (!rollover && !this.AcceptsDirectValue())
                return value;
            // The condition reduces to: amt is zero and the format holds y, M or d, so a zero
            // year, month or day is never applied.
            if (amt == 0 && (!(!this.GetFormat().Contains("y") && !this.GetFormat().Contains("M")) || this.GetFormat().Contains("d")))
                return value;
            int y = value.Year;
            int month = value.Month;
            int day = value.Day;
            int hour = value.Hour;
            int minute = value.Minute;
            int second = value.Second;
            // Only the first matching letter in the order y, M, d, h/H, m, s, t is changed;
            // rollover adds amt, otherwise amt replaces the field, and t shifts the hour by 12.
            if (this.GetFormat().Contains("y"))
                y = rollover ? value.Year + amt : amt;
            else if (this.GetFormat().Contains("M"))
                month = rollover ? value.Month + amt : amt;
            else if (this.GetFormat().Contains("d"))
                day = rollover ? value.Day + amt : amt;
            else if (this.GetFormat().Contains("h") || this.GetFormat().Contains("H"))
                hour = rollover ? value.Hour + amt : amt;
            else if (this.GetFormat().Contains("m"))
                minute = rollover ? value.Minute + amt : amt;
            else if (this.GetFormat().Contains("s"))
                second = rollover ? value.Second + amt : amt;
            else if (this.GetFormat().Contains("t"))
                hour = hour < 12 ? hour + 12 : hour - 12;
            if (y > 9999)
                y = 1;
            if (y < 1)
                y = 9999;
            // A typed month above 13 keeps its last digit, so 15 becomes 5 and 20 becomes 1; 13
            // from rolling past December wraps to 1.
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
            // When the year or month changed, the day is clamped to the month's last day, so
            // January 31 moved to February 2023 becomes 28.
            if (this.GetFormat().Contains("y") || this.GetFormat().Contains("M"))
            {
                if (day > DateTime.DaysInMonth(y, month) || day < 1)
                    day = DateTime.DaysInMonth(y, month);
            }
            else
            {
                // For a 30-day month a typed 35 keeps its last digit, 5, while 31 or stepping past
                // the end wraps to 1 and 0 wraps to 30.
                if (day > DateTime.DaysInMonth(y, month) + 1)
                {
                    day %= 10;
                    if (day == 0)
                        day = 1;
                }
                if (day < 1)
                    day = DateTime.DaysInMonth(y, month);
                if (day == DateTime.DaysInMonth(y, month) + 1)
                    day = 1;
            }
            // A typed 27 hour becomes 7, and 24 from rolling past 23 wraps to 0; minutes and
            // seconds below likewise keep only their last digit when above 59.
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
            return new DateTime(y, month, day, hour, minute, second);
        }

        private bool AcceptsDirectValue()
        {
            switch (this.GetFormat())
            {
                case "d":
                case "dd":
                    return true;
                case "ddd":
                case "t":
                case "tt":
                    return false;
                default:
                    return true;
            }
        }

        public override string ToString() => string.Format("<KeyDateFmt '{0}'@{1}>", this.GetFormat(), this.Index);

        /// <summary>
        /// Segments must be processed left to right, because bonusLength carries the total length
        /// change of earlier segments. If a one-character segment renders as "12", bonusLength
        /// grows by 1 and later segments shift right by one.
        /// </summary>
        internal void UpdateInBuilder(ref int bonusLength, StringBuilder result)
        {
            this.Index += bonusLength;
            // Formats the picker's value with this segment's format plus a fixed suffix, then
            // trims trailing commas.
            string str = this.editor.Picker.X9qDWfOdvL().ToString(this.GetFormat() + "/,./:./").TrimEnd(',');
            result.Remove(this.Index, this.Length);
            result.Insert(this.Index, str);
            bonusLength = bonusLength + (str.Length - this.Length);
            this.Length = str.Length;
        }
#pragma warning restore
    }
}
