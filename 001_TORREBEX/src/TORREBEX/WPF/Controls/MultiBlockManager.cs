using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public class MultiBlockManager
    {
        internal HsMultiDatePicker DatePicker;
        private List<MultiBlock> _blocks;
        private string _template;
        public MultiBlock _selectedBlock;
        private int _previretIndex;
        private double _maxInterval;

        public event EventHandler NeglectProposed;

        /// <summary>
        /// The format is scanned and zeroed during construction, so _template no longer holds the
        /// original format afterwards.
        /// </summary>
        public MultiBlockManager(HsMultiDatePicker dameer, string format, double maxInterval, DefaultBlock defaultBlock)
        {
            DatePicker = dameer;
            _template = format;
            _maxInterval = maxInterval;

            // Losing focus raises NeglectProposed, so a partly typed segment value is dropped
            // instead of carried over.
            DatePicker.LostFocus += OnLostFocus;

            _blocks = new List<MultiBlock>();

            InitializeBlocks(defaultBlock);
        }

        /// <summary>
        /// The order of this array is significant, because GetJapaneseBlock consumes matched text
        /// in this order.
        /// </summary>
        private string[] keywords1 = { "HH", "hh", "mm", "ss", "{bf", "nbf}", "{af", "na}", "MM", "dd", "yyyy", "yy", "EE", "DD", "NN", "HHAA", "HHAAa", "AA", "hhAA", "hhAAa" };
        private string[] keywords2 = { "HH", "hh", "mm", "ss", "{bf", "nbf}", "{af", "na}", "MM", "dd", "yyyy", "yy" };

        private void InitializeBlocks(DefaultBlock defaultBlock)
        {
            foreach (var keyword in keywords1) _blocks.AddRange(GetJapaneseBlock(keyword));

            // Blocks are created keyword by keyword. Sorting them by position makes list order
            // match left-to-right text order, which the default selection and the stored index
            // rely on.
            _blocks = _blocks.OrderBy(n => n.Index).ToList();

            foreach (var block in _blocks)
            {
                // Every block shares the same timeout, taken from the constructor argument.
                block.TimeoutSeconds = _maxInterval;
            }

            // The default picks the first, second or third segment by position. The format must
            // therefore yield at least three blocks for Day, two for Month and one otherwise, or
            // the indexer throws.
            if (defaultBlock == DefaultBlock.Day) _selectedBlock = _blocks[2];
            else if (defaultBlock == DefaultBlock.Month) _selectedBlock = _blocks[1];
            else _selectedBlock = _blocks[0];
        }

        internal void RefreshText(TextBoxFlag flag)
        {
            int count = 0;
            // The builder starts from the last rendered text, or from the zeroed format on the
            // first call. Each block overwrites its own span in it. count is shared by reference
            // across all blocks in sorted order.
            StringBuilder sb = new StringBuilder(_template);
            foreach (MultiBlock block in _blocks) block.ReplaceInBuilder(ref count, sb, flag);

            if (flag == TextBoxFlag.Left)
            {
                if (DatePicker._textBoxLeft != null)
                {
                    // The rendered text becomes the new template, so the next refresh edits the
                    // current text rather than the format. This happens only when the matching
                    // text box exists. Otherwise the template keeps its previous content.
                    DatePicker._textBoxLeft.Text = _template = sb.ToString();
                }
            }

            if (flag == TextBoxFlag.Right)
            {
                if (DatePicker._textBoxRight != null)
                {
                    DatePicker._textBoxRight.Text = _template = sb.ToString();
                }
            }
            // Selection handling runs after the text is written, so the selection range applies to
            // the new text.
            WritePostProcess(_selectedBlock, flag);
        }

        private List<MultiBlock> GetJapaneseBlock(string name)
        {
            List<MultiBlock> block = new List<MultiBlock>();
            int index = -1;

            // The search restarts one character after the previous hit, so every occurrence of the
            // keyword becomes its own block. Overlapping occurrences are included. If there is no
            // hit, the list is empty.
            while ((index = _template.IndexOf(name, index + 1)) > -1)
            {
                block.Add(new MultiBlock(this, name,  index));
            }

            // Each keyword is overwritten with zeros of the same length, so the indexes already
            // recorded stay valid. A keyword processed earlier claims its characters first. For
            // example, "yyyy/MM/dd" becomes "0000/MM/dd" after "yyyy", so "yy" finds nothing
            // inside it. A later, longer keyword that contains an earlier one is therefore matched
            // against the zeroed text.
            _template = _template.Replace(name, 0.ToString().PadRight(name.Length, '0'));

            return block;
        }

        private string pre = "";

        private void WritePostProcess(MultiBlock writeciated, TextBoxFlag flag)
        {

            // A pending proposed value is committed only when the selection moves to a block with
            // a different pattern. On the first call pre is empty, so nothing is committed and
            // only the pattern is recorded. The proposal is applied to the start date for the left
            // box and to the end date for the right box.
            if (pre != "" && pre != writeciated.Pattern && _selectedBlock._proposed != null)
            {
                // The pattern is recorded before the date is shifted, so the same pattern does not
                // trigger a second commit.
                pre = writeciated.Pattern;
                if (flag == TextBoxFlag.Left)
                {
                    DateTime a = _selectedBlock.ShiftDate(DatePicker.StartInternalValue, _selectedBlock.ParseProposed(), false);
                    DatePicker.StartDate = a;
                }

                if (flag == TextBoxFlag.Right)
                {
                    DateTime a = _selectedBlock.ShiftDate(DatePicker.EndInternalValue, _selectedBlock.ParseProposed(), false);
                    DatePicker.EndDate = a;
                }
            }
            else pre = writeciated.Pattern;
            

            // This runs before _selectedBlock is reassigned, so it detects a change of block. Any
            // proposal left on the old block is then discarded.
            if (_selectedBlock != writeciated) OnNeglectProposed();
            // The position of the newly selected block is kept alongside the block itself.
            _previretIndex = _blocks.IndexOf(writeciated);
            _selectedBlock = writeciated;

            // Highlighting the block's span lets the next keystroke replace exactly that segment.
            if (flag == TextBoxFlag.Left) DatePicker._textBoxLeft.Select(writeciated.Index, writeciated.Length);

            if (flag == TextBoxFlag.Right) DatePicker._textBoxRight.Select(writeciated.Index, writeciated.Length);
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            OnNeglectProposed();

        }

        public void OnNeglectProposed()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call does not cause a null invocation.
            var handler = this.NeglectProposed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

    }
}
