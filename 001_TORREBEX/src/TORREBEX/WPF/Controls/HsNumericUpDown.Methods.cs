/*
 * Methods of the numeric up/down control that turn user actions on its inner text box and spin
 * buttons into value changes, and keep the display consistent with the current value. Button
 * presses step the value through ChangeValueWithSpeedUp, and mouse-up or release events end
 * stepping through StopChange. OnValueChanged enables or disables the buttons at Minimum and
 * Maximum, writes the text through InternalSetText and raises the routed change and bound events.
 * Helpers split a culture/format pattern, place a Chinese-number adorner, keep the caret and
 * decimal digits in range and gate clipboard commands. DecimalHelper truncates a decimal to N
 * places, and the event-args class carries a step interval.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace TORREBEX.WPF.Controls
{
    public partial class HsNumericUpDown : Control, IInputControl, ILabelControl
    {
        /// <summary>
        /// Splits a pattern into a two-item tuple stored in LabelAndRemark, using only the first
        /// '{' and the first '}'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SplitValueText(string v)
        {
            // Example: "zh-CN{0}N2" gives ("zh-CN", "N2"), while "{0:N2}" gives ("", "") because
            // nothing follows the '}'; a '{' with no '}' also leaves the second item empty, since
            // SkipWhile consumes the whole string.
            var culture = string.Empty;
            var format = string.Empty;
            var sf = v;
            // Text before the first '{' becomes the first tuple item and the trimmed text after the
            // first '}' the second; with no '{' both stay empty.
            var l = sf.IndexOf("{", StringComparison.InvariantCultureIgnoreCase);

            // 存在数字格式化的标识
            if (l > -1)
            {
                // 获取区域性部分
                if (l > 0)
                {
                    // A leading '{' gives l = 0 and leaves the culture part empty.
                    culture = sf.Substring(0, l);
                }
                // 获取格式化部分
                format = new string(sf.SkipWhile(k => k != '}').Skip(1).ToArray()).Trim();
            }

            this.LabelAndRemark = new Tuple<string, string>(culture, format);
        }

        /// <summary>
        /// Rebuilds the Chinese-number adorner, but only while IsSelectingAll is true; otherwise
        /// existing adorners are left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateChineseAdorner()
        {
            if (!this.IsSelectingAll) return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayer == null) return;

            // Every adorner on this control is removed first, so repeated calls never stack more
            // than one ChineseAdorner.
            var childrenAdorners = adornerLayer.GetAdorners(this);
            if (childrenAdorners != null)
            {
                foreach (var childAdorner in childrenAdorners)
                    adornerLayer.Remove(childAdorner);
            }


            if (!this.ChineseNumberVisibility)
                return;

            if (this.valueTextBox == null)
                return;

            // With ChineseNumberVisibilityOnGotFocus off the adorner is always shown; with it on,
            // it is shown only while the text box has focus.
            if ((this.ChineseNumberVisibilityOnGotFocus && this.valueTextBox.IsFocused) || !this.ChineseNumberVisibilityOnGotFocus)
                adornerLayer.Add(new ChineseAdorner(this));
        }

        /// <summary>
        /// When the caret sits just before the first '.', moves it one place past it, e.g. text
        /// "12.50" with caret at 2 becomes caret 3. valueTextBox must be set, as it is read without
        /// a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveCaretPastDecimalPoint()
        {
            // The first branch covers formatting while typing; the else branch runs whenever that
            // does not apply, including empty text, and then needs a positive DecimalCount without
            // rounding.
            if (!string.IsNullOrEmpty(this.valueTextBox.Text) && this.SupportFormatWithInputting && !string.IsNullOrEmpty(this.StringFormat))
            {
                if (this.valueTextBox.Text.Contains('.'))
                {
                    var index = this.valueTextBox.Text.IndexOf('.');
                    if (index == this.valueTextBox.SelectionStart)
                    {
                        this.valueTextBox.SelectionStart = index + 1;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.valueTextBox.Text) && !this.IsSupportRounding && this.DecimalCount > 0)
                {
                    try
                    {
                        if (this.valueTextBox.Text.Contains('.'))
                        {
                            var index = this.valueTextBox.Text.IndexOf('.');
                            if (index == this.valueTextBox.SelectionStart)
                            {
                                // Only this branch also resets HoldTickCount to 0.
                                HoldTickCount = 0;
                                this.valueTextBox.SelectionStart = index + 1;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no text box or it already has focus, so focus events are not
        /// raised again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FocusTextBox()
        {
            if (this.valueTextBox == null) return;
            if (this.valueTextBox.IsFocused) return;
            this.valueTextBox.Focus();
        }

        /// <summary>
        /// Binds Copy, Cut and Paste on the text box so that OnClipboardCanExecute can block them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterClipboardCommands()
        {
            this.AddCommandBinding(ApplicationCommands.Copy);
            this.AddCommandBinding(ApplicationCommands.Cut);
            this.AddCommandBinding(ApplicationCommands.Paste);
        }

        /// <summary>
        /// The binding has only a CanExecute handler; when that handler leaves the event unhandled,
        /// the text box's own clipboard handling still decides and runs the command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCommandBinding(ICommand comand)
        {
            var copyBinding = new CommandBinding();
            copyBinding.Command = comand;
            copyBinding.CanExecute += OnClipboardCanExecute;
            this.valueTextBox.CommandBindings.Add(copyBinding);
        }

        /// <summary>
        /// Allows the command by returning untouched when IsCanCopyPaste is true; otherwise marks
        /// it not executable and handled, which disables both shortcuts and menu entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClipboardCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.IsCanCopyPaste)
                return;

            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Plain string comparison of OriginalValue with the current text, so "1.0" against "1"
        /// counts as changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateHasValueChanged()
        {
            if (OriginalValue != valueTextBox.Text)
                HasValueChanged = true;
            else
                HasValueChanged = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartValidation()
        {
            if (this.valueTextBox == null) return;
            this.valueTextBox.StartValidation();
        }

        /// <summary>
        /// Focus is set before selecting so the selection is visible in the focused box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectAll()
        {
            if (this.valueTextBox != null)
            {
                this.valueTextBox.Focus();
                this.valueTextBox.SelectAll();
            }
        }

        #region Methods

        /// <summary>
        ///     它在 <see cref="HsNumericUpDown.Delay" /> 属性发生修改时调用
        /// </summary>
        /// <param name="oldDelay">旧延迟</param>
        /// <param name="newDelay">新延迟</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnDelayChanged(int oldDelay, int newDelay)
        {
            // Pushes the new delay to every spin button that exists; an equal value is a no-op.
            if (oldDelay == newDelay)
                return;
            if (this.NumericUpButton != null)
                this.NumericUpButton.Delay = newDelay;

            if (this.NumericDownButton != null)
                this.NumericDownButton.Delay = newDelay;

            if (this.DownSpinButton != null)
                this.DownSpinButton.Delay = newDelay;

            if (this.UpSpinButton != null)
                this.UpSpinButton.Delay = newDelay;
        }

        /// <summary>
        /// Shared pattern of the four press handlers: step once (up or down, with speed-up), move
        /// focus to the text box, then raise IsTemplateApplied unless the step left Value at the
        /// bound in that direction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpButtonPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            ChangeValueWithSpeedUp(true);
            FocusTextBox();
            IsTemplateApplied = true;
            // Checked after the step, so a press that reaches Maximum leaves IsTemplateApplied
            // false.
            if (Value == Maximum)
                IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownButtonPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            ChangeValueWithSpeedUp(false);
            FocusTextBox();
            IsTemplateApplied = true;
            if (Value == Minimum)
                IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpRepeatButtonPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            ChangeValueWithSpeedUp(true);
            FocusTextBox();
            IsTemplateApplied = true;
            if (Value == Maximum)
                IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownRepeatButtonPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            ChangeValueWithSpeedUp(false);
            FocusTextBox();
            IsTemplateApplied = true;
            if (Value == Minimum)
                IsTemplateApplied = false;
        }

        /// <summary>
        /// All eight mouse-up and released handlers do the same: stop any repeating change and
        /// clear IsTemplateApplied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpRepeatButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownRepeatButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpButtonReleased(object sender, RoutedEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownButtonReleased(object sender, RoutedEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpRepeatButtonReleased(object sender, RoutedEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownRepeatButtonReleased(object sender, RoutedEventArgs e)
        {
            StopChange();
            IsTemplateApplied = false;
        }

        /// <summary>
        /// Mirrors the text box's validation state onto the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTextBoxValidationChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            HasValidationError = valueTextBox.HasValidationError;
        }

        /// <summary>
        /// Returns true when typing another character after the point would exceed DecimalCount:
        /// DecimalCount 2, text "3.14", caret 4 gives "3" and "14", length 2 &gt;= 2 and 4 &gt; 1,
        /// so true; with the caret at 1, inside the integer part, false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 在输入的时候，如果没有设置 共多少位小数，验证所有的，如果输入的之中有小数点，那么，需要自动验证小数点个数
        /// </summary>
        /// <returns></returns>
        private bool ExceedsDecimalCount()
        {
            //如果文本中根本就没有小数点，直接中断，当做正常的数值文本
            if (!this.valueTextBox.Text.Contains("."))
                return false;

            // A non-positive DecimalCount means no limit on decimal digits.
            if (this.DecimalCount <= 0)
                return false;

            var value = this.valueTextBox.Text.Split('.');
            if (this.IsValidifyWhenInput)
            {
                // A non-empty selection returns false, because typing then replaces characters
                // instead of adding one.
                if (value[1].Length >= this.DecimalCount && this.valueTextBox.SelectionStart > value[0].Length && this.valueTextBox.SelectionLength == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Empty virtual hooks; a derived control can override them to react to Maximum, Minimum or
        /// Speedup changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnMaximumChanged(decimal oldMaximum, decimal newMaximum)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnMinimumChanged(decimal oldMinimum, decimal newMinimum)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSpeedupChanged(bool oldSpeedup, bool newSpeedup)
        {
        }

        /// <summary>
        /// Reacts to a new Value: updates buttons and text, then raises ValueChanged or clamps the
        /// shown text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnValueChanged(decimal? oldValue, decimal? newValue)
        {
            // While IsSynchronizing is true the buttons and text are left alone; only the event
            // logic below runs.
            if (!IsSynchronizing)
            {
                // A null value clears the text and returns early, so neither bound event nor
                // clamping applies.
                if (!newValue.HasValue)
                {
                    if (valueTextBox != null)
                        valueTextBox.Text = null;

                    if (oldValue != newValue)
                        RaiseEvent(new RoutedPropertyChangedEventArgs<decimal?>(oldValue, newValue, ValueChangedEvent));
                    return;
                }

                // Disabled buttons are re-enabled first (unless locked or read-only) so moving off
                // a bound restores them; the bound checks below then disable them again where
                // needed, and with Minimum equal to Maximum both groups end disabled.
                if (NumericDownButton != null && !NumericDownButton.IsEnabled && !IsLock && !IsReadOnly)
                {
                    NumericDownButton.IsEnabled = true;
                }
                if (NumericUpButton != null && !NumericUpButton.IsEnabled && !IsLock && !IsReadOnly)
                {
                    NumericUpButton.IsEnabled = true;
                }

                if (UpSpinButton != null && !UpSpinButton.IsEnabled && !IsLock && !IsReadOnly)
                {
                    UpSpinButton.IsEnabled = true;
                }
                if (DownSpinButton != null && !DownSpinButton.IsEnabled && !IsLock && !IsReadOnly)
                {
                    DownSpinButton.IsEnabled = true;
                }


                // At or below the minimum the decreasing buttons (NumericUpButton, DownSpinButton)
                // are disabled and any repeating change is stopped; the event is raised only once
                // the control is loaded.
                if (newValue <= Minimum)
                {
                    if (NumericUpButton != null)
                        NumericUpButton.IsEnabled = false;
                    if (DownSpinButton != null)
                        DownSpinButton.IsEnabled = false;
                    StopChange();
                    if (IsLoaded)
                        RaiseEvent(new RoutedEventArgs(MinimumReachedEvent));
                }
                // At or above Maximum, NumericDownButton and UpSpinButton are disabled, stepping
                // stops and MaximumReached is raised once loaded.
                if (newValue >= Maximum)
                {
                    if (NumericDownButton != null)
                        NumericDownButton.IsEnabled = false;
                    if (UpSpinButton != null)
                        UpSpinButton.IsEnabled = false;
                    StopChange();
                    if (IsLoaded)
                        RaiseEvent(new RoutedEventArgs(MaximumReachedEvent));
                }
                // 内部更新
                if (valueTextBox != null)
                {
                    InternalSetText(newValue);
                }
            }

            // Runs even while synchronizing; a null newValue there passes the range test, since
            // lifted comparisons with null are false, and raises ValueChanged.
            if (oldValue != newValue)
            {
                // Example: Minimum 0, Maximum 100, newValue 150 with DoesChangeToMaxMin on: the
                // text first shows 150, is then overwritten with 100, and no ValueChanged is
                // raised.
                if (this.DoesChangeToMaxMin && (Maximum < newValue || Minimum > newValue))
                {
                    if (this.valueTextBox != null)
                    {
                        InternalSetText(Maximum < newValue ? Maximum : Minimum);
                    }
                    return;
                }
                RaiseEvent(new RoutedPropertyChangedEventArgs<decimal?>(oldValue, newValue, ValueChangedEvent));
            }

        }

        #endregion


        #region Helper

        /// <summary>
        /// Looks up a non-public instance property named "TemplatedParent" on the scroll viewer's
        /// runtime type; returns null when none matches. scrollViewer must be set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PropertyInfo GetScrollViewerNonPublicProperty()
        {
            return this.scrollViewer.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).SingleOrDefault(i => i.Name == "TemplatedParent");
        }

        #endregion
    }



    /// <summary>
    /// Truncates, rather than rounds, a decimal to n places by cutting its string form.
    /// </summary>
    public static class DecimalHelper
    {
        /// <summary>
        /// 将小数头截去N位小数
        /// </summary>
        /// <param name="d"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal CutDecimalWithN(decimal? d, int n)
        {
            // A null d gives an empty string here, takes the first branch and throws
            // InvalidOperationException at the cast.
            string s = d.ToString();
            var idx = s.IndexOf('.');
            // Takes the formatting branch when there is no '.' or fewer than n digits after it,
            // which pads with zeros: 3.1 with n 3 gives "3.100", 5 with n 2 gives "5.00".
            if (idx == -1 || s.Length < idx + n + 1)
            {
                s = ((decimal)d).ToString("F" + (n).ToString());
            }
            else
            {
                // Example: 3.14159 with n 2: idx 1, l 4, "3.14" parses to 3.14; with n 0, l stays
                // at idx and gives "3".
                int l = idx;
                if (n != 0)
                {
                    l = idx + n + 1;
                }
                s = s.Substring(0, l);
            }
            return decimal.Parse(s);
        }
    }

    /// <summary>
    /// 数值增减事件的处理方法
    /// </summary>
    public delegate void NumericUpDownChangedRoutedEventHandler(object sender, NumericUpDownChangedRoutedEventArgs e);

    /// <summary>
    /// Routed event arguments that carry a decimal Interval set at construction along with the
    /// routed event.
    /// </summary>
    public class NumericUpDownChangedRoutedEventArgs : RoutedEventArgs
    {

        public decimal Interval { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NumericUpDownChangedRoutedEventArgs(RoutedEvent routedEvent, decimal interval) : base(routedEvent)
        {
            this.Interval = interval;
        }

    }
}
