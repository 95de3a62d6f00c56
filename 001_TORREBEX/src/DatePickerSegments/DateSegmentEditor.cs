/*
 * Splits a date picker's format text into TimeSegment blocks, tracks which block is selected, and
 * turns typed digits into a DateTime that is clamped to the picker's range and written back to the
 * picker. The constructor scans the format for each token in segmentTypes, sorts the blocks by
 * text position, gives each one the auto-reset timeout, and picks a starting block. Input flows
 * through StepSegment, then ApplyClampedDate, then either ApplyDisplayedDate (immediate or run by
 * the block's timer) or SetDateValue, and each path ends in RefreshText. Navigation goes through
 * Left, Right or SelectSegmentAtCaret into SelectSegment, which commits a partly typed value when
 * the selection moves to a block with another format. CurrentSegment, currentIndex,
 * lastSegmentFormat and formatText are shared state that these paths read and rewrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using App.TimeEntry;
using TORREBEX.WPF.Controls;
using Resources2;

namespace DatePickerSegments
{
    /// <summary>
    /// 日付入力のブロック編集クラス
    /// </summary>
    internal class DateSegmentEditor
    {
        #region フィールド

        /// <summary>
        /// HsDatePicker
        /// </summary>
        internal HsDatePicker Picker;

        /// <summary>
        /// 各ブロックを格納したリスト
        /// </summary>
        private List<TimeSegment> segments;

        /// <summary>
        /// 表示用のフォーマット文字列
        /// </summary>
        private string formatText;

        /// <summary>
        /// 現在、選択しているブロック
        /// </summary>
        public TimeSegment CurrentSegment;

        /// <summary>
        /// 現在、選択しているインデックス番号
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// ブロックごとに何秒後に日付計算の仕様を無くすか
        /// </summary>
        private double autoResetSeconds;

        /// <summary>
        /// ブロックとして扱う書式の一覧
        /// </summary>
        private string[] segmentTypes =
        {
            StringLookup.Get(10972),
            StringLookup.Get(10984),
            StringLookup.Get(10996),
            StringLookup.Get(11008),
            StringLookup.Get(11018),
            StringLookup.Get(11028),
            StringLookup.Get(11038),
            StringLookup.Get(11046),
            StringLookup.Get(11054),
            StringLookup.Get(11062),
            StringLookup.Get(11068),
            StringLookup.Get(11074),
            StringLookup.Get(11080),
            StringLookup.Get(11088),
            StringLookup.Get(11094),
            StringLookup.Get(11102),
            StringLookup.Get(11108),
            StringLookup.Get(11116),
            StringLookup.Get(11122),
            StringLookup.Get(11130),
            StringLookup.Get(11136),
            StringLookup.Get(11144),
            StringLookup.Get(11150),
            StringLookup.Get(11160),
            StringLookup.Get(11168),
            StringLookup.Get(11174),
            StringLookup.Get(11180)
        };

        private string[] editableSegmentTypes =
        {
            StringLookup.Get(10972),
            StringLookup.Get(10984),
            StringLookup.Get(10996),
            StringLookup.Get(11008),
            StringLookup.Get(11018),
            StringLookup.Get(11028),
            StringLookup.Get(11038),
            StringLookup.Get(11046),
            StringLookup.Get(11054),
            StringLookup.Get(11062),
            StringLookup.Get(11068),
            StringLookup.Get(11074)
        };

        /// <summary>
        /// Backs IsDelayedUpdate; when true, ApplyDisplayedDate hands the value commit to the
        /// current block's timer instead of applying it at once. The constructor always overwrites
        /// this default with IsReadFormat.
        /// </summary>
        private bool isDelayedUpdate = true;

        /// <summary>
        /// テキスト書き換え時のキャレット位置
        /// </summary>
        private int selectionStart = 0;

        /// <summary>
        /// 最後に選択したブロックの書式
        /// </summary>
        private string lastSegmentFormat = "";

        #endregion

        /// <summary>
        /// 値の変更を通知するイベント
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// 値の反映を遅延させるか
        /// </summary>
        internal bool IsDelayedUpdate
        {
            get { return isDelayedUpdate; }
            set { isDelayedUpdate = value; }
        }

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="datePicker"></param>
        public DateSegmentEditor(HsDatePicker datePicker, string cloneFormat, double autoResetSecond, DefaultBlock dBlock, bool IsReadFormat)
        {
            Picker = datePicker;
            formatText = cloneFormat;
            IsDelayedUpdate = IsReadFormat;
            autoResetSeconds = autoResetSecond;
            // Every focus loss raises ValueChanged, whether or not the value changed.
            Picker.LostFocus += new RoutedEventHandler(OnPickerLostFocus);

            // formatText must already be set here, because InitializeSegments reads it and
            // ExtractionTypes rewrites it.
            segments = new List<TimeSegment>();
            InitializeSegments(dBlock);
        }

        /// <summary>
        /// すべてのブロックを初期化します
        /// </summary>
        private void InitializeSegments(DefaultBlock dBlock)
        {
            // Tokens are scanned in array order, and each scan zeroes its matches out of
            // formatText, so a token listed earlier claims its characters and a later token cannot
            // match inside them.
            foreach (string type in segmentTypes)
                segments.AddRange(ExtractionTypes(type));

            // Sorting by Index puts the blocks in left-to-right text order, which currentIndex,
            // Left and Right depend on.
            segments = segments.OrderBy(block => block.Index).ToList();

            // ブロックごとの自動リセット秒数を設定
            foreach (TimeSegment block in segments)
            {
                block.TimeoutSeconds = autoResetSeconds;
            }

            // Day selects the third block and Month the second, so they need at least three and
            // two blocks; with fewer, the List indexer throws ArgumentOutOfRangeException.
            if (dBlock == DefaultBlock.Day)
                CurrentSegment = segments[2];
            else if (dBlock == DefaultBlock.Month)
                CurrentSegment = segments[1];
            else
                CurrentSegment = segments[0];

            RefreshText();
        }

        /// <summary>
        /// ブロックを表示します
        /// </summary>
        internal void RefreshText()
        {
            // index is passed by ref through every block's UpdateInBuilder, so each call sees the
            // running offset left by the previous one.
            int index = 0;
            StringBuilder format = new StringBuilder(formatText);
            foreach (TimeSegment block in segments)
                block.UpdateInBuilder(ref index, format);


            // Until the inner text box exists, nothing is displayed or selected.
            if (Picker.InnerTextBox != null)
            {
                // With no value the text is cleared; otherwise the built string also replaces
                // formatText, so the next refresh starts from the current display rather than the
                // zeroed template.
                if (!Picker.Value.HasValue)
                    Picker.InnerTextBox.Text = null;
                else
                    Picker.InnerTextBox.Text = formatText = format.ToString();
                
                // Replacing Text drops the selection, so the current block's span is selected
                // again.
                SelectSegment(CurrentSegment);
            }
        }

        /// <summary>
        /// 文字から文字ブロックを返します
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private List<TimeSegment> ExtractionTypes(string type)
        {
            List<TimeSegment> list = new List<TimeSegment>();
            // Starting at -1 makes the first search begin at 0; each later search starts one past
            // the last hit, so overlapping occurrences are found too.
            int index = -1;

            while ((index = formatText.IndexOf(type, index + 1)) > -1)
                list.Add(new TimeSegment(this, type, index));

            // Each match becomes a run of zeros of the same length, so later tokens keep their
            // positions and cannot match these characters.
            formatText = formatText.Replace(type, 0.ToString().PadRight(type.Length, '0'));

            return list;
        }
        #endregion

        /// <summary>
        /// 日時(ブロック)の値を増減します
        /// </summary>
        /// <param name="e"></param>
        internal void StepSegment(int e)
        {
            // A zero typed into a block whose format contains the StringLookup.Get(11062) token is
            // ignored when the block has no text, is at MinLength, or its last edit is older than
            // TimeoutSeconds.
            if (e == 0 && CurrentSegment != null && CurrentSegment.GetFormat().Contains(StringLookup.Get(11062)))
            {
                var span = (DateTime.Now - CurrentSegment.LastEditTime).TotalSeconds;

                if (CurrentSegment.DisplayText == null || CurrentSegment.DisplayText.Length == CurrentSegment.MinLength
                    || span > CurrentSegment.TimeoutSeconds)
                    return;
            }

            // The digit goes into the block's text first; the parsed number of that text then
            // drives the date change.
            CurrentSegment.TypeDigit(e);
            ApplyClampedDate(CurrentSegment.ParseDisplayedValue(), false);
        }

        /// <summary>
        /// ブロックの指定の日付に設定します
        /// </summary>
        /// <param name="nowSpanDay"></param>
        /// <param name="upDown"></param>
        internal void ApplyClampedDate(int nowSpanDay, bool upDown)
        {
            // AdjustDateTime merges the block's number into the picker's value, or into now when
            // there is none.
            DateTime newValue = CurrentSegment.AdjustDateTime(Picker.GetValueOrNow(), nowSpanDay, upDown);

            // A typed value below MinValue, while the block's text is still shorter than its
            // format, is only shown, not committed; the caret is restored so typing can continue.
            if (Picker.MinValue != null && newValue < Picker.MinValue && !upDown)
            {
                // Setting Format
                string cFormat = GetFormatString(Picker.Format);

                if (CurrentSegment.DisplayText.Length < CurrentSegment.GetFormat().Length)
                {
                    selectionStart = Picker.InnerTextBox.SelectionStart;
                    Picker.InnerTextBox.Text = newValue.ToString(cFormat);
                    Picker.InnerTextBox.SelectionStart = selectionStart;
                    return;
                }
            }

            // Max is checked before Min, so if MinValue were above MaxValue the result would be
            // MinValue. Example: MaxValue 2020-12-31 and newValue 2021-01-05 gives 2020-12-31.
            if (Picker.MaxValue != null && newValue >= Picker.MaxValue)
                newValue = (System.DateTime)Picker.MaxValue;

            if (Picker.MinValue != null && newValue <= Picker.MinValue)
                newValue = (System.DateTime)Picker.MinValue;

            #region 日付の整合性をチェックします

            // True only when the format contains the StringLookup.Get(11068) token, the parsed
            // number is 1, and the block holds more than one counted character.
            bool isPartialInput = CurrentSegment.GetFormat().Contains(StringLookup.Get(11068)) && CurrentSegment.ParseDisplayedValue().Equals(1)
                ? HasValidSegmentText() : false;

            if (isPartialInput)
            {
                ApplyDisplayedDate(newValue, upDown);
            }
            else if (CurrentSegment.GetFormat().Contains(StringLookup.Get(11074)) && (CurrentSegment.ParseDisplayedValue().Equals(1)
                || CurrentSegment.ParseDisplayedValue().Equals(2) || CurrentSegment.ParseDisplayedValue().Equals(3)))
            {
                // With the StringLookup.Get(11074) token, numbers 1 to 3 are only displayed,
                // except 3 in February, which is committed at once through SetDateValue.
                if (newValue.Month.Equals(2) && CurrentSegment.ParseDisplayedValue().Equals(3))
                {
                    SetDateValue(newValue, upDown);
                    return;
                }

                ApplyDisplayedDate(newValue, upDown);
            }
            else
            {
                SetDateValue(newValue, upDown);
            }
            #endregion
        }

        /// <summary>
        /// 表示変更のプロセスです
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="upDown"></param>
        private void ApplyDisplayedDate(DateTime newValue, bool upDown)
        {
            // Setting Format
            string cFormat = GetFormatString(Picker.Format);
            // The caret position is saved and put back around the Text assignment, so the user's
            // place in the box is kept.
            selectionStart = Picker.InnerTextBox.SelectionStart;
            Picker.InnerTextBox.Text = newValue.ToString(cFormat);
            Picker.InnerTextBox.SelectionStart = selectionStart;

            if (!IsDelayedUpdate)
            {
                if (newValue != Picker.Value)
                    Picker.Value = newValue;

                if (upDown)
                    RaiseValueChanged();

                RefreshText();
            }
            else
            {
                // The closure captures newValue and upDown, but RefreshText inside it uses
                // whichever block is current when the timer runs.
                CurrentSegment.GetTimer().RunDelayAction(
                    () =>
                    {
                        if (newValue != Picker.Value)
                            Picker.Value = newValue;

                        if (upDown)
                            RaiseValueChanged();

                        RefreshText();
                    });
            }
        }

        #region フォーマット文字列の取得処理

        /// <summary>
        /// フォーマット文字列を取得
        /// </summary>
        /// <param name="formatType"></param>
        /// <returns></returns>
        private string GetFormatString(DateTimePickerFormat formatType)
        {
            // Long, unknown formats, and Custom with an empty CustomFormat all use
            // StringLookup.Get(11228); Custom with text uses CustomFormat unchanged.
            string wkFormat = StringLookup.Get(11228);

            switch (formatType)
            {
                case DateTimePickerFormat.Long:
                    wkFormat = StringLookup.Get(11228);
                    break;

                case DateTimePickerFormat.Short:
                    wkFormat = StringLookup.Get(11270);
                    break;

                case DateTimePickerFormat.Time:
                    wkFormat = StringLookup.Get(11294);
                    break;

                case DateTimePickerFormat.Custom:

                    if (string.IsNullOrEmpty(Picker.CustomFormat))
                        wkFormat = StringLookup.Get(11228);
                    else
                        wkFormat = Picker.CustomFormat;

                    break;

                default:
                    wkFormat = StringLookup.Get(11228);
                    break;
            }

            return wkFormat;
        }

        #endregion

        /// <summary>
        /// 指定された日付を設定します
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="upDown"></param>
        internal void SetDateValue(DateTime newValue, bool upDown)
        {
            // Assigning only on a difference avoids setting an equal value again.
            if (newValue != Picker.Value)
                Picker.Value = newValue;

            // If the picker still holds another value after the assignment, the block's text is
            // set to the StringLookup.Get(11930) string, which HasValidSegmentText later discounts
            // as a one-character prefix.
            if (Picker.Value != newValue)
                CurrentSegment.DisplayText = StringLookup.Get(11930);

            // ValueChanged is raised here only for upDown changes; typed changes are announced on
            // block switch or focus loss.
            if (upDown)
                RaiseValueChanged();

            RefreshText();
        }

        #region ブロックの文字列が有効かチェックする
        /// <summary>
        /// ブロックの文字列が「2005」のように有効
        /// なものかを検査します。
        /// </summary>
        /// <returns></returns>
        private bool HasValidSegmentText()
        {
            // Counts the block's characters, minus one when the text starts with the
            // StringLookup.Get(11930) string. Example: two characters with that prefix count as 1
            // and give false; two without it give true.
            int length = 0;

            if (CurrentSegment.DisplayText != null)
            {
                length = CurrentSegment.DisplayText
                .StartsWith(StringLookup.Get(11930))
                ? CurrentSegment.DisplayText.Length - 1
                : CurrentSegment.DisplayText.Length;
            }

            return length > 1 ? true : false;
        }
        #endregion

        #region ブロックとこのクラス自体(Date)の移動

        /// <summary>
        /// 右のブロックを選択する
        /// </summary>
        internal void Right()
        {
            // Movement stops at either end; there is no wrap-around.
            if (currentIndex + 1 < segments.Count)
                SelectSegmentAt(currentIndex + 1);

        }

        /// <summary>
        /// 左のブロックを選択する
        /// </summary>
        internal void Left()
        {
            if (currentIndex > 0)
                SelectSegmentAt(currentIndex - 1);
        }

        /// <summary>
        /// フォーカスが外れたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPickerLostFocus(object sender, RoutedEventArgs e)
        {
            RaiseValueChanged();
        }
        #endregion

        /// <summary>
        /// 値の変更を通知します
        /// </summary>
        public void RaiseValueChanged()
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler handler = ValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region 文字列解析

        /// <summary>
        /// キャレットの位置に該当する
        /// ブロックを取得し、フォーカスを当てます
        /// </summary>
        internal void SelectSegmentAtCaret()
        {
            foreach (TimeSegment block in segments)
            {
                // The span test includes the end, so a caret just after a block selects it.
                // Example: a block at 0 with length 4 and the caret at 4 selects that block; the
                // first match in text order wins.
                if (block.Index <= Picker.InnerTextBox.SelectionStart && !(block.Index + block.Length < Picker.InnerTextBox.SelectionStart))
                {
                    SelectSegment(block);
                    return;
                }
            }
            // When no span contains the caret, the rightmost block starting before it is used, or
            // the first block if none does.
            var prevItme = segments.Where(IsBeforeCaret).LastOrDefault();
            if (prevItme == null) SelectSegmentAt(0); else SelectSegment(prevItme);
        }

        /// <summary>
        /// 指定された位置のブロックを選択します
        /// </summary>
        /// <param name="key"></param>
        private void SelectSegmentAt(int key)
        {
            // Keys at or beyond Count are ignored.
            if (segments.Count > key)
                SelectSegment(segments[key]);
        }

        /// <summary>
        /// 指定されたブロックを選択する
        /// 「2005」と入力されて次のブロックが選択されたときに
        /// 日時の値を「dd/MM/yyyy」なら「20/05/2005」のようにします
        /// </summary>
        /// <param name="block"></param>
        private void SelectSegment(TimeSegment block)
        {
            // The nested SelectSegment(CurrentSegment) call made by RefreshText finds
            // lastSegmentFormat still equal to that block's format and takes the else branch, so
            // the commit does not repeat.
            if (lastSegmentFormat != "" && lastSegmentFormat != block.GetFormat()
                && CurrentSegment.DisplayText != null)
            {
                // 入力途中で別のブロックが選ばれたときにその日時で入力された
                // 文字列を有効な値に変換して反映させます
                // 例:							   2005 -> 20/05/2005
                DateTime adjusted = CurrentSegment.AdjustDateTime(Picker.GetValueOrNow(), CurrentSegment.ParseDisplayedValue(), false);

                // 書き換えたブロック(CurrentSegment)に年の項目が含まれているなら年の調整を加える
                if (Picker.IsApplyCustomDate && CurrentSegment.GetFormat().Contains(StringLookup.Get(11062)))
                    adjusted = ToYear2000s(adjusted);

                if (adjusted != Picker.Value)
                    Picker.Value = adjusted;

                // RefreshText reselects CurrentSegment, the segment being left, so the new format
                // is stored only after it.
                RefreshText();
                lastSegmentFormat = block.GetFormat();
            }
            else
            {
                lastSegmentFormat = block.GetFormat();
            }

            // ValueChanged is raised on every move to a different block, even if the date did not
            // change.
            if (CurrentSegment != block)
                RaiseValueChanged();

            // 選択したブロックに関する情報を格納
            currentIndex = segments.IndexOf(block);
            CurrentSegment = block;
            Picker.InnerTextBox.Select(block.Index, block.Length);
        }

        /// <summary>
        /// [yy]のように年前なしのを2000年代の年にする
        /// ※通常の指定では1900年代になる
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private DateTime ToYear2000s(DateTime newValue)
        {
            DateTime? result = default(DateTime?);

            // DateTime years start at 1, so only years 1 to 99 are shifted; year 100 and above are
            // returned unchanged.
            if (newValue.Year > 0 && newValue.Year < 100)
            {
                result = newValue.AddYears(2000);
            }

            return result.HasValue ? result.Value : newValue;
        }
        #endregion

        /// <summary>
        /// キャレットより前にあるブロックかを判別する
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsBeforeCaret(TimeSegment block)
        {
            // Strictly before the caret start; with the sorted list and LastOrDefault, this yields
            // the nearest block to the caret's left.
            return block.Index < Picker.InnerTextBox.SelectionStart;
        }
    }
}
