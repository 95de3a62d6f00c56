/*
 * Runs a templated numeric spin box that keeps a decimal? Value, its text box text and the caret
 * in step. OnApplyTemplate fetches the template parts, requires five of them, and hooks press,
 * mouse-up and lost-focus handlers on four repeat buttons. Keys pass through OnPreviewKeyDown and
 * RestrictLeadingZeroInput, which filter them, then PreviewKeyDownMethod turns arrow keys into
 * Interval steps that OnPreviewKeyUp commits; the mouse wheel also steps within Minimum and
 * Maximum. HandleValueChanged rewrites the text and caret after each change, steered by flags the
 * key handlers set (IsSynchronizing, IsFocusHandled, IsChangingValue). A static GlobalSpinCounter,
 * shared by every instance, links OnGotFocus, OnLostFocus and HandleEditorFocus.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Globalization;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// This control is a NumericUpdDown control.
    /// UpDown control 是一個由兩個小粒按鈕的 NumericUpDown輸入控制元件,用於加減數字.
    /// </summary>
    public partial class HsNumericUpDown : Control , IInputControl,  ILabelControl
    {
        /// <summary>
        /// Each part is fetched with `as`, so a missing or wrongly typed part becomes null; only
        /// the five parts in the check below are required, while OuterBorder and the root grid may
        /// stay null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.OuterBorder = this.GetTemplateChild("textBorderOuter") as Border;
            // NumericDownButton is the increasing button and NumericUpButton the decreasing one, as
            // their handlers below and the enabling in OnValueChanged treat them.
            this.NumericDownButton = this.GetTemplateChild("PART_NumericUp") as RepeatButton;
            this.NumericUpButton = this.GetTemplateChild("PART_NumericDown") as RepeatButton;
            // The right-hand part feeds UpSpinButton and the left-hand part feeds DownSpinButton,
            // matching Right stepping up and Left stepping down in PreviewKeyDownMethod.
            this.UpSpinButton = this.GetTemplateChild("PART_NumericRight") as RepeatButton;
            this.DownSpinButton = this.GetTemplateChild("PART_NumericLeft") as RepeatButton;
            this.valueTextBox = this.GetTemplateChild("PART_TextBox") as HsTextBox;
            SetRootGrid(this.GetTemplateChild("InsideBorder") as Grid);


            // The check runs after every lookup, so one missing part stops the setup before any
            // handler is attached.
            if (this.NumericDownButton == null || this.NumericUpButton == null || this.valueTextBox == null || this.UpSpinButton == null || this.DownSpinButton == null)
                throw new InvalidOperationException(string.Format("{0}, {1}, {2}, {3}, {4} and {5} are required!", "PART_NumericDown", "PART_NumericUp", "PART_TextBox", "PART_NumericRight", "PART_NumericLeft"));

            RegisterClipboardCommands();

            // The text box is read-only when the control is read-only or manual input is off;
            // either flag alone is enough.
            SetTextBoxReadOnly(IsReadOnly || !SupportManualInput);

            // Each button gets three subscriptions: Click starts a step, and PreviewMouseUp and
            // LostFocus go to the handlers named as release handlers.
            NumericDownButton.Click += OnUpButtonPreviewMouseDown;
            NumericUpButton.Click += OnDownButtonPreviewMouseDown;
            UpSpinButton.Click += OnUpRepeatButtonPreviewMouseDown;
            DownSpinButton.Click += OnDownRepeatButtonPreviewMouseDown;

            NumericDownButton.PreviewMouseUp += OnUpButtonMouseUp;
            NumericUpButton.PreviewMouseUp += OnDownButtonMouseUp;
            UpSpinButton.PreviewMouseUp += OnUpRepeatButtonMouseUp;
            DownSpinButton.PreviewMouseUp += OnDownRepeatButtonMouseUp;

            NumericDownButton.LostFocus += OnUpButtonReleased;
            NumericUpButton.LostFocus += OnDownButtonReleased;
            UpSpinButton.LostFocus += OnUpRepeatButtonReleased;
            DownSpinButton.LostFocus += OnDownRepeatButtonReleased;

            // Passing the current Value as both old and new value applies the state that
            // OnValueChanged derives from it before any user input.
            OnValueChanged(Value, Value);

            scrollViewer = FindScrollViewer();

            this.PreviewMouseDown += HandlePreviewMouseDown;

            valueTextBox.AddValidationChangedHandler(OnTextBoxValidationChanged);

            this.Loaded += HandleLoaded;
            this.IsKeyboardFocusWithinChanged += HandleKeyboardFocusWithinChanged;
            // This subscription is added after the OnValueChanged call above, so that call does
            // not reach HandleValueChanged through it.
            ValueChanged += HandleValueChanged;

        }

        /// <summary>
        /// IsSynchronizing picks between two paths. When it is set, the text is rewritten by one of
        /// three rules: format while typing, truncate to DecimalCount, or clear a null value. When
        /// it is cleared, as the arrow keys and the wheel do before stepping, only the caret moves.
        /// ClearValueEditState runs first on every change.
        /// </summary>
        void HandleValueChanged(object sender, RoutedPropertyChangedEventArgs<Nullable<decimal>> e)
        {
            ClearValueEditState();

            if (IsSynchronizing)
            {
                if (e.NewValue.HasValue && SupportFormatWithInputting && !string.IsNullOrEmpty(StringFormat))
                {
                    // IsFocusHandled is set by Ctrl+V in PreviewKeyDownMethod. With nothing
                    // selected, the whole text is reformatted and the caret is put before the '.',
                    // or at the end if there is none. The flag is then cleared, so only one change
                    // gets this path.
                    if (IsFocusHandled && string.IsNullOrEmpty(valueTextBox.SelectedText))
                    {
                        //格式化
                        CultureInfo culture1 = GetActiveCulture();
                        valueTextBox.Text = string.Format(culture1, StringFormat, e.NewValue);

                        //设置光标
                        if (valueTextBox.Text.Contains('.'))
                        {
                            var dot = valueTextBox.Text.IndexOf('.');

                            valueTextBox.SelectionStart = dot;
                        }
                        else
                            valueTextBox.SelectionStart = valueTextBox.Text.Length;

                        IsFocusHandled = false;
                    }
                    else
                    {
                        // This path keeps the caret where the user was typing. The caret is read
                        // before Text is replaced so it can be put back afterwards.
                        decimal val = e.NewValue.Value;

                        if (valueTextBox == null)
                            return;

                        if (string.IsNullOrEmpty(valueTextBox.Text))
                            return;

                        var pos = valueTextBox.SelectionStart;

                        // Convert.ToString gives "" for a null old value. The dot indexes count
                        // '.' only, so under a culture with another decimal separator the dot
                        // flags stay false.
                        var oldNumberText = Convert.ToString(e.OldValue);
                        var numberText = Convert.ToString(e.NewValue);

                        bool isNegativeNumberText = numberText.StartsWith("-");
                        var oldIndexDot = oldNumberText.IndexOf('.');
                        var indexDot = numberText.IndexOf('.');

                        // Only a negative text with a fractional part counts as negative here:
                        // "-3.5" (dot at 2) keeps the flag, "-7" (dot at -1) clears it.
                        if (isNegativeNumberText && !(indexDot > 1))
                        {
                            isNegativeNumberText = false;
                        }

                        bool oldNumberTextIsNegativeNumberText = false;
                        if (oldNumberText.StartsWith("-") && oldIndexDot == 1 && pos == 2)
                        {
                            oldNumberTextIsNegativeNumberText = true;
                        }

                        bool isDotSame = (oldIndexDot == indexDot ? true : false);

                        bool isLargerThanNumber = (oldNumberText.Length >= numberText.Length ? true : false);

                        bool oldNumberTextHasDot = oldNumberText.Contains('.');
                        bool numberTextHasDot = numberText.Contains('.');

                        bool isCaretLast = false;

                        // This covers a value that loses its fraction, for example old "12.5" and
                        // new "12". Unless IsChangingValue is set, the old text is put back, so
                        // the typed decimal point is not formatted away.
                        if (oldNumberTextHasDot && !numberTextHasDot)
                            isCaretLast = true;

                        var culture = GetActiveCulture();

                        if (isCaretLast && !IsChangingValue)
                        {
                            valueTextBox.Text = oldNumberText;
                        }
                        else
                        {
                            valueTextBox.Text = string.Format(culture, StringFormat, val);
                        }

                        // IsChangingValue lasts for one change only.
                        IsChangingValue = false;

                        if (valueTextBox.Text.Contains('.'))
                        {
                            var dot = valueTextBox.Text.IndexOf('.');
                            // Two traces with StringFormat {0:F2} and a '.' culture. Typing 2 at
                            // caret 1 in "5.00" gives old "5.00" and new "52.00": the new text is
                            // longer and the caret (2) is not past the dot (2), so the caret goes
                            // to the dot, just before the point. Typing 7 at caret 3 in "5.00"
                            // gives new "5.070": the caret (4) is past the dot (1), so it stays at
                            // 4, the end of "5.07".
                            if ((!isLargerThanNumber && (pos > dot) && !isNegativeNumberText) || isCaretLast)
                                valueTextBox.SelectionStart = pos;
                            else
                            {
                                if (isLargerThanNumber && isDotSame && (pos != 0) && !oldNumberTextIsNegativeNumberText)
                                {
                                    valueTextBox.SelectionStart = pos;
                                }
                                else
                                    valueTextBox.SelectionStart = dot;
                            }
                        }
                        else
                            valueTextBox.SelectionStart = valueTextBox.Text.Length;
                    }
                }
                else if (!IsSupportRounding && e.NewValue.HasValue && DecimalCount > 0)
                {
                    // With rounding off, the text is cut to DecimalCount digits rather than
                    // rounded. Here ToString and string.Format use the current culture. Traces
                    // with DecimalCount 2: value 5 has no dot, becomes "5.00" and the caret goes
                    // before the point. Value 5.1 has length 3, which is at most 1+2+1=4, so it is
                    // padded to "5.10" and the caret is kept. Value 5.129 is longer, so it is cut
                    // to "5.12".
                    string strValue = e.NewValue.ToString();
                    int indexDot = strValue.IndexOf(".");

                    int currentCaredPosition = valueTextBox.SelectionStart;

                    if (indexDot == -1)
                    {
                        strValue = string.Format("{0:F" + DecimalCount.ToString() + "}", e.NewValue);
                        valueTextBox.Text = strValue;

                        var dot = valueTextBox.Text.IndexOf('.');
                        valueTextBox.SelectionStart = dot;
                    }
                    else if (strValue.Length <= (indexDot + DecimalCount + 1))
                    {
                        strValue = string.Format("{0:F" + DecimalCount.ToString() + "}", e.NewValue);
                        valueTextBox.Text = strValue;
                        valueTextBox.SelectionStart = currentCaredPosition;
                    }
                    else
                    {
                        try
                        {
                            int index = indexDot;
                            if (DecimalCount != 0)
                            {
                                index = indexDot + DecimalCount + 1;
                            }
                            strValue = strValue.Substring(0, index);
                            valueTextBox.Text = strValue;
                            // With the caret at 0, HoldTickCount grows by one on each such change
                            // and sets how far past the point the caret lands. In "5.12",
                            // HoldTickCount 1 gives caret 1+1+1=3, between the two decimals.
                            if (currentCaredPosition == 0)
                            {
                                HoldTickCount++;
                                valueTextBox.SelectionStart = HoldTickCount + valueTextBox.Text.IndexOf('.') + 1;
                            }
                            else
                                valueTextBox.SelectionStart = currentCaredPosition;
                        }
                        catch (Exception ex1)
                        {

                        }
                    }
                }
                else if (IsAllowedNullableValue && !e.NewValue.HasValue)
                {
                    // Only when null values are allowed does a null value show as an empty text
                    // box.
                    valueTextBox.Text = "";
                }
            }
            else
            {
                // With IsKeepSelectAllOnFocus, nothing happens until IsInitialized is true.
                // HandleEditorFocus clears IsInitialized after a select-all focus, so the first
                // caret move after such a focus is skipped.
                if (IsKeepSelectAllOnFocus)
                {
                    if (!IsInitialized)
                    {
                        return;
                    }
                }

                if (IsKeepSelectAllOnFocus)
                {
                    if (IsInitialized)
                    {
                        SpinRepeatCount = 0;
                    }
                }

                // SpinStepCount -1 leaves the caret alone. With SpinRepeatCount 0 the caret goes
                // to min(text length, SpinStepCount), so "12.50" with SpinStepCount 2 gives caret
                // 2; otherwise it goes to the end.
                if (SpinStepCount == -1)
                    return;

                if (SpinRepeatCount == 0)
                    valueTextBox.SelectionStart = valueTextBox.Text.Length < SpinStepCount ? valueTextBox.Text.Length : SpinStepCount;
                else
                    valueTextBox.SelectionStart = valueTextBox.Text.Length;
            }
        }

        /// <summary>
        /// The leading-zero guard runs first and does not return, so the checks below still run and
        /// base handling plus PreviewKeyDownMethod still get the key even when the guard marked it
        /// handled.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (RestrictStartWithZero)
                RestrictLeadingZeroInput(e);

            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }

            //按 SHIFT + TAB 键
            if (e.Key == Key.Tab)
            {
                // Shift+Tab sets IsGlobalSuppressed. OnGotFocus reads that flag and passes focus
                // on backwards instead of into the text box.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    IsGlobalSuppressed = true;
                }
            }

            // E, plus keys and, when DisableNegative is set, minus keys are swallowed. The period
            // is swallowed when the fifth character of StringFormat is '-'; the length test keeps
            // Substring(4, 1) in range.
            if (e.Key == Key.E)
            {
                e.Handled = true;
            }
            else if (DisableNegative && (e.Key == Key.OemMinus || e.Key == Key.Subtract))
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Add || e.Key == Key.OemPlus)
            {
                e.Handled = true;
            }
            else if ((e.Key == Key.OemPeriod || e.Key == Key.Decimal) && (StringFormat != string.Empty && StringFormat.Length >= 5) && StringFormat.Substring(4, 1) == "-")
            {
                e.Handled = true;
            }
            else
            {
                // With decimals on and nothing selected, Backspace just after the point only moves
                // the caret before it, so "12.50" with caret 3 ends at caret 2 and the point
                // stays. Delete just before the point likewise hops over it.
                if (e.Key == Key.Back && DecimalCount > 0 && string.IsNullOrEmpty(valueTextBox.SelectedText))
                {
                    if (valueTextBox.Text != null && valueTextBox.Text.Contains("."))
                    {
                        if (valueTextBox.SelectionStart == valueTextBox.Text.IndexOf(".") + 1)
                        {
                            valueTextBox.SelectionStart = valueTextBox.Text.IndexOf(".");
                            e.Handled = true;
                            return;
                        }
                    }
                }

                if (e.Key == Key.Delete && DecimalCount > 0 && string.IsNullOrEmpty(valueTextBox.SelectedText))
                {
                    if (valueTextBox.Text != null && valueTextBox.Text.Contains("."))
                    {
                        if (valueTextBox.SelectionStart == valueTextBox.Text.IndexOf("."))
                        {
                            valueTextBox.SelectionStart = valueTextBox.Text.IndexOf(".") + 1;
                            e.Handled = true;
                            return;
                        }
                    }
                }

                // Only keys not swallowed above reach base handling and the arrow-key stepping.
                base.OnPreviewKeyDown(e);
                PreviewKeyDownMethod(e);
            }
        }


        /// <summary>
        /// Marks digit keys handled when typing them would put a zero, or another digit, in front
        /// of the number. A selection that starts at 0 and is not the whole text also counts as
        /// typing at the start.
        /// </summary>
        private void RestrictLeadingZeroInput(KeyEventArgs e)
        {
            // Start With Zero
            if ((e.Key == Key.D0 || e.Key == Key.NumPad0) && this.valueTextBox != null && !string.IsNullOrEmpty(valueTextBox.Text) && valueTextBox.SelectedText != valueTextBox.Text)
            {
                if (!valueTextBox.Text.Contains("."))
                {
                    // For integer text, a 0 typed at caret 0 is refused, as is a selection
                    // starting at 0, for example selecting "2" in "25" would make "05". When the
                    // text is exactly "0" and the caret is past it, the key is explicitly let
                    // through.
                    if (valueTextBox.SelectionLength > 0 && valueTextBox.SelectionStart == 0)
                    {
                        e.Handled = true;
                        return;
                    }

                    if (valueTextBox.Text.StartsWith("0") && valueTextBox.SelectionStart >= 1)
                    {
                        if (valueTextBox.Text == "0")
                        {
                            e.Handled = false;
                            return;
                        }

                        if (valueTextBox.Text.StartsWith("0.") || valueTextBox.SelectionStart == 1)
                        {
                            e.Handled = true;
                            return;
                        }
                    }

                    if (valueTextBox.Text.StartsWith("-") && valueTextBox.Text.Length > 0)
                    {
                        e.Handled = true;
                        return;
                    }

                    if (valueTextBox.SelectionStart == 0)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    //有小数点的情况
                    if (valueTextBox.SelectionLength > 0)
                    {
                        // For text with a point, a selection that starts at 0 and ends before the
                        // point is refused ("25.00" with "2" selected); any other selection lets
                        // the 0 through.
                        if ((valueTextBox.SelectionStart == 0) && ((valueTextBox.SelectionStart + valueTextBox.SelectionLength) < (valueTextBox.Text.IndexOf("."))))
                        {
                            e.Handled = true;
                            return;
                        }

                        e.Handled = false;

                        return;
                    }

                    // In a text starting with "0" and the caret at 1, a 0 is allowed only when the
                    // point is at index 1, as in "0.5".
                    if (valueTextBox.Text.StartsWith("0") && valueTextBox.SelectionStart == 1)
                    {
                        if (valueTextBox.Text.IndexOf(".") == 1)
                        {
                            e.Handled = false;
                            return;
                        }
                        else
                        {
                            e.Handled = true;
                            return;
                        }
                    }

                    if (valueTextBox.SelectionStart == 0 && valueTextBox.Text.IndexOf(".") != 0)
                    {
                        e.Handled = true;
                        return;
                    }

                    // In text starting with "-" or "0.", a 0 at or before the point is refused.
                    if ((valueTextBox.Text.StartsWith("-") || valueTextBox.Text.StartsWith("0.")) && valueTextBox.SelectionStart <= valueTextBox.Text.IndexOf("."))
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            if ((e.Key >= Key.D1 && e.Key <= Key.D9 || e.Key >= Key.NumPad1 && e.Key <= Key.NumPad9) && this.valueTextBox != null && !string.IsNullOrEmpty(valueTextBox.Text))
            {
                if (!valueTextBox.Text.Contains("."))
                {
                    //整数的情况
                    if (valueTextBox.SelectionStart != 0 && valueTextBox.Text.StartsWith("-") && valueTextBox.Text.Length > 0)
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    //有小数点的情况
                    if ((valueTextBox.Text.StartsWith("-") || valueTextBox.Text.StartsWith("0.")) && valueTextBox.SelectionStart == valueTextBox.Text.IndexOf("."))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless InterceptArrowKeys is set. In UpDown mode Up and Down step the
        /// value, in LeftRight mode Right and Left do, each only if the matching button is not
        /// hidden. The bound test needs both Value &lt; Maximum and Value + Interval &lt;= Maximum,
        /// so Value 9, Interval 2 and Maximum 10 gives no step. A null Value counts as 0 in the
        /// first test and yields 0 in the second.
        /// </summary>
        protected virtual void PreviewKeyDownMethod(KeyEventArgs e)
        {
            if (!InterceptArrowKeys)
                return;

            bool down = false;
            bool height = false;

            switch (e.Key)
            {
                case Key.Up:
                    if (IncreaseDecreaseMode == IncreaseDecreaseType.UpDown && !(HideUpDownButtons == HideUpDownButtons.HideUpButton))
                        if ((Value.HasValue ? Value.Value : Decimal.Zero) < Maximum && (Value.HasValue ? Value.Value + Interval : Decimal.Zero) <= Maximum)
                            ChangeValueWithSpeedUp(true);


                    // Up, Down and Insert set `height` in either mode, so the text is always
                    // resynced afterwards.
                    height = true;
                    break;
                case Key.Down:
                    if (IncreaseDecreaseMode == IncreaseDecreaseType.UpDown && !(HideUpDownButtons == HideUpDownButtons.HideDownButton))
                        if ((Value.HasValue ? Value.Value : Decimal.Zero) > Minimum && (Value.HasValue ? Value.Value - Interval : Decimal.Zero) >= Minimum)
                            ChangeValueWithSpeedUp(false);


                    height = true;
                    break;
                case Key.Right:
                    if (IncreaseDecreaseMode == IncreaseDecreaseType.LeftRight && !(HideUpDownButtons == HideUpDownButtons.HideUpButton))
                        if ((Value.HasValue ? Value.Value : Decimal.Zero) < Maximum && (Value.HasValue ? Value.Value + Interval : Decimal.Zero) <= Maximum)
                            ChangeValueWithSpeedUp(true);

                    // Right and Left mark IsKeyboardInput, while Backspace and Delete clear it.
                    IsKeyboardInput = true;
                    down = true;
                    break;
                case Key.Back:
                    IsKeyboardInput = false;
                    break;
                case Key.Delete:
                    IsKeyboardInput = false;
                    break;
                case Key.Left:
                    if (IncreaseDecreaseMode == IncreaseDecreaseType.LeftRight && !(HideUpDownButtons == HideUpDownButtons.HideDownButton))
                        if ((Value.HasValue ? Value.Value : Decimal.Zero) > Minimum && (Value.HasValue ? Value.Value - Interval : Decimal.Zero) >= Minimum)
                            ChangeValueWithSpeedUp(false);


                    IsKeyboardInput = true;
                    down = true;
                    break;
                case Key.Insert:
                    height = true;
                    break;
                case Key.OemPeriod:
                    MoveCaretPastDecimalPoint();
                    break;
                case Key.Decimal:
                    MoveCaretPastDecimalPoint();
                    break;
                case Key.V:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == (ModifierKeys.Control))
                    {
                        // Ctrl+V sets IsFocusHandled, so the next value change reformats the whole
                        // pasted text in HandleValueChanged.
                        IsFocusHandled = true;
                    }
                    break;
            }

            // Clearing IsSynchronizing before InternalSetText sends the following value change
            // down the caret-only path of HandleValueChanged.
            if ((down && (IncreaseDecreaseMode == IncreaseDecreaseType.LeftRight)) || height)
            {
                IsSynchronizing = false;
                this.InternalSetText(Value);
            }
        }

        // Raises the PreviewKeyUp routed event by using the event data that is provided.
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            // 按 SHIFT + ADD, OemPlus 键
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == (ModifierKeys.Shift) && (e.Key == Key.Add || e.Key == Key.OemPlus))
            {
                // Shift with a plus key is swallowed on release before base handling.
                e.Handled = true;

                return;
            }

            base.OnPreviewKeyUp(e);

            // Releasing an arrow key of the active mode commits the change, so a held key steps on
            // each repeated key-down and commits once on release.
            if (IncreaseDecreaseMode == IncreaseDecreaseType.LeftRight)
            {
                if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    CommitKeyboardChange();
                }
            }
            else
            {
                if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    CommitKeyboardChange();
                }
            }
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            // The wheel works only when the control or its text box is focused, or
            // TrackMouseWheelWhenMouseOver is set, and IsLock is off. A positive Delta steps up.
            if (SupportMouseWheel && (IsFocused || valueTextBox.IsFocused || this.TrackMouseWheelWhenMouseOver) && !IsLock)
            {
                bool upOrDown = e.Delta > 0;
                // IsSynchronizing is cleared even when the bounds then block the step.
                IsSynchronizing = false;

                bool decreaseValue = (Value.HasValue ? Value.Value : Decimal.Zero) > Minimum && (Value.HasValue ? Value.Value - Interval : Decimal.Zero) >= Minimum;
                bool increaseValue = (Value.HasValue ? Value.Value : Decimal.Zero) < Maximum && (Value.HasValue ? Value.Value + Interval : Decimal.Zero) <= Maximum;

                if (decreaseValue && !upOrDown || increaseValue && upOrDown)
                {
                    // A hidden up button blocks wheel-up and a hidden down button blocks
                    // wheel-down; the bounds are the same as for the arrow keys.
                    if ((HideUpDownButtons != HideUpDownButtons.HideUpButton || !upOrDown) && (HideUpDownButtons != HideUpDownButtons.HideDownButton || upOrDown))
                        ChangeValueByWheel(upOrDown);
                }
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Setting the counter to 1 lets OnLostFocus swallow the focus loss that follows from
            // passing focus to the text box.
            GlobalSpinCounter = 1;

            if (!IsGlobalSuppressed)
                valueTextBox.Focus();
            else
            {
                IsGlobalSuppressed = false;
                // This consumes the Shift+Tab flag, so Shift+Tab from the text box moves past the
                // control instead of landing back in the text box.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // The first focus loss after OnGotFocus is swallowed and the counter moves to 2;
            // HandleEditorFocus then swallows one focus event and resets it to 0. The counter is
            // static, so the sequence spans every instance.
            if (GlobalSpinCounter == 1)
            {
                e.Handled = true;
                GlobalSpinCounter = 2;
            }
            else
            {
                base.OnLostFocus(e);
            }
        }

        void HandleLoaded(object sender, RoutedEventArgs e)
        {
            IsSelectingAll = true;
            UpdateChineseAdorner();
        }

        /// <summary>
        /// The sender must be an HsNumericUpDown: the cast throws for any other type, so the null
        /// check only catches a null sender.
        /// </summary>
        static void HandleEditorFocus(object sender, RoutedEventArgs e)
        {
            if (GlobalSpinCounter == 2)
            {
                e.Handled = true;
                GlobalSpinCounter = 0;
            }

            HsNumericUpDown u = (HsNumericUpDown)sender;

            if (u == null || u.valueTextBox == null)
                return;

            // Events already handled, including the one swallowed by the counter step, skip
            // select-all. Without manual input the event is marked handled.
            if (!e.Handled)
            {
                if (!u.SupportManualInput)
                    e.Handled = true;

                if ((u.SupportManualInput || u.IsReadOnly) && u.valueTextBox != null)
                {
                    // Focus on the control itself selects all when SelectAllOnFocus is set, or
                    // when SelectAllOnlyFocus and IsKeepSelectAllOnFocus are both set; focus on
                    // the text box needs SelectAllOnFocus.
                    if (e.OriginalSource == u && (u.SelectAllOnFocus || (u.SelectAllOnlyFocus && u.IsKeepSelectAllOnFocus)))
                    {
                        u.valueTextBox.SelectAll();
                    }
                    else if (e.OriginalSource == u.valueTextBox && u.SelectAllOnFocus)
                    {
                        u.valueTextBox.SelectAll();

                        if (u.SupportFormatWithInputting && !string.IsNullOrEmpty(u.StringFormat))
                        {
                            // While format-while-typing is on, focusing an empty text box sets
                            // Value to 0; a number already shown is kept.
                            if (u.valueTextBox.Text == "")
                                u.Value = 0;
                        }
                    }
                }
            }


            u.UpdateChineseAdorner();

            // IsGotFocused records whether the text box, not just the control, now holds focus.
            if (u.valueTextBox.IsFocused)
                u.IsGotFocused = true;
            else
                u.IsGotFocused = false;

            // Clearing IsInitialized here makes HandleValueChanged skip its next caret move, so
            // the select-all just made stays in place.
            if (u.IsKeepSelectAllOnFocus)
            {
                if (u.SelectAllOnFocus || u.SelectAllOnlyFocus)
                    u.IsInitialized = false;
            }
        }


    }
}
