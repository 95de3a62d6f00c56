/*
 * Event handlers and helpers for the numeric up-down control. They filter characters typed or
 * pasted into the inner text box, rewrite its text as it changes, and turn it into Value when
 * focus leaves, clamped to Minimum and Maximum. Value is also stepped by Interval from buttons,
 * held repeats or the mouse wheel. The handlers share flags: IsSynchronizing, set from key
 * presses, decides in OnTextBoxTextChanged whether text goes into Value at once, and IsInitialized
 * and IsGotFocused decide in InternalSetText whether a full selection is restored.
 * SetTextBoxReadOnly attaches or detaches the text box filters. All parsing goes through
 * TryParseValue, and the speed-up fields MinimumCache, PreviousValue and MaximumCache are reset by
 * CommitKeyboardChange and grown by ChangeValueWithSpeedUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Globalization;

namespace TORREBEX.WPF.Controls
{
    public partial class HsNumericUpDown : Control, IInputControl, ILabelControl
    {
        /// <summary>
        /// Static handler that tidies the text after focus leaves. The sender is cast directly, so
        /// it must be an HsNumericUpDown. Empty or blank text is resolved first, so the range
        /// checks further down see the text that replaced it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleLostFocus(object sender, RoutedEventArgs e)
        {
            HsNumericUpDown numericUpDown = (HsNumericUpDown)sender;

            if (e.OriginalSource is HsTextBox)
            {
                // Only when focus left from the inner HsTextBox: a control that does not allow
                // null, with empty text, falls back to Minimum unless Minimum's string form equals
                // looked-up string 36322.
                if (!numericUpDown.IsAllowedNullableValue && string.IsNullOrEmpty(numericUpDown.valueTextBox.Text) && numericUpDown.Minimum.ToString() != Resources2.StringLookup.GetString(36322))
                {
                    numericUpDown.Value = numericUpDown.Minimum;
                }
            }

            // Whitespace-only text becomes either null with empty text, when null is allowed, or
            // Value 0 with text set to looked-up string 11930.
            if (string.IsNullOrWhiteSpace(numericUpDown.valueTextBox.Text))
            {
                if (numericUpDown.IsAllowedNullableValue)
                {
                    numericUpDown.Value = null;
                    numericUpDown.valueTextBox.Text = "";
                }
                else
                {
                    numericUpDown.Value = 0;
                    numericUpDown.valueTextBox.Text = Resources2.StringLookup.GetString(11930);
                }
            }
            if (!string.IsNullOrEmpty(numericUpDown.valueTextBox.Text) && !string.IsNullOrWhiteSpace(numericUpDown.valueTextBox.Text))
            {
                // IsIncompleteNumber is true only for text that fails to parse and equals one of
                // three looked-up strings; Value becomes 0 but the text itself is left as it is.
                if (numericUpDown.IsIncompleteNumber(numericUpDown.valueTextBox.Text))
                {
                    numericUpDown.Value = 0;
                }
                // The range checks run only when the text contains none of looked-up strings
                // 19282, 19276 and 36386.
                if (!numericUpDown.valueTextBox.Text.Contains(Resources2.StringLookup.GetString(19282)) && !numericUpDown.valueTextBox.Text.Contains(Resources2.StringLookup.GetString(19276)) && !numericUpDown.valueTextBox.Text.Contains(Resources2.StringLookup.GetString(36386)))
                {
                    CultureInfo culture = numericUpDown.GetActiveCulture();

                    // decimal.Parse here uses the thread's current culture; the culture from
                    // GetActiveCulture only feeds string.Format below.
                    if (decimal.Parse(numericUpDown.valueTextBox.Text) > numericUpDown.Maximum)
                    {
                        // The bound is written as text first and Value is then parsed back from
                        // that text, so Value matches what is shown. Example: text "250" with
                        // Maximum 100 and no StringFormat gives text "100" and Value 100.
                        if (numericUpDown.StringFormat != null)
                        {
                            numericUpDown.valueTextBox.Text = string.Format(culture, numericUpDown.StringFormat, numericUpDown.Maximum);
                            numericUpDown.Value = decimal.Parse(numericUpDown.valueTextBox.Text);
                        }
                        else
                        {
                            numericUpDown.valueTextBox.Text = numericUpDown.Maximum.ToString();
                            numericUpDown.Value = decimal.Parse(numericUpDown.valueTextBox.Text);
                        }
                    }
                    // The text is parsed again, so the minimum check sees text that the maximum
                    // branch may have just replaced.
                    if (decimal.Parse(numericUpDown.valueTextBox.Text) < numericUpDown.Minimum)
                    {
                        if (numericUpDown.StringFormat != null)
                        {
                            numericUpDown.valueTextBox.Text = string.Format(culture, numericUpDown.StringFormat, numericUpDown.Minimum);
                            numericUpDown.Value = decimal.Parse(numericUpDown.valueTextBox.Text);
                        }
                        else
                        {
                            numericUpDown.valueTextBox.Text = numericUpDown.Minimum.ToString();
                            numericUpDown.Value = decimal.Parse(numericUpDown.valueTextBox.Text);
                        }
                    }
                }
            }
            // Runs on every path, including when nothing was changed above.
            numericUpDown.UpdateChineseAdorner();
        }
        /// <summary>
        /// Handler for preview text input. It rejects by default: Handled is set to true first and
        /// cleared only for accepted characters, and a handled composition never reaches the text
        /// box.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Once the text is longer than 27 characters, no further input is accepted.
            if (valueTextBox.Text.Length > 27)
            {
                e.Handled = true;
            }
            else if (!SupportManualInput)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
                // Only single, non-whitespace characters go on to the checks; longer compositions
                // are dropped.
                if (string.IsNullOrWhiteSpace(e.Text) || e.Text.Length != 1)
                {
                    return;
                }

                string input = e.Text;
                TextBox textBox = (TextBox)sender;

                bool exceedsDecimalCount = ExceedsDecimalCount();
                // Input is refused when ExceedsDecimalCount reports true, or when the caret is at
                // position 0 with no selection and the text starts with looked-up string 9992.
                if (exceedsDecimalCount)
                {
                    e.Handled = true;
                }
                else if (textBox.Text.StartsWith(Resources2.StringLookup.GetString(9992)) && textBox.SelectionStart == 0 && string.IsNullOrEmpty(textBox.SelectedText))
                {
                    e.Handled = true;
                }
                else
                {
                    // With IsValidifyWhenInput, the candidate text is built as it would look after
                    // the keystroke: inserted at the caret, or swapped in for the selected text.
                    // Example: text "12", caret at 2, input "3", Maximum 100 gives candidate 123,
                    // which is rejected.
                    if (IsValidifyWhenInput)
                    {
                        if (string.IsNullOrEmpty(textBox.SelectedText))
                        {
                            if (TryParseValue(textBox.Text.Insert(textBox.SelectionStart, input), out decimal insertedValue))
                            {
                                // OnValueChanged is raised with the candidate before the range
                                // check, so it fires even for a candidate that is then rejected.
                                if (DoesChangeToMaxMin)
                                {
                                    OnValueChanged(Value, insertedValue);
                                }
                                // A candidate that fails to parse skips this check and goes on to
                                // the character rules below.
                                if (insertedValue > Maximum || insertedValue < Minimum)
                                {
                                    e.Handled = true;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (TryParseValue(textBox.Text.Replace(textBox.SelectedText, input), out decimal replacedValue))
                            {
                                if (DoesChangeToMaxMin)
                                {
                                    OnValueChanged(Value, replacedValue);
                                }
                                if (replacedValue > Maximum || replacedValue < Minimum)
                                {
                                    e.Handled = true;
                                    return;
                                }
                            }
                        }
                    }

                    // Digits are always let through at this point; any other character is judged
                    // against the active culture's NumberFormatInfo.
                    if (char.IsDigit(input[0]))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        CultureInfo equivalentCulture = GetActiveCulture();
                        var allowedStringCharDetail = (equivalentCulture: equivalentCulture, numberFormatInfo: equivalentCulture.NumberFormat);
                        bool allSelected = textBox.SelectedText == textBox.Text;

                        // A decimal separator is accepted only if the text has none yet, or if the
                        // whole text is selected and will be replaced, and only while
                        // DisableDecimals is false.
                        if (allowedStringCharDetail.numberFormatInfo.NumberDecimalSeparator == input)
                        {
                            if (textBox.Text.All(c => c.ToString(equivalentCulture) != allowedStringCharDetail.numberFormatInfo.NumberDecimalSeparator) | allSelected)
                            {
                                if (!DisableDecimals)
                                {
                                    e.Handled = false;
                                }
                            }
                        }
                        else if (allowedStringCharDetail.numberFormatInfo.NegativeSign == input || input == allowedStringCharDetail.numberFormatInfo.PositiveSign)
                        {
                            // A sign typed at position 0 is accepted when the text has at most one
                            // character, or when all of it is selected, or when it does not
                            // already start with either sign, so a second leading sign is refused.
                            if (textBox.SelectionStart == 0)
                            {
                                if (textBox.Text.Length > 1)
                                {
                                    if (allSelected || (!textBox.Text.StartsWith(allowedStringCharDetail.numberFormatInfo.NegativeSign, StringComparison.InvariantCultureIgnoreCase)
                                        && !textBox.Text.StartsWith(allowedStringCharDetail.numberFormatInfo.PositiveSign, StringComparison.InvariantCultureIgnoreCase)))
                                    {
                                        e.Handled = false;
                                    }
                                }
                                else
                                {
                                    e.Handled = false;
                                }
                            }
                            else if (textBox.SelectionStart > 0)
                            {
                                // Further into the text, a sign is accepted only directly after
                                // looked-up string 36392.
                                string previousChar = textBox.Text.ElementAt(textBox.SelectionStart - 1).ToString(allowedStringCharDetail.equivalentCulture);
                                if (previousChar.Equals(Resources2.StringLookup.GetString(36392), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    e.Handled = false;
                                }
                            }
                        }
                        else if (input.Equals(Resources2.StringLookup.GetString(36392), StringComparison.InvariantCultureIgnoreCase) && textBox.SelectionStart > 0 && !textBox.Text.Any(c => c.ToString(equivalentCulture) == allowedStringCharDetail.numberFormatInfo.NumberDecimalSeparator))
                        {
                            // Looked-up string 36392 itself is accepted only past position 0 and
                            // only while the text has no decimal separator.
                            e.Handled = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The period, numpad decimal, minus and subtract keys clear IsSynchronizing and set
        /// IsHoldingButton. Any other key sets IsSynchronizing and records in IsChangingValue
        /// whether the selection holds '.'. OnTextBoxTextChanged reads IsSynchronizing, so text
        /// typed with the first group of keys is not pushed into Value on the next text change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!((e.Key != Key.OemPeriod) && (e.Key != Key.Decimal) && (e.Key != Key.OemMinus)) || e.Key == Key.Subtract)
            {
                IsSynchronizing = false;
                IsHoldingButton = true;
            }
            else
            {
                IsSynchronizing = true;
                IsChangingValue = valueTextBox.SelectedText.Contains('.');
            }

            // In LeftRight mode the arrow keys are marked handled, so the text box does not move
            // the caret with them.
            if (IncreaseDecreaseMode == IncreaseDecreaseType.LeftRight && (e.Key == Key.Left || e.Key == Key.Right))
                e.Handled = true;
        }
        /// <summary>
        /// Commits the typed text into Value when the text box loses focus. IsGotFocused is
        /// recorded first because InternalSetText reads it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (valueTextBox.IsFocused)
                IsGotFocused = true;
            else 
                IsGotFocused = false;

            // When manual input is off, or Value is null, the handler returns without committing
            // anything.
            if (!SupportManualInput)
            {
                return;
            }
            decimal? currentValue = Value;

            if (!currentValue.HasValue)
            { 
                return;
            }

            TextBox textBox = (TextBox)sender;
            // Cleared so that later text changes skip the immediate parse in OnTextBoxTextChanged
            // until a key sets the flag again.
            IsSynchronizing = false;

            // Incomplete text such as a lone sign counts as 0 in the steps below.
            if (TryParseValue(textBox.Text, out decimal parsedValue) || IsIncompleteNumber(textBox.Text))
            {
                if (IsIncompleteNumber(textBox.Text))
                    parsedValue = 0M;

                currentValue = Value;
                decimal compareValue = parsedValue;

                // Re-raises OnValueChanged when the text equals Value and has the same string
                // length. Because decimal keeps its scale, Value 1.5 and text "1.50" compare equal
                // but have lengths 3 and 4, so no event is raised.
                if (currentValue.GetValueOrDefault() == compareValue & currentValue.HasValue && Value.ToString().Length == parsedValue.ToString().Length)
                {
                    OnValueChanged(Value, Value);
                }
                // For an out-of-range value, setting a dependency property to the value it already
                // holds raises no change. So when Value already sits at the bound, OnValueChanged
                // is raised directly; otherwise Value is set to the bound.
                if (parsedValue > Maximum)
                {
                    currentValue = Value;
                    compareValue = Maximum;
                    if (currentValue.GetValueOrDefault() == compareValue & currentValue.HasValue)
                    {
                        OnValueChanged(Value, Value);
                    }
                    else
                    {
                        SetValue(ValueProperty, Maximum);
                    }
                }
                else if (parsedValue < Minimum)
                {
                    currentValue = Value;
                    compareValue = Minimum;
                    if (currentValue.GetValueOrDefault() == compareValue & currentValue.HasValue)
                    {
                        OnValueChanged(Value, Value);
                    }
                    else
                    {
                        SetValue(ValueProperty, Minimum);
                    }
                }
                else
                {
                    try
                    {
                        // For an in-range value, the raw text is parsed again with decimal.Parse.
                        // Empty text stands for looked-up string 11930, and a differing result
                        // replaces parsedValue. If this parse throws, the exception is swallowed
                        // and Value is left unchanged.
                        decimal textValue = decimal.Parse(string.IsNullOrEmpty(valueTextBox.Text) ? Resources2.StringLookup.GetString(11930) : valueTextBox.Text);
                        if (textValue != parsedValue)
                            parsedValue = textValue;
                        SetValue(ValueProperty, parsedValue);
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                // Text that cannot be parsed keeps the current Value, and OnValueChanged is raised
                // with that value unchanged.
                OnValueChanged(Value, Value);
            }
            // With IsGlobalSuppressed, focus is moved to the previous element after the commit.
            if(IsGlobalSuppressed)
                valueTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }

        /// <summary>
        /// Property-changed callback. Calls that arrive before the template has supplied
        /// valueTextBox are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnCompareValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsNumericUpDown numericUpDown = d as HsNumericUpDown;
            if (numericUpDown == null || numericUpDown.valueTextBox == null)
                return;
            numericUpDown.UpdateHasValueChanged();
        }

        /// <summary>
        /// Keeps Value and the displayed text in step as the text changes. The trimming of a
        /// leading character below works on a local copy only, and the text box keeps its own text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = ((TextBox)sender).Text;

            // With RestrictStartWithZero and text starting with looked-up string 11930, the first
            // character is dropped in two cases: when the text has no looked-up string 36296 and
            // is not exactly 11930, or when 36296 appears past position 0.
            if (RestrictStartWithZero && !string.IsNullOrEmpty(text) && text.StartsWith(Resources2.StringLookup.GetString(11930)))
            {
                if (!text.Contains(Resources2.StringLookup.GetString(36296)) && text.Length > 0 && text != Resources2.StringLookup.GetString(11930))
                {
                    text = text.Substring(1);
                }
                else if (text.Contains(Resources2.StringLookup.GetString(36296)) && text.IndexOf(Resources2.StringLookup.GetString(36296)) != 0)
                {
                    text = text.Substring(1);
                }
            }

            int selectionStart = valueTextBox.SelectionStart;
            // Empty text makes Value null regardless of any other setting.
            if (string.IsNullOrEmpty(text))
            {
                Value = null;
            }
            else if (IsSynchronizing)
            {
                // While IsSynchronizing is set, parsed text goes straight into Value, coerced to
                // the range, and incomplete text gives 0. Both cases return early, which skips the
                // reformatting, the adorner update and the HasValueChanged update.
                if (TryParseValue(text, out decimal parsedValue))
                {
                    Value = CoerceValueToRange(this, parsedValue) as decimal?;
                    e.Handled = true;
                    return;
                }
                else if (IsIncompleteNumber(text))
                {
                    decimal zero = 0;
                    Value = zero;
                    e.Handled = true;
                    return;
                }
            }

            // Reformatting to DecimalCount places happens only without rounding support and
            // without StringFormat. The split uses a literal '.', whatever the culture's separator
            // is.
            if (!string.IsNullOrEmpty(text) && !IsSupportRounding && string.IsNullOrEmpty(StringFormat) && DecimalCount > 0)
            {
                try
                {
                    string[] parts = text.Split('.');
                    // The integer part must stay under 27 characters, the same limit the input
                    // filter enforces on the whole text.
                    if (parts[0].Length < 27)
                    {
                        decimal integerValue = 0;
                        if (!IsKeyboardInput)
                        {
                            // Skipped while IsKeyboardInput is set. The format is built from
                            // looked-up strings 36302 and 19408 around DecimalCount. Assigning
                            // valueTextBox.Text raises this handler again before the caret code
                            // below runs.
                            string formattedText = string.Format(Resources2.StringLookup.GetString(36302) + DecimalCount.ToString() + Resources2.StringLookup.GetString(19408), decimal.Parse(text));
                            valueTextBox.Text = formattedText;
                            decimal integerPart = decimal.One;
                            if (text.IndexOf(Resources2.StringLookup.GetString(36296)) > 0)
                            {
                                string integerText = text.Substring(0, text.IndexOf(Resources2.StringLookup.GetString(36296)));
                                if (decimal.TryParse(integerText, out integerValue))
                                {
                                    integerPart = decimal.Parse(integerText);
                                }
                            }
                            // integerPart starts at one, so it is zero only when the text before
                            // looked-up string 36296 parses to zero. The caret moves right by one
                            // under the condition below. It moves left by one when the integer
                            // part is longer than one character, starts with looked-up string
                            // 11930 and the caret is past 0. Otherwise it goes back to where it
                            // was before the reformat.
                            if ((text.IndexOf(Resources2.StringLookup.GetString(36296)) == 0 || integerPart == decimal.Zero) && selectionStart <= text.IndexOf(Resources2.StringLookup.GetString(36296)) && (text.IndexOf(Resources2.StringLookup.GetString(9992)) != 0 || integerPart != decimal.Zero))
                            {
                                valueTextBox.SelectionStart = selectionStart + 1;
                            }
                            else
                            {
                                if (parts[0].Length > 1 && parts[0].Substring(0, 1) == Resources2.StringLookup.GetString(11930) && selectionStart > 0)
                                {
                                    valueTextBox.SelectionStart = selectionStart - 1;
                                }
                                else
                                {
                                    valueTextBox.SelectionStart = selectionStart;
                                }
                            }
                        }
                        // IsKeyboardInput suppresses the reformat for one text change only; it is
                        // cleared here whether or not it was set.
                        IsKeyboardInput = false;
                    }
                }
                catch (Exception) { }
            }
            UpdateChineseAdorner();
            // HasValueChanged is refreshed only once OriginalValue has been set.
            if (OriginalValue != null)
                UpdateHasValueChanged();
        }

        /// <summary>
        /// Checks a paste by building the text as it would look afterwards and cancelling the paste
        /// if that text would not parse. Only parsing is checked here; Minimum and Maximum are
        /// applied later in OnTextBoxLostFocus.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                TextBox textBox = (TextBox)sender;        
                string text = textBox.Text;
                // If the data has no text form, the handler returns without cancelling, so the
                // default paste goes ahead.
                bool hasText = e.SourceDataObject.GetDataPresent(DataFormats.Text, true);
                if (!hasText)
                {
                    return;
                }

                string pastedText = e.SourceDataObject.GetData(DataFormats.Text) as string;
                // The pasted text is spliced in place of the current selection. Any exception,
                // including a null pasted string, is swallowed and the paste is then allowed.
                string newText = text.Substring(0, textBox.SelectionStart) + pastedText + text.Substring(textBox.SelectionStart + textBox.SelectionLength);
                if (!TryParseValue(newText, out decimal parsedValue))
                {
                    e.CancelCommand();
                }
            }
            catch { }
        }

        /// <summary>
        /// Acts only on clicks whose source is the scroll host inside the text box. Marking the
        /// click handled stops it from placing the caret, which would undo SelectAll.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandlePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is System.Windows.Controls.Primitives.IScrollInfo)
            {
                HsNumericUpDown numericUpDown = sender as HsNumericUpDown;
                if (numericUpDown.SelectAllOnFocus)
                {
                    if (!numericUpDown.valueTextBox.IsFocused || numericUpDown.valueTextBox.SelectedText != numericUpDown.valueTextBox.Text)
                    {
                        // With SelectAllOnFocus, every click selects all unless the box is already
                        // focused with everything selected. IsInitialized false marks a fresh
                        // select-all for InternalSetText.
                        numericUpDown.IsInitialized = false;
                        numericUpDown.valueTextBox.Focus();
                        numericUpDown.valueTextBox.SelectAll();
                        e.Handled = true;
                    }
                    else if (numericUpDown.valueTextBox.IsFocused && numericUpDown.valueTextBox.SelectedText == numericUpDown.valueTextBox.Text)
                    {
                        numericUpDown.IsInitialized = true;
                    }
                }
                // With SelectAllOnlyFocus, only the click that gives focus selects all; later
                // clicks only set IsInitialized.
                if(numericUpDown.SelectAllOnlyFocus)
                {
                    if (!numericUpDown.valueTextBox.IsFocused)
                    {
                        numericUpDown.IsInitialized = false;
                        numericUpDown.valueTextBox.Focus();
                        numericUpDown.valueTextBox.SelectAll();
                        e.Handled = true;
                    }
                    else
                    {
                        numericUpDown.IsInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when keyboard focus enters the control and OuterBorder has an Effect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
                return;
            if (OuterBorder != null && OuterBorder.Effect != null)
            {
                System.Windows.Media.Animation.DoubleAnimation animation = new System.Windows.Media.Animation.DoubleAnimation
                {
                    From = 0.0,
                    To = 1,
                    Duration = new Duration(TimeSpan.FromSeconds(2.0)),
                    AutoReverse = true,
                    RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever
                };
                System.Windows.Media.Animation.Storyboard storyboard = new System.Windows.Media.Animation.Storyboard();
                storyboard.Children.Add(animation);
                System.Windows.Media.Animation.Storyboard.SetTarget(animation, OuterBorder);
                System.Windows.Media.Animation.Storyboard.SetTargetProperty(animation, new PropertyPath(Resources2.StringLookup.GetString(17040)));
                // The property at the path from looked-up string 17040 is animated from 0 to 1
                // over two seconds, reverses and repeats forever. Each time focus enters, a new
                // storyboard is started.
                storyboard.Begin();
            }
        }

        /// <summary>
        /// Does nothing until all five template parts exist.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetTextBoxReadOnly(bool isReadOnly)
        {
            if (NumericDownButton == null || NumericUpButton == null || valueTextBox == null || UpSpinButton == null || DownSpinButton == null)
            {
                return;
            }

            // Read-only mode detaches the four input filters but leaves the LostFocus handler
            // attached.
            if (isReadOnly)
            {
                System.Windows.Input.TextCompositionManager.RemovePreviewTextInputStartHandler(valueTextBox, OnPreviewTextInput);
                valueTextBox.PreviewKeyDown -= OnTextBoxPreviewKeyDown;
                valueTextBox.TextChanged -= OnTextBoxTextChanged;
                DataObject.RemovePastingHandler(valueTextBox, OnTextBoxPasting);
                valueTextBox.IsReadOnly = true;
            }
            else
            {
                // LostFocus is removed before it is added, so it stays attached once however often
                // this runs.
                valueTextBox.LostFocus -= OnTextBoxLostFocus;
                valueTextBox.LostFocus += OnTextBoxLostFocus;
                System.Windows.Input.TextCompositionManager.AddPreviewTextInputStartHandler(valueTextBox, OnPreviewTextInput);
                valueTextBox.PreviewKeyDown += OnTextBoxPreviewKeyDown;
                valueTextBox.TextChanged += OnTextBoxTextChanged;
                DataObject.AddPastingHandler(valueTextBox, OnTextBoxPasting);
                valueTextBox.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Writes a Value into the text box; null clears the text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void InternalSetText(decimal? newValue)
        {
            if (!newValue.HasValue)
            {
                valueTextBox.Text = null;
            }
            else
            {
                // IsInitialized is false only when the whole text was selected before the rewrite,
                // which is the case where the selection is restored below.
                if (valueTextBox.Text != valueTextBox.SelectedText)
                    IsInitialized = true;
                else
                    IsInitialized = false;
                CultureInfo culture = GetActiveCulture();

                if (string.IsNullOrEmpty(StringFormat))
                {
                    valueTextBox.Text = newValue.Value.ToString(culture);
                }
                else if (!StringFormat.Contains(Resources2.StringLookup.GetString(19402)))
                {
                    // Format choice: without StringFormat, the culture's default form is used.
                    // When StringFormat lacks looked-up string 19402 and contains looked-up string
                    // 36398 or 36404, the value is cast to int. That cast truncates toward zero
                    // (2.7 becomes 2) and throws for values outside the int range. Otherwise
                    // decimal.ToString is used, and a format that contains 19402 goes through
                    // string.Format.
                    if (StringFormat.Contains(Resources2.StringLookup.GetString(36398)) || StringFormat.Contains(Resources2.StringLookup.GetString(36404)))
                        valueTextBox.Text = ((int)newValue.Value).ToString(StringFormat);
                    else
                        valueTextBox.Text = newValue.Value.ToString(StringFormat, culture);
                }
                else
                {
                    valueTextBox.Text = string.Format(culture, StringFormat, newValue.Value);
                }
                // Replacing the text drops the selection, so a full selection is restored when it
                // existed before and IsKeepSelectAllOnFocus is set.
                if(IsGotFocused && IsKeepSelectAllOnFocus && !IsInitialized)
                {
                    valueTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// ApplyTemplate makes sure the template parts exist before FindName runs. The result is
        /// null when no part with the looked-up name is found.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ScrollViewer FindScrollViewer()
        {
            valueTextBox.ApplyTemplate();
            ScrollViewer scrollViewer = valueTextBox.Template.FindName(Resources2.StringLookup.GetString(36410), valueTextBox) as ScrollViewer;
            if (scrollViewer != null)
            {
                // The Lazy defers the reflection lookup until its value is first read.
                LazyValueProperty = new Lazy<System.Reflection.PropertyInfo>(() => GetScrollViewerNonPublicProperty());
            }

            return scrollViewer;
        }

        /// <summary>
        /// Steps Value on held repeats. It returns when read-only or locked, or when the template
        /// is applied and HoldUp is false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ChangeValueWithSpeedUp(bool toPositive)
        {
            if (IsReadOnly) return;
            if (IsLock)
                return;
            if (!HoldUp && IsTemplateApplied)
            {
                return;
            }

            decimal direction = toPositive ? 1 : -1;
            if (Speedup)
            {
                // MaximumCache is increased first and then compared. After CommitKeyboardChange
                // with Interval 1, the threshold is 100 and each call adds 1. The first 100 calls
                // step by 1, the 101st steps by 10, and the step grows tenfold again once the
                // running total passes 1000.
                decimal threshold = Interval * MinimumCache;
                if ((MaximumCache += Interval * PreviousValue) > threshold)
                {
                    MinimumCache *= 10;
                    PreviousValue *= 10;
                }
                ChangeValueBy(direction * PreviousValue);
            }
            else
            {
                ChangeValueBy(direction * Interval);
            }
        }

        /// <summary>
        /// Wheel steps always use the plain Interval, with no speed-up.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeValueByWheel(bool increase)
        {
            ChangeValueBy(increase ? Interval : -Interval);
        }

        /// <summary>
        /// Zero and negative intervals raise ValueDecremented. A listener can cancel the step by
        /// handling the event, and ApplyValueDelta uses args.Interval, so a listener can also
        /// change the step size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeValueBy(decimal interval)
        {
            if (IsReadOnly) return;
            // Events are raised before Value changes, so listeners see the old Value.
            NumericUpDownChangedRoutedEventArgs args = interval > decimal.Zero ? new NumericUpDownChangedRoutedEventArgs(ValueIncrementedEvent, interval) : new NumericUpDownChangedRoutedEventArgs(ValueDecrementedEvent, interval);
            RaiseEvent(args);
            if (!args.Handled)
            {
                ApplyValueDelta(args.Interval);
                valueTextBox.CaretIndex = valueTextBox.Text.Length;
            }
        }

        /// <summary>
        /// A null Value counts as 0. The sum is coerced into the range before it is assigned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyValueDelta(decimal delta)
        {
            try
            {
                // A decimal overflow in this addition throws, and the catch below leaves Value
                // unchanged.
                decimal newValue = (Value.HasValue ? Value.GetValueOrDefault() : decimal.Zero) + delta;
                decimal coercedValue = (decimal)CoerceValueToRange(this, newValue);
                // With DisableNegative, a negative result after coercion leaves Value as it was.
                if (DisableNegative && coercedValue < decimal.Zero)
                    return;
                Value = coercedValue;    
            }
            catch { }        
        }

        /// <summary>
        /// NumericUpButton is enabled while Value is above Minimum, and NumericDownButton while it
        /// is below Maximum; the spin buttons use the opposite pairing. A null Value counts as 0,
        /// and IsLock disables all four.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateNumericUpButtonState()
        {
            if (NumericUpButton != null)
            {
                if (IsLock)
                    NumericUpButton.IsEnabled = false;
                else
                    NumericUpButton.IsEnabled = (Value.HasValue ? Value.Value : decimal.Zero) > Minimum;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateNumericDownButtonState()
        {
            if (NumericDownButton != null)
            {
                if (IsLock)
                    NumericDownButton.IsEnabled = false;
                else
                    NumericDownButton.IsEnabled = (Value.HasValue ? Value.Value : decimal.Zero) < Maximum;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateUpSpinButtonState()
        {
            if (UpSpinButton != null)
            {
                if (IsLock)
                    UpSpinButton.IsEnabled = false;
                else
                    UpSpinButton.IsEnabled = (Value.HasValue ? Value.Value : decimal.Zero) < Maximum;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDownSpinButtonState()
        {
            if (DownSpinButton != null)
            {
                if (IsLock)
                    DownSpinButton.IsEnabled = false;
                else
                    DownSpinButton.IsEnabled = (Value.HasValue ? Value.Value : decimal.Zero) > Minimum;
            }
        }

        /// <summary>
        /// Refreshes the enabled state of all four buttons; each update is skipped when its button
        /// is null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearValueEditState()
        {
            UpdateNumericDownButtonState();
            UpdateNumericUpButtonState();
            UpdateUpSpinButtonState();
            UpdateDownSpinButtonState();
        }

        /// <summary>
        /// Raises DelayChangedEvent with plain RoutedEventArgs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseDelayChanged()
        {
            RaiseEvent(new RoutedEventArgs(DelayChangedEvent));
        }

        /// <summary>
        /// Resets the speed-up state. The threshold works out to 100 times Interval squared, and
        /// each early call adds Interval squared, so the first jump always comes on the 101st call
        /// for any positive Interval.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CommitKeyboardChange()
        {
            if (IsReadOnly)
                return;
            MinimumCache = 100 * Interval;
            PreviousValue = Interval;
            MaximumCache = 0;
        }

        /// <summary>
        /// 停止连续增减：松开或离开增减按钮、数值到达边界时调用，加速状态回到初始步长。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopChange()
        {
            // Stopping and committing share the same reset.
            CommitKeyboardChange();
        }

        /// <summary>
        /// The LabelAndRemark parts are removed before parsing. NumberStyles.Any also accepts
        /// thousands separators, currency symbols, parentheses, exponents and surrounding
        /// whitespace, so "1,234" under en-US parses to 1234.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryParseValue(string text, out decimal value)
        {
            text = RemoveStringFormatFromText(text);
            return decimal.TryParse(text, NumberStyles.Any, GetActiveCulture(), out value);
        }

        /// <summary>
        /// Returns false for any text that parses; otherwise true only for an exact match with one
        /// of three looked-up strings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsIncompleteNumber(string text)
        {
            if (TryParseValue(text, out decimal value))
                return false;
            if (text == Resources2.StringLookup.GetString(36296) || text == Resources2.StringLookup.GetString(9992) || text == Resources2.StringLookup.GetString(36446))
                return true;
            return false;
        }

        /// <summary>
        /// Removes every occurrence of both LabelAndRemark parts. The text must not be null while
        /// either part is set, because Replace is called on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual string RemoveStringFormatFromText(string text)
        {
            if (!string.IsNullOrEmpty(LabelAndRemark.Item1))
            {
                text = text.Replace(LabelAndRemark.Item1, string.Empty);
            }
            if (!string.IsNullOrEmpty(LabelAndRemark.Item2))
            {
                text = text.Replace(LabelAndRemark.Item2, string.Empty);
            }
            return text;
        }

    }
}
