/*
 * Turns six small TextBoxes from the template into one colon-separated MAC address editor.
 * OnApplyTemplate fetches the boxes and wires each one's handlers. The key handlers limit input to
 * hex digits, cap each group at two characters, and move focus between groups on arrows,
 * Backspace, Delete, Enter and a full group. txt_TextChanged cleans each edit and writes the
 * joined address back to Text, while pastes are split across all six boxes by SetMAC. The focus
 * handlers share the inFocus flag and swap the PreviewMouseDown handler so a click into a new
 * group selects its contents.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : Control, ILabelControl
    {
        #region.Control Methods.

        /// <summary> 
        /// 应用模板方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            //First MAC
            txtFirstMAC = GetTemplateChild<TextBox>("PART_TxtFirstMAC");
            // GetTemplateChild<T> returns a new detached TextBox when the template has no element
            // by that name, so the field is never null here. Such a box has no Name, so the
            // navigation switches below pass over it.
            if (txtFirstMAC != null)
            {
                InitTextBoxEvent(txtFirstMAC);
            }

            //Second MAC
            txtSecondMAC = GetTemplateChild<TextBox>("PART_TxtSecondMAC");
            if (txtSecondMAC != null)
            {
                InitTextBoxEvent(txtSecondMAC);
            }

            //Third MAC
            txtThirdMAC = GetTemplateChild<TextBox>("PART_TxtThirdMAC");
            if (txtThirdMAC != null)
            {
                InitTextBoxEvent(txtThirdMAC);
            }

            //Forth MAC
            txtForthMAC = GetTemplateChild<TextBox>("PART_TxtForthMAC");
            if (txtForthMAC != null)
            {
                InitTextBoxEvent(txtForthMAC);
            }

            //Fifth MAC
            txtFifthMAC = GetTemplateChild<TextBox>("PART_TxtFifthMAC");
            if (txtFifthMAC != null)
            {
                InitTextBoxEvent(txtFifthMAC);
            }

            //Sixth MAC
            txtSixthMAC = GetTemplateChild<TextBox>("PART_TxtSixthMAC");
            if (txtSixthMAC != null)
            {
                InitTextBoxEvent(txtSixthMAC);
            }

            //初始化字符串
            if (!string.IsNullOrEmpty(Text))
            {
                // This runs only after all six boxes are fetched, because SetMAC returns without
                // writing if any box is null. A Text value set before the template existed is
                // applied here, since the Text callback had no boxes to fill at that time.
                MacAddress = Text;
            }

            base.OnApplyTemplate();
        }
        #endregion

        #region TextBox Event

        /// <summary>
        /// Preview Key Down事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Handlers are attached only in InitTextBoxEvent, so sender is one of the group boxes,
            // and the switches below identify it by its PART_ name.
            TextBox txt = sender as TextBox;

            // Either Ctrl key counts. A clipboard string that isn't a strict six-group
            // address is dropped, but Handled is still set, so no partial paste reaches a single
            // group.
            if (e.Key == System.Windows.Input.Key.V && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
            {
                string textstring = string.Empty;
                // If the clipboard holds no text, the key is left unhandled, and the TextBox's own
                // paste path, intercepted by txt_Pasting, takes over.
                if (Clipboard.ContainsText())
                {
                    textstring = Clipboard.GetText();
                    if (ValidMACFormat(textstring))
                    {
                        SetMAC(textstring);
                    }
                    e.Handled = true;
                }
            }

            if (e.Key == System.Windows.Input.Key.Left)
            {
                // inFocus is raised around the Focus call so txt_GotFocus keeps the caret position
                // set here instead of selecting the whole group.
                inFocus = true;
                switch (txt.Name)
                {
                    // The first group has no previous box, so Left just moves within it.
                    case "PART_TxtFirstMAC": break;
                    case "PART_TxtSecondMAC":
                        {
                            // Left crosses into the previous group only when the caret is at the
                            // start, landing after that group's last character. Anywhere else, the
                            // key moves the caret normally.
                            if (txtSecondMAC.SelectionStart == 0)
                            {
                                txtFirstMAC.Focus();
                                txtFirstMAC.SelectionStart = txtFirstMAC.Text.Length;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtThirdMAC":
                        {
                            if (txtThirdMAC.SelectionStart == 0)
                            {
                                txtSecondMAC.Focus();
                                txtSecondMAC.SelectionStart = txtSecondMAC.Text.Length;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtForthMAC":
                        {
                            if (txtForthMAC.SelectionStart == 0)
                            {
                                txtThirdMAC.Focus();
                                txtThirdMAC.SelectionStart = txtThirdMAC.Text.Length;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtFifthMAC":
                        {
                            if (txtFifthMAC.SelectionStart == 0)
                            {
                                txtForthMAC.Focus();
                                txtForthMAC.SelectionStart = txtForthMAC.Text.Length;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtSixthMAC":
                        {
                            if (txtSixthMAC.SelectionStart == 0)
                            {
                                txtFifthMAC.Focus();
                                txtFifthMAC.SelectionStart = txtFifthMAC.Text.Length;
                                e.Handled = true;
                            }
                            break;
                        }
                    default: break;
                }
                inFocus = false;
            }

            if (e.Key == System.Windows.Input.Key.Right)
            {
                inFocus = true;
                switch (txt.Name)
                {
                    case "PART_TxtFirstMAC":
                        {
                            // Mirror of the Left rule: at the end of the text, Right enters the
                            // next group with the caret at its start. For example, '3F' with the
                            // caret at 2 jumps to the next box at position 0.
                            if (txtFirstMAC.SelectionStart == txtFirstMAC.Text.Length)
                            {
                                txtSecondMAC.Focus();
                                txtSecondMAC.SelectionStart = 0;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtSecondMAC":
                        {
                            if (txtSecondMAC.SelectionStart == txtSecondMAC.Text.Length)
                            {
                                txtThirdMAC.Focus();
                                txtThirdMAC.SelectionStart = 0;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtThirdMAC":
                        {
                            if (txtThirdMAC.SelectionStart == txtThirdMAC.Text.Length)
                            {
                                txtForthMAC.Focus();
                                txtForthMAC.SelectionStart = 0;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtForthMAC":
                        {
                            if (txtForthMAC.SelectionStart == txtForthMAC.Text.Length)
                            {
                                txtFifthMAC.Focus();
                                txtFifthMAC.SelectionStart = 0;
                                e.Handled = true;
                            }
                            break;
                        }
                    case "PART_TxtFifthMAC":
                        {
                            if (txtFifthMAC.SelectionStart == txtFifthMAC.Text.Length)
                            {
                                txtSixthMAC.Focus();
                                txtSixthMAC.SelectionStart = 0;
                                e.Handled = true;
                            }
                            break;
                        }
                    // The last group has no next box, so Right stays within it.
                    case "PART_TxtSixthMAC": break;
                    default: break;
                }
                inFocus = false;
            }


            // Backspace and Delete are treated alike, and the caret position is not checked.
            if (e.Key == System.Windows.Input.Key.Back || e.Key == System.Windows.Input.Key.Delete)
            {
                // An empty group hands focus back to the previous one. Because inFocus is false,
                // txt_GotFocus selects that group's text. Example: groups 'AB' and '' with focus
                // in the second. One Backspace focuses 'AB' fully selected, and a second Backspace
                // clears it through the select-all branch and steps back again.
                if (txt.Text.Length == 0)
                {
                    switch (txt.Name)
                    {
                        case "PART_TxtFirstMAC": break;
                        case "PART_TxtSecondMAC":
                            {
                                txtFirstMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtThirdMAC":
                            {
                                txtSecondMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtForthMAC":
                            {
                                txtThirdMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtFifthMAC":
                            {
                                txtForthMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtSixthMAC":
                            {
                                txtFifthMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        default: break;
                    }
                }

                // A one-character group is cleared in a single keystroke and focus steps back,
                // except in the first group, where it is only cleared.
                if (txt.Text.Length == 1)
                {
                    switch (txt.Name)
                    {
                        case "PART_TxtFirstMAC":
                            {
                                txtFirstMAC.Text = "";
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtSecondMAC":
                            {
                                txtSecondMAC.Text = "";
                                txtFirstMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtThirdMAC":
                            {
                                txtThirdMAC.Text = "";
                                txtSecondMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtForthMAC":
                            {
                                txtForthMAC.Text = "";
                                txtThirdMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtFifthMAC":
                            {
                                txtFifthMAC.Text = "";
                                txtForthMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtSixthMAC":
                            {
                                txtSixthMAC.Text = "";
                                txtFifthMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        default: break;
                    }
                }

                // The three checks are independent. A group emptied above now has zero selected
                // and zero total characters, so this branch matches as well and repeats the clear
                // and the step back. With text present, it catches a full selection such as 'AB'
                // entirely selected.
                if (txt.SelectedText.Length == txt.Text.Length)
                {
                    switch (txt.Name)
                    {
                        case "PART_TxtFirstMAC":
                            {
                                txtFirstMAC.Text = "";
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtSecondMAC":
                            {
                                txtSecondMAC.Text = "";
                                txtFirstMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtThirdMAC":
                            {
                                txtThirdMAC.Text = "";
                                txtSecondMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtForthMAC":
                            {
                                txtForthMAC.Text = "";
                                txtThirdMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtFifthMAC":
                            {
                                txtFifthMAC.Text = "";
                                txtForthMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        case "PART_TxtSixthMAC":
                            {
                                txtSixthMAC.Text = "";
                                txtFifthMAC.Focus();
                                e.Handled = true;
                                break;
                            }
                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// Key Down事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;

            // Tab is left alone so focus can leave the control through normal keyboard navigation.
            if (e.Key != System.Windows.Input.Key.Tab)
            {
                // Enter jumps to the next group whether or not the current one is full.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    e.Handled = true;
                    MoveToNext(txt);
                }
                else
                {
                    //非数字禁止输入并且输入时禁止截取
                    if ((e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) ||   //0-9
                        (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9) ||  //Num
                        (e.Key >= System.Windows.Input.Key.A && e.Key <= System.Windows.Input.Key.F))//A-F
                    {
                        //输入文本超过最大长度禁止输入
                        if (txt.Text.Length == 2 && txt.SelectedText.Length == 0)
                        {
                            // When part or all of the group is selected, the key is let through
                            // and replaces the selection.
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        // Every other key is blocked. Keys are matched by Key, not by character,
                        // so Shift+3 arrives as D3 and passes; txt_TextChanged then strips the
                        // symbol. Key.A to Key.F cover both letter cases.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Text Changed事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            bool needSetCursorAtLast = false;
            // An emptied group contributes nothing, so Text is refreshed straight from the boxes.
            if (txt.Text.Length == 0)
            {
                Text = MacAddress;
            }
            else
            {
                // Upper-casing runs before the filter, so with IsTextToUpper false, lower-case a
                // to f survive unchanged.
                string temp = IsTextToUpper ? txt.Text.ToUpper() : txt.Text;

                // When only the case changed, the caret is put back at the end after the
                // replacement below. Example: 'a' becomes 'A' and the caret ends at 1.
                if (temp != txt.Text) needSetCursorAtLast = true;
                string newString = "";
                //允许0 - 9， A - F， a - f输入
                foreach (var letter in temp)
                {
                    if ((letter >= '0' && letter <= '9') || (letter >= 'A' && letter <= 'F') || (letter >= 'a' && letter <= 'f'))
                    {
                        newString += letter.ToString();
                    }
                }

                // If this assignment changes the text, TextChanged fires again on the same box.
                // That nested pass finds the text already clean, so its own assignment changes
                // nothing and raises no further event.
                txt.Text = newString;
                if (needSetCursorAtLast) txt.SelectionStart = txt.Text.Length;
                // Only a full two-character group moves focus on. For example, typing 'C' after
                // '3' gives '3C', and the next group gets focus with its text selected.
                MoveToNext(txt, false);
                // The joined address, empty groups included, becomes Text; for example, '3C' in
                // the second box alone gives ':3C::::'. Text's callback then feeds it back through
                // the MacAddress setter.
                Text = MacAddress;
            }
        }

        /// <summary>
        /// Got Focus事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            //IM禁用
            System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
            TextBox txt = sender as TextBox;

            // Entering a group by Tab, click, Enter or a completed group selects its text so
            // typing overwrites it. Arrow navigation sets inFocus to keep the caret instead.
            if (txt.Text.Length != 0)
            {
                if (!inFocus) txt.SelectAll();
            }
            // While the box has focus, clicks reach it normally so the caret can be placed.
            // txt_LostFocus restores the handler.
            txt.PreviewMouseDown -= txt_PreviewMouseDown;

            // Set on every group's focus, so the flag stays true while moving between groups.
            IsControlFocused = true;
        }

        /// <summary>
        /// Lost Focus事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            //Add preview mouse down again...
            txt.PreviewMouseDown += txt_PreviewMouseDown;

            // IsControlFocused is cleared only when the element holding keyboard focus is not a
            // TextBox or is none of the six groups.
            if (System.Windows.Input.Keyboard.FocusedElement is TextBox)
            {
                TextBox newtxt = System.Windows.Input.Keyboard.FocusedElement as TextBox;
                if (!Equals(newtxt, txtFirstMAC) && !Equals(newtxt, txtSecondMAC) && !Equals(newtxt, txtThirdMAC) &&
                    !Equals(newtxt, txtForthMAC) && !Equals(newtxt, txtFifthMAC) && !Equals(newtxt, txtSixthMAC))
                {
                    IsControlFocused = false;
                }
            }
            else IsControlFocused = false;
        }

        /// <summary>
        /// Preview MouseDown
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //禁用鼠标点击事件
            TextBox txt = sender as TextBox;

            //手动强制获取逻辑焦点
            txt.Focus();
            // Swallowing the press stops the TextBox from placing the caret, so the select-all
            // done by txt_GotFocus survives the click.
            e.Handled = true;
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Init textbox's events.
        /// </summary>
        /// <param name="txt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTextBoxEvent(TextBox txt)
        {
            // PreviewMouseDown starts attached because the box is unfocused. GotFocus and
            // LostFocus then remove and restore it.
            txt.TextChanged += txt_TextChanged;
            txt.PreviewKeyDown += txt_PreviewKeyDown;
            txt.KeyDown += txt_KeyDown;
            txt.PreviewMouseDown += txt_PreviewMouseDown;
            txt.LostFocus += txt_LostFocus;
            txt.GotFocus += txt_GotFocus;
            // Covers paste routes other than the Ctrl+V path above, such as the context menu or
            // Shift+Insert.
            DataObject.AddPastingHandler(txt, txt_Pasting);
        }

        /// <summary>
        /// Pasting事件：其他粘贴方式同样按六组拆分
        /// </summary>
        private void txt_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // The 'as' cast yields null for absent or non-string data, which ValidMACFormat
            // rejects.
            string text = e.DataObject.GetData(DataFormats.UnicodeText) as string;
            if (ValidMACFormat(text))
            {
                SetMAC(text);
            }
            // The paste is cancelled whether or not the text was valid, so pasted text never lands
            // inside a single group. A valid address has already been spread over all six boxes.
            e.CancelCommand();
        }

        /// <summary>
        /// 验证输入合法性
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidMACFormat(string text)
        {
            // Strict check used for pastes and built-in validation: exactly six colon-separated
            // groups of exactly two hex digits, in either case. '0a:1B:2c:3D:4e:5F' passes.
            // '0a-1b-2c-3d-4e-5f' is a single group and fails. '0a:1b:2c:3d:4e:' has an empty last
            // group and fails.
            if (string.IsNullOrWhiteSpace(text)) { return false; }

            //Split ':'
            string[] values = text.Split(':');

            //If count is not 6, return, since form is not MAC address.
            if (values.Length != 6) return false;

            foreach (var item in values)
            {
                if (item.Length != 2)
                {
                    return false;
                }
                // Upper-casing lets one range test accept a to f as well.
                var upper = item.ToUpper();
                foreach (var letter in upper)
                {
                    if ((letter >= '0' && letter <= '9') || (letter >= 'A' && letter <= 'F')) { continue; }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证输入合法性
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidMAC(string text)
        {
            // Looser variant of ValidMACFormat used by the MacAddress setter. Empty groups are
            // skipped, so partial addresses produced while typing, such as 'AA:::::' or ':3C::::',
            // pass. Any non-empty group still needs two hex digits, so 'A:::::' fails.
            if (string.IsNullOrWhiteSpace(text)) { return false; }

            //Split ':'
            string[] values = text.Split(':');

            //If count is not 6, return, since form is not MAC address.
            if (values.Length != 6) return false;

            foreach (var item in values)
            {
                // An empty group is allowed and is not checked further.
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                if (item.Length != 2)
                {
                    return false;
                }
                var upper = item.ToUpper();
                foreach (var letter in upper)
                {
                    if ((letter >= '0' && letter <= '9') || (letter >= 'A' && letter <= 'F')) { continue; }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 强制设置MAC地址
        /// </summary>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMAC(string text)
        {
            // Only the group count is checked here. Content is left to the callers and to
            // txt_TextChanged, which each assignment below triggers on its box, filtering the
            // group and rewriting Text.
            if (string.IsNullOrWhiteSpace(text)) { return; }

            //Split ':'
            string[] values = text.Split(':');

            //If count is not 6, return, since form is not MAC address.
            if (values.Length != 6) return;

            // Before the template is applied the boxes are unset and the call does nothing.
            // OnApplyTemplate later re-applies Text.
            if (txtFirstMAC == null || txtSecondMAC == null || txtThirdMAC == null || txtForthMAC == null || txtFifthMAC == null || txtSixthMAC == null) return;

            //Set Text
            txtFirstMAC.Text = values[0];
            // Text is rewritten after each group, so it passes through mixed states. Example:
            // replacing '11:22:33:44:55:66' with 'AA:BB:CC:DD:EE:FF' makes Text
            // 'AA:22:33:44:55:66' after the first assignment. A two-character group also moves
            // focus on.
            txtSecondMAC.Text = values[1];
            txtThirdMAC.Text = values[2];
            txtForthMAC.Text = values[3];
            txtFifthMAC.Text = values[4];
            txtSixthMAC.Text = values[5];
        }

        /// <summary>
        /// Move To Next At Max Length = 2.
        /// </summary>
        /// <param name="currentFocusTextbox"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveToNext(TextBox currentFocusTextbox, bool isKeyDown = true)
        {
            // Enter always advances, while a text change advances only once the group holds two
            // characters.
            if (isKeyDown)
            {
                //Move to next, no matter what was input.
                Move(currentFocusTextbox.Name);
            }
            else
            {
                if (currentFocusTextbox.Text.Length == 2)
                {
                    Move(currentFocusTextbox.Name);
                }
            }
        }

        /// <summary>
        /// Move To Next.
        /// </summary>
        /// <param name="name"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Move(string name)
        {
            // The next group gets focus and a full selection so typing replaces it. Since inFocus
            // is not raised, txt_GotFocus selects as well. Unrecognised names, including a box
            // without a PART_ name, do nothing.
            switch (name)
            {
                case "PART_TxtFirstMAC":
                    {
                        txtSecondMAC.Focus(); txtSecondMAC.SelectAll(); break;
                    }
                case "PART_TxtSecondMAC":
                    {
                        txtThirdMAC.Focus(); txtThirdMAC.SelectAll(); break;
                    }
                case "PART_TxtThirdMAC":
                    {
                        txtForthMAC.Focus(); txtForthMAC.SelectAll(); break;
                    }
                case "PART_TxtForthMAC":
                    {
                        txtFifthMAC.Focus(); txtFifthMAC.SelectAll(); break;
                    }
                case "PART_TxtFifthMAC":
                    {
                        txtSixthMAC.Focus(); txtSixthMAC.SelectAll(); break;
                    }
                case "PART_TxtSixthMAC":
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 获取模板子元素，找不到时创建新实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="partName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private T GetTemplateChild<T>(string partName) where T : FrameworkElement, new()
        {
            // A detached new element is returned when no element of that name and type exists, so
            // callers always get a non-null T.
            T element = GetTemplateChild(partName) as T;
            if (element == null)
            {
                element = new T();
            }
            return element;
        }
        #endregion
    }
}
