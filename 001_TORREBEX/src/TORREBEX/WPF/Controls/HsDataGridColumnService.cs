using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
// ReSharper disable PossibleInvalidOperationException

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// <see cref="DataGridColumn"/>のフィルター動作に関する添付プロパティです。
    /// </summary>
    public class HsDataGridColumnService
    {
        /// <summary>
        /// <see cref="DataGridColumn"/>に対してフィルター機能を有効化するかのアタッチドプロパティ。
        /// </summary>
        public static readonly DependencyProperty EnableFilterProperty = DependencyProperty.RegisterAttached(
            "EnableFilter",
            typeof(bool),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        /// <summary>
        /// FilterPath defaults to an empty string rather than null, and it is inherited like
        /// EnableFilter.
        /// </summary>
        public static readonly DependencyProperty FilterPathProperty = DependencyProperty.RegisterAttached(
            "FilterPath",
            typeof(string),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                string.Empty,
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        public static readonly DependencyProperty FilterDisplayConverterProperty = DependencyProperty.RegisterAttached(
            "FilterDisplayConverter",
            typeof(IValueConverter),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                default(IValueConverter),
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        /// <summary>
        /// This is the parameter handed to FilterDisplayConverter. It is registered with the same
        /// inheritance and callback as the converter.
        /// </summary>
        public static readonly DependencyProperty FilterDisplayConverterParamterProperty = DependencyProperty.RegisterAttached(
            "FilterDisplayConverterParamter",
            typeof(object),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                default(object),
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        /// <summary>
        /// 指定した列にフィルター条件があるかを示すアタッチドプロパティ。
        /// </summary>
        /// <remarks>
        /// このプロパティは読み取り専用です。
        /// </remarks>
        public static readonly DependencyPropertyKey HasFilterConditionsProperty = DependencyProperty.RegisterAttachedReadOnly(
                "HasFilterConditions",
                typeof(bool),
                typeof(HsDataGridColumnService),
                new FrameworkPropertyMetadata(
                    false,
                    OnFilterStyleChanged));

        /// <summary>
        /// The search filter flag is separate from EnableFilter. Its default is false.
        /// </summary>
        public static readonly DependencyProperty EnableSearchFilterProperty = DependencyProperty.RegisterAttached(
            "EnableSearchFilter",
            typeof(bool),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                default(bool),
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        /// <summary>
        /// The direct search filter flag is independent of the other two flags. Its default is
        /// false.
        /// </summary>
        public static readonly DependencyProperty EnableDirectSearchFilterProperty = DependencyProperty.RegisterAttached(
            "EnableDirectSearchFilter",
            typeof(bool),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                default(bool),
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        /// <summary>
        /// ColumnManage上で列を表示するか否かを示すアタッチドプロパティ。既定値はtrueです。
        /// </summary>
        public static readonly DependencyProperty IsVisibilityInColunmManagerProperty = DependencyProperty.RegisterAttached(
            "IsVisibilityInColunmManager",
            typeof(bool),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(true)
        );

        /// <summary>
        /// <see cref="EnableFilterProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static bool GetEnableFilter(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableFilterProperty);
        }

        /// <summary>
        /// <see cref="EnableFilterProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetEnableFilter(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableFilterProperty, value);
        }

        /// <summary>
        /// <see cref="FilterPathProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static string GetFilterPath(DependencyObject obj)
        {
            return (string)obj.GetValue(FilterPathProperty);
        }

        /// <summary>
        /// <see cref="FilterPathProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetFilterPath(DependencyObject obj, string value)
        {
            obj.SetValue(FilterPathProperty, value);
        }

        /// <summary>
        /// <see cref="FilterDisplayConverterProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static IValueConverter GetFilterDisplayConverter(DependencyObject obj)
        {
            return (IValueConverter)obj.GetValue(FilterDisplayConverterProperty);
        }

        /// <summary>
        /// <see cref="FilterDisplayConverterProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetFilterDisplayConverter(DependencyObject obj, IValueConverter value)
        {
            obj.SetValue(FilterDisplayConverterProperty, value);
        }

        /// <summary>
        /// <see cref="FilterDisplayConverterParamterProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static object GetFilterDisplayConverterParamter(DependencyObject obj)
        {
            return (object)obj.GetValue(FilterDisplayConverterParamterProperty);
        }

        /// <summary>
        /// <see cref="FilterDisplayConverterParamterProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetFilterDisplayConverterParamter(DependencyObject obj, object value)
        {
            obj.SetValue(FilterDisplayConverterParamterProperty, value);
        }

        /// <summary>
        /// <see cref="HasFilterConditionsProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static bool GetHasFilterConditions(DependencyObject obj)
        {
            // The read-only property is read through the key's DependencyProperty. Reading it
            // works from anywhere, but writing it requires the key.
            return (bool)obj.GetValue(HasFilterConditionsProperty.DependencyProperty);
        }

        /// <summary>
        /// <see cref="HasFilterConditionsProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        internal static void SetHasFilterConditions(DependencyObject obj, bool value)
        {
            // Writing requires the key, so only this assembly can change the value.
            obj.SetValue(HasFilterConditionsProperty, value);
        }

        /// <summary>
        /// <see cref="EnableSearchFilterProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static bool GetEnableSearchFilter(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableSearchFilterProperty);
        }

        /// <summary>
        /// <see cref="EnableSearchFilterProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetEnableSearchFilter(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableSearchFilterProperty, value);
        }

        /// <summary>
        /// <see cref="EnableDirectSearchFilterProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static bool GetEnableDirectSearchFilter(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableDirectSearchFilterProperty);
        }

        /// <summary>
        /// <see cref="EnableDirectSearchFilterProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetEnableDirectSearchFilter(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableDirectSearchFilterProperty, value);
        }

        /// <summary>
        /// <see cref="IsVisibilityInColunmManagerProperty"/>の値を取得します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <returns>取得した値。</returns>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static bool GetIsVisibilityInColunmManager(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsVisibilityInColunmManagerProperty);
        }

        /// <summary>
        /// <see cref="IsVisibilityInColunmManagerProperty"/>の値を設定します。
        /// </summary>
        /// <param name="obj">設定する<see cref="DependencyObject"/>。</param>
        /// <param name="value">設定する値。</param>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        public static void SetIsVisibilityInColunmManager(DependencyObject obj, bool value)
        {
            obj.SetValue(IsVisibilityInColunmManagerProperty, value);
        }

        /// <summary>
        /// This is the shared change callback for the filter properties. It is currently empty, so
        /// changing any of those properties has no side effect here.
        /// </summary>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        static void OnFilterStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }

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
