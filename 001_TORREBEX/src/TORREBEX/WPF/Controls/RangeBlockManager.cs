/*
 * Turns a date format string into an ordered list of editable RangeBlock segments and uses them to
 * drive keyboard editing of a date range picker with two text boxes. The constructor scans the
 * format for year, month and day patterns. Typed digits go through StepSelectedBlock, and arrow
 * steps go straight to MoveStartDate or MoveEndDate. Those two compute a candidate date through
 * the selected block, then reject it, show it as pending, commit it at once, or commit it through
 * the block's delay timer. Left, Right and the caret-based selectors move the selection between
 * blocks and across the two boxes, committing partial input of the block being left and clamping
 * the range to MinDate and MaxDate. The selected block, its index and its pattern are shared state
 * kept in step by SelecetdIndexChanged.
 */
namespace TORREBEX.WPF.Controls {

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Forms;

	/// <summary>
	/// Manage Blocks(Year Month Day ect..)
	/// </summary>
	public class RangeBlockManager {

		/// <summary>
		/// Owning picker; supplies the two text boxes, the range dates, their limits and the
		/// display format.
		/// </summary>
		internal HsRangeDatePicker DatePicker { get; set; }
		/// <summary>
		/// Blocks found in the format, kept sorted by their Index so list order matches
		/// left-to-right text order.
		/// </summary>
		List<RangeBlock> Blocks { get; set; }
		/// <summary>
		/// Starts as the format string; Analyze overwrites every matched pattern with zeros, and
		/// UpdateTextBox later replaces it with the last rendered text, which becomes the template
		/// for the next render.
		/// </summary>
		private string format { get; set; }
		public RangeBlock _selectedBlock;
		/// <summary>
		/// Position of _selectedBlock within Blocks, used by Left and Right to step to the
		/// neighbouring block.
		/// </summary>
		int Selectedkey { get; set; }

		/// <summary>
		/// Copied into every block's timeoutSeconds; StepSelectedBlock compares it with the seconds
		/// since the block's last input.
		/// </summary>
		double maxInterval { get; set; }

		/// <summary>
		/// Pattern of the last selected block
		/// </summary>
		string Pattern { get; set; }

		/// <summary>
		/// Possible format charactors
		/// </summary>
		private string[] patterns = new string[] { "yyyy", "yyy", "yy", "y", "MMMM", "MMM", "MM", "M", "dddd", "ddd", "dd", "d" };
		private string[] datetimepatterns = new string[] { "yyyy", "yyy", "yy", "y", "MMMM", "MMM", "MM", "M", "dddd", "ddd", "dd", "d" };
		/// <summary>
		/// Holds the caret position that ShowDate saves before rewriting the text and restores
		/// afterwards.
		/// </summary>
		int UndoCount = 0;

		/// <summary>
		/// Occurs when this object is necessary to release the provisional values.
		/// </summary>
		public event EventHandler NeglectProposed;

		/// <summary>
		/// format and maxInterval must be stored before CreateBlocks runs, because Analyze reads
		/// format and CreateBlocks copies maxInterval into each block.
		/// </summary>
		public RangeBlockManager(HsRangeDatePicker dameer, string format, double maxInterval, DefaultBlock defaultBlock) {
			UndoCount = 0;
			Pattern = "";
			DatePicker = dameer;
			this.format = format;
			this.maxInterval = maxInterval;
			this.DatePicker.LostFocus += DatePicker_LostFocus;
			Blocks = new List<RangeBlock>();
			CreateBlocks(defaultBlock);
		}

		/// <summary>
		/// Create blocks
		/// </summary>
		/// <param name="defaultBlock"></param>
		private void CreateBlocks(DefaultBlock defaultBlock) {
			// Longer patterns come before shorter ones of the same letter, so once "yyyy" is
			// matched and zeroed, "yy" and "y" cannot match inside it. For "yyyy/MM/dd" this
			// yields blocks at 0, 5 and 8, and format becomes "0000/00/00".
			foreach (var pattern in this.patterns)
				this.Blocks.AddRange(Analyze(pattern));

			this.Blocks = Blocks.OrderBy(t => t.Index).ToList();

			foreach (var block in Blocks) {
				block.timeoutSeconds = this.maxInterval;
			}

			// The default block is chosen by position in the sorted list, so Day needs at least
			// three blocks and Month at least two; for "yyyy/MM/dd" position 2 is the day block.
			if (defaultBlock == DefaultBlock.Day) _selectedBlock = Blocks[2];
			else if (defaultBlock == DefaultBlock.Month) _selectedBlock = Blocks[1];
			else _selectedBlock = Blocks[0];
		}

		/// <summary>
		/// set value to sender's text
		/// </summary>
		internal void UpdateTextBox(TextBoxFlag flag) {
			// The offset i is passed by reference so each block can continue from where the
			// previous block left off while it writes its text into the shared builder.
			int i = 0;
			var temp = new StringBuilder(format);
			foreach (var block in Blocks) block.UpdateText(ref i, temp, flag);
			if (flag == TextBoxFlag.Left) {
				if (DatePicker._textBoxLeft != null) {
					// The rendered text is also stored back into format, and the selected block is
					// reselected so its span stays highlighted after the text changes.
					DatePicker._textBoxLeft.Text = format = temp.ToString();
					SelecetdIndexChanged(_selectedBlock, flag);
				}
			}
			if (flag == TextBoxFlag.Right) {
				if (DatePicker._textBoxRight != null) {
					DatePicker._textBoxRight.Text = format = temp.ToString();
					SelecetdIndexChanged(_selectedBlock, flag);
				}
			}
		}

		/// <summary>
		/// analyze pattern
		/// </summary>
		/// <param name="pattern"></param>
		/// <returns></returns>
		private List<RangeBlock> Analyze(string pattern) {

			List<RangeBlock> blocks = new List<RangeBlock>();
			// Each search starts one character after the previous hit, so every occurrence of the
			// pattern gets its own block at its start index.
			int startn = -1;
			while ((startn = format.IndexOf(pattern, startn + 1)) > -1)
				blocks.Add(new RangeBlock(this, pattern, startn));
			// Replaces matches with the same number of zeros, e.g. "MM" becomes "00", so positions
			// of later blocks do not shift.
			format = format.Replace(pattern, 0.ToString().PadRight(pattern.Length, '0'));

			return blocks;
		}

		/// <summary>
		/// Apply a key input to the selected block
		/// </summary>
		internal void StepSelectedBlock(int value, TextBoxFlag flag) {
			// A zero typed into a month block is ignored unless the block already holds a partial
			// input shorter than its fixedLength and the timeout has not passed. So "1" then "0"
			// gives 10, while a leading 0 on its own or a late 0 is dropped.
			if (value == 0 && _selectedBlock != null && _selectedBlock.Pattern.Contains("M")) {

				var sp = (DateTime.Now - _selectedBlock.lastInputTime).TotalSeconds;

				if (!(_selectedBlock._proposed != null && (_selectedBlock._proposed == null || _selectedBlock._proposed.Length != _selectedBlock.fixedLength)) || sp > _selectedBlock.timeoutSeconds) {
					return;
				}
			}
			// Typed input is applied with upOrDown false, which lets the Move methods treat it as
			// a digit entry rather than a step.
			_selectedBlock.Update(value);
			if (flag == TextBoxFlag.Left) MoveStartDate(_selectedBlock.GetValue(), false);
			if (flag == TextBoxFlag.Right) MoveEndDate(_selectedBlock.GetValue(), false);
		}

		/// <summary>
		/// Left changing hook
		/// </summary>
		/// <param name="value"></param>
		/// <param name="upOrDown"></param>
		internal void MoveStartDate(int value, bool upOrDown) {
			// The candidate date is derived from the current StartDate by the selected block;
			// nothing is assigned until one of the branches below commits it.
			var temp = _selectedBlock.AddToDate(DatePicker.StartDate, value, upOrDown);

			// A month entry still shorter than its pattern is only shown, not committed, so the
			// next digit can complete it.
			if (!upOrDown && _selectedBlock.Pattern.Contains("M") && ShowPendingDate(DatePicker._textBoxLeft, temp)) return;
			// Steps that would push the start past the end, or below MinDate, are dropped without
			// any change.
			if (upOrDown && temp > DatePicker.EndDate) return;
			if (upOrDown && DatePicker.MinDate != null && temp < DatePicker.MinDate) return;
			// A year input with more than one significant digit and the value 1 is committed
			// through the delay timer, leaving time for further digits of a four-digit year.
			if (_selectedBlock.Pattern.Contains("y") && _selectedBlock.GetValue().Equals(1) && HasMultipleDigits()) {
				SetStartDateDelayed(temp, upOrDown); //yy .. 4 digits
			} else if (_selectedBlock.Pattern.Contains("d") && (_selectedBlock.GetValue().Equals(1) || _selectedBlock.GetValue().Equals(2) || _selectedBlock.GetValue().Equals(3))) {
				// February has no day from 30 upward, so a 3 cannot be followed by another digit
				// there and is committed immediately.
				if (temp.Month.Equals(2) && _selectedBlock.GetValue().Equals(3)) {  //2 29 Leap year
					SetStartDate(temp, upOrDown);
				} else SetStartDateDelayed(temp, upOrDown);
			} else {
				SetStartDate(temp, upOrDown);
			}
		}

		/// <summary>
		/// Right changing hook
		/// </summary>
		/// <param name="value"></param>
		/// <param name="upOrDown"></param>
		internal void MoveEndDate(int value, bool upOrDown) {
			// Mirrors MoveStartDate for the end date, with StartDate and MaxDate as the step
			// limits instead of EndDate and MinDate.
			var temp = _selectedBlock.AddToDate(DatePicker.EndDate, value, upOrDown);

			if (!upOrDown && _selectedBlock.Pattern.Contains("M") && ShowPendingDate(DatePicker._textBoxRight, temp)) return;
			if (upOrDown && temp < DatePicker.StartDate) return;
			if (upOrDown && DatePicker.MaxDate != null && temp > DatePicker.MaxDate) return;

			if (_selectedBlock.Pattern.Contains("y") && _selectedBlock.GetValue().Equals(1) && HasMultipleDigits()) {
				SetEndDateDelayed(temp, upOrDown);
			} else if (_selectedBlock.Pattern.Contains("d") && (_selectedBlock.GetValue().Equals(1) || _selectedBlock.GetValue().Equals(2) || _selectedBlock.GetValue().Equals(3))) {
				if (temp.Month.Equals(2) && _selectedBlock.GetValue().Equals(3)) {
					SetEndDate(temp, upOrDown);
				} else SetEndDateDelayed(temp, upOrDown);
			} else SetEndDate(temp, upOrDown);
		}

		/// <summary>
		/// check whether the proposed input has more than one significant digit
		/// </summary>
		/// <returns></returns>
		private bool HasMultipleDigits() {
			// Counts digits of the proposed input, ignoring one leading zero: "012" gives 2 and
			// returns true, "01" gives 1 and returns false, and no input gives 0.
			int cnt = 0;
			if (_selectedBlock._proposed != null) {
				cnt = _selectedBlock._proposed.StartsWith("0") ? _selectedBlock._proposed.Length - 1 : _selectedBlock._proposed.Length;
			}
			return cnt > 1;
		}

		/// <summary>
		/// Show the pending date while the input is shorter than the pattern
		/// </summary>
		/// <returns></returns>
		private bool ShowPendingDate(HsTextBox textBox, DateTime value) {
			// Compares the typed length with the pattern length; for "MM", a single typed digit
			// (length 1 < 2) is shown as pending and reported as handled.
			if (_selectedBlock._proposed.Length < _selectedBlock.Pattern.Length) {
				ShowDate(textBox, value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Write the date to the text box keeping the caret position
		/// </summary>
		private void ShowDate(HsTextBox textBox, DateTime value) {
			// Setting Text would move the caret, so its position is saved first and restored after
			// the new text is written.
			string dateFormat = GetParsableFormat(DatePicker.Format);
			UndoCount = textBox.SelectionStart;
			textBox.Text = value.ToString(dateFormat);
			textBox.SelectionStart = UndoCount;
		}

		/// <summary>
		/// Get date parsable foramt
		/// </summary>
		/// <param name="pickerFormat"></param>
		/// <returns></returns>
		private string GetParsableFormat(DateTimePickerFormat pickerFormat) {
			// Maps the picker format to a .NET format string: "F" full date and time, "d" short
			// date, "T" long time, or the custom format, falling back to "F" when it is empty.
			var result = "F";
			switch (pickerFormat) {
				case DateTimePickerFormat.Long:
					result = "F";
					break;
				case DateTimePickerFormat.Short:
					result = "d";
					break;
				case DateTimePickerFormat.Time:
					result = "T";
					break;
				case DateTimePickerFormat.Custom:
					if (string.IsNullOrEmpty(DatePicker.CustomFormat)) result = "F";
					else result = DatePicker.CustomFormat;
					break;
				default:
					result = "F";
					break;
			}
			return result;
		}

		/// <summary>
		/// Show the new start date and apply it after a delay
		/// </summary>
		/// <param name="newValue"></param>
		/// <param name="upDown"></param>
		private void SetStartDateDelayed(DateTime newValue, bool upDown) {
			// The new date is visible at once, while StartDate is assigned only when the selected
			// block's delay timer runs the action.
			ShowDate(DatePicker._textBoxLeft, newValue);
			_selectedBlock.GetDelayTimer().RunDelayAction(() => {
				DatePicker.StartDate = newValue;
				if (upDown) OnNeglectProposed();
				UpdateTextBox(TextBoxFlag.Left);
			});
		}

		/// <summary>
		/// Apply the new start date
		/// </summary>
		internal void SetStartDate(DateTime newValue, bool upDown) {
			// Skips the assignment when the value is unchanged; a step then raises
			// NeglectProposed, and the left box is always re-rendered.
			if (!newValue.Equals(DatePicker.StartDate)) DatePicker.StartDate = newValue;
			if (upDown) OnNeglectProposed();
			UpdateTextBox(TextBoxFlag.Left);
		}

		/// <summary>
		/// Show the new end date and apply it after a delay
		/// </summary>
		/// <param name="newValue"></param>
		/// <param name="upDown"></param>
		private void SetEndDateDelayed(DateTime newValue, bool upDown) {
			ShowDate(DatePicker._textBoxRight, newValue);
			_selectedBlock.GetDelayTimer().RunDelayAction(() => {
				// Re-checks equality inside the delayed action, because EndDate may have changed
				// before the action runs.
				if (!newValue.Equals(DatePicker.EndDate))
					DatePicker.EndDate = newValue;
				if (upDown) OnNeglectProposed();
				UpdateTextBox(TextBoxFlag.Right);
			});
		}

		/// <summary>
		/// Apply the new end date
		/// </summary>
		internal void SetEndDate(DateTime newValue, bool upDown) {
			if (!newValue.Equals(DatePicker.EndDate)) DatePicker.EndDate = newValue;
			if (upDown) OnNeglectProposed();
			UpdateTextBox(TextBoxFlag.Right);
		}

		/// <summary>
		/// right key hook
		/// </summary>
		internal void Right(TextBoxFlag flag) {
			// Before leaving a month block with custom dates enabled, two-digit years are expanded
			// so the range is not stored as year 1 to 99.
			if (DatePicker.IsApplyCustomDate && _selectedBlock.Pattern.Contains("M"))
				ChangeZeroDate(flag);
			if (flag == TextBoxFlag.Left) ClampDates(flag);
			if (Selectedkey + 1 < Blocks.Count) {
				SelecetdIndexChanged(Selectedkey + 1, flag);
			} else {
				if (flag == TextBoxFlag.Left) {
					DatePicker._textBoxRight.Focus();
					// At the last block of the left box, Right moves focus to the right box and
					// selects its first block, assuming that block starts at text position 0.
					DatePicker._textBoxRight.Select(0, Blocks[0].Length);
					_selectedBlock = Blocks[0];
					Selectedkey = 0;
				}
			}
		}

		/// <summary>
		/// left key hook
		/// </summary>
		internal void Left(TextBoxFlag flag) {
			// Only the left box clamps here; the right box moves without clamping.
			if (flag == TextBoxFlag.Left) ClampDates(flag);
			if (Selectedkey > 0) {
				SelecetdIndexChanged(Selectedkey - 1, flag);
			} else {
				if (flag == TextBoxFlag.Right) {
					DatePicker._textBoxLeft.Focus();
					// At the first block of the right box, Left moves focus to the left box and
					// selects the final Length characters of its text as the last block.
					DatePicker._textBoxLeft.Select(DatePicker._textBoxLeft.Text.Length - Blocks[Blocks.Count - 1].Length, Blocks[Blocks.Count - 1].Length);
					_selectedBlock = Blocks[Blocks.Count - 1];
					Selectedkey = Blocks.Count - 1;
				}
			}
		}

		/// <summary>
		/// Keep the dates within the minimum and maximum dates
		/// </summary>
		/// <param name="flag"></param>
		private void ClampDates(TextBoxFlag flag) {
			if (flag == TextBoxFlag.Left) {
				// Start is pulled into the MinDate to MaxDate range; when it exceeds MaxDate both
				// ends are set to MaxDate, and then End is raised to Start so that Start never
				// follows End.
				if (DatePicker.MinDate != null) if (DatePicker.StartDate < DatePicker.MinDate) DatePicker.StartDate = DatePicker.MinDate.Value;
				if (DatePicker.MaxDate != null) if (DatePicker.StartDate > DatePicker.MaxDate) {
					DatePicker.StartDate = DatePicker.MaxDate.Value;
					DatePicker.EndDate = DatePicker.MaxDate.Value;
				}
				if (DatePicker.EndDate < DatePicker.StartDate) DatePicker.EndDate = DatePicker.StartDate;
			}
			if (flag == TextBoxFlag.Right) {
				// Mirror of the left case: End is kept in range, both ends move to MinDate when
				// End is too early, and Start is lowered to End last.
				if (DatePicker.MinDate != null) if (DatePicker.EndDate < DatePicker.MinDate) {
					DatePicker.EndDate = DatePicker.MinDate.Value;
					DatePicker.StartDate = DatePicker.MinDate.Value;
				}
				if (DatePicker.MaxDate != null) if (DatePicker.EndDate > DatePicker.MaxDate) DatePicker.EndDate = DatePicker.MaxDate.Value;
				if (DatePicker.StartDate > DatePicker.EndDate) DatePicker.StartDate = DatePicker.EndDate;

			}
		}

		/// <summary>
		/// Expand two-digit years by adding 2000
		/// </summary>
		/// <param name="flag"></param>
		private void ChangeZeroDate(TextBoxFlag flag) {
			if (flag == TextBoxFlag.Left) {
				// Years 1 to 99 get 2000 added, so year 24 becomes 2024; years from 100 upward are
				// unchanged.
				if (DatePicker.StartDate.Year > 0 && DatePicker.StartDate.Year < 100) {
					DatePicker.StartDate = DatePicker.StartDate.AddYears(2000);
				}
			}
			if (flag == TextBoxFlag.Right) {
				if (DatePicker.EndDate.Year > 0 && DatePicker.EndDate.Year < 100) {
					DatePicker.EndDate = DatePicker.EndDate.AddYears(2000);
				}
			}
		}

		#region  Undo~~

		/// <summary>
		/// Lost focus event hook
		/// </summary>
		void DatePicker_LostFocus(object sender, RoutedEventArgs e) {
			// Losing focus drops any provisional block input through the same event used when
			// switching blocks.
			OnNeglectProposed();
		}

		/// <summary>
		/// Raises the NeglectProposed event.
		/// </summary>
		public void OnNeglectProposed() {
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot cause a null invocation.
			EventHandler handler = NeglectProposed;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion Undo~~

		/// <summary>
		/// Changes the select block.
		/// </summary>
		internal void SelectBlockAtRightCaret() {
			foreach (var block in Blocks) {
				// The block span check includes the end position, so a caret just after a block
				// selects it. With "2024/05/10", caret 4 selects the year, while caret 5 skips the
				// year and selects the month.
				if (block.Index <= DatePicker._textBoxRight.SelectionStart && !(block.Index + block.Length < DatePicker._textBoxRight.SelectionStart)) {
					SelecetdIndexChanged(block, TextBoxFlag.Right);
					return;
				}
			}
			// With no block under the caret, the last block starting before it is chosen, or the
			// first block when none does.
			var lastBlock = Blocks.Where(t => t.Index < DatePicker._textBoxRight.SelectionStart).LastOrDefault();
			if (lastBlock == null) SelecetdIndexChanged(0, TextBoxFlag.Right);
			else SelecetdIndexChanged(lastBlock, TextBoxFlag.Right);
		}

		/// <summary>
		/// Changes the select block.
		/// </summary>
		internal void SelectBlockAtLeftCaret() {
			foreach (var block in Blocks) {
				if (block.Index <= DatePicker._textBoxLeft.SelectionStart && !(block.Index + block.Length < DatePicker._textBoxLeft.SelectionStart)) {
					SelecetdIndexChanged(block, TextBoxFlag.Left);
					// Only a direct hit in the left box clamps the dates; the fallback selection
					// below does not.
					ClampDates(TextBoxFlag.Left);
					return;
				}
			}
			var lastBlock = Blocks.Where(t => t.Index < DatePicker._textBoxLeft.SelectionStart).LastOrDefault();
			if (lastBlock == null) SelecetdIndexChanged(0, TextBoxFlag.Left);
			else SelecetdIndexChanged(lastBlock, TextBoxFlag.Left);
		}

		/// <summary>
		/// Call on selected block changed
		/// </summary>
		void SelecetdIndexChanged(int index, TextBoxFlag flag) {
			// Indexes beyond the block list are ignored, so moving past the end leaves the
			// selection as it is.
			if (Blocks.Count > index) {
				if (flag == TextBoxFlag.Left) SelecetdIndexChanged(Blocks[index], TextBoxFlag.Left);
				if (flag == TextBoxFlag.Right) SelecetdIndexChanged(Blocks[index], TextBoxFlag.Right);
			}
		}

		/// <summary>
		/// Call on selected block changed
		/// </summary>
		/// <param name="targetBlock"></param>
		void SelecetdIndexChanged(RangeBlock targetBlock, TextBoxFlag flag) {
			// Leaving a block that holds partial input for one with a different pattern commits
			// that input first. Pattern is still empty on the first selection, so nothing is
			// committed then.
			if (Pattern != "" && Pattern != targetBlock.Pattern && _selectedBlock._proposed != null) {
				Pattern = targetBlock.Pattern;
				if (flag == TextBoxFlag.Left) {
					// The value is applied to the internal start value rather than StartDate.
					// Years are then expanded, the start is capped at the end, and the range is
					// clamped.
					var val = _selectedBlock.AddToDate(DatePicker.StartInternalValue, _selectedBlock.GetValue(), false);
					DatePicker.StartDate = val;
					ChangeZeroDate(flag);
					if (DatePicker.EndDate < val) DatePicker.StartDate = DatePicker.EndDate;
					ClampDates(flag);
				}
				if (flag == TextBoxFlag.Right) {
					var val = _selectedBlock.AddToDate(DatePicker.EndInternalValue, _selectedBlock.GetValue(), false);
					DatePicker.EndDate = val;
					ChangeZeroDate(flag);
					// For the right box the end is raised to the start instead, keeping the range
					// ordered.
					if (DatePicker.StartDate > DatePicker.EndDate) DatePicker.EndDate = DatePicker.StartDate;
					ClampDates(flag);
				}
			} else {
				Pattern = targetBlock.Pattern;
			}
			// Any change of block releases provisional input through NeglectProposed before the
			// new block becomes current.
			if (_selectedBlock != targetBlock) OnNeglectProposed();
			Selectedkey = Blocks.IndexOf(targetBlock);
			_selectedBlock = targetBlock;
			// The target block's characters are selected in the matching text box so the next key
			// replaces them.
			if (flag == TextBoxFlag.Left) DatePicker._textBoxLeft.Select(targetBlock.Index, targetBlock.Length);
			if (flag == TextBoxFlag.Right) DatePicker._textBoxRight.Select(targetBlock.Index, targetBlock.Length);
		}
	}
}
