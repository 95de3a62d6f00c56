/*
 * A WPF drop-down time picker that keeps its value as a colon-separated string in TimeValue and
 * offers two-digit hour, minute and second lists in a popup. Picking an item while the popup is
 * open rewrites the matching part of TimeValue. A TimeValue set from outside goes the other way,
 * through SetTimeValuePart, to reselect the lists. OlEstimatedTime stops those two paths from
 * feeding each other. While the popup is open, a mouse hook closes it on clicks that land outside
 * both the control and the popup, and the hook is removed again on close. HasValidationError is
 * recomputed from TimeValue when the template is applied, on lost focus, on popup open and close,
 * and on each hooked mouse input.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MouseHooking;
using MouseInputModel;
using Notifications;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 表示一个时间选择控件，该控件可设置时间。
    /// </summary>
    public class HsTimePicker : System.Windows.Controls.Control
    {
        /// <summary>
        /// Filled once by InitTimePicker in the constructor, before any template exists. Hours are
        /// "00".."23" and minutes and seconds are "00".."59", each followed by five empty strings.
        /// The same collections are used both as list sources and as the set of valid parts in
        /// IsValidTime.
        /// </summary>
        private ObservableCollection<string> ObservableCollectionHour;
        private ObservableCollection<string> ObservableCollectionMinute;
        private ObservableCollection<string> ObservableCollectionSecond;
        /// <summary>
        /// Both popups come from template parts. If the template lacks a part, GetTemplatePart puts
        /// a new, unattached Popup here instead.
        /// </summary>
        private Popup PopupPanelTimePicker; private Popup validationPopup;
        private ToggleButton ToggleButtonArrow;
        private HsTextBox HsTextBoxTimePicker;
        private HsListBox HsListBoxPanelListHour;
        private HsListBox HsListBoxPanelListMinute;
        private HsListBox HsListBoxPanelListSecond;
        /// <summary>
        /// The last string the list handlers composed and wrote into TimeValue.
        /// OnTimeValuePropertyChanged compares each new value against it to tell a list-driven
        /// change from an outside one.
        /// </summary>
        private string OlEstimatedTime = string.Empty;
        /// <summary>
        /// Values are split on peshm but composed with units, so both must be the same character,
        /// or a composed value would no longer split back into its parts.
        /// </summary>
        private string[] units = { ":", ":" };
        private char peshm = ':';
        /// <summary>
        /// Non-null only between TimePickerPopup_Opened and TimePickerPopup_Closed; Closed
        /// uninstalls it and clears it so the next open builds a fresh hook.
        /// </summary>
        private MouseHook mouseHook;

        /// <summary>
        /// These brush properties are registered as attached properties but are read and written
        /// here through instance CLR wrappers. Each default is a solid brush built from an ARGB hex
        /// string.
        /// </summary>
        public static readonly DependencyProperty TimePickerForegroundProperty = DependencyProperty.RegisterAttached(
           "TimePickerForeground", typeof(Brush), typeof(HsTimePicker),
           new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF000000"))));

        public static readonly DependencyProperty TimePickerBorderBrushProperty = DependencyProperty.RegisterAttached(
            "TimePickerBorderBrush", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDADADA"))));

        public static readonly DependencyProperty TimePickerBackgroundProperty = DependencyProperty.RegisterAttached(
            "TimePickerBackground", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"))));

        public static readonly DependencyProperty TimePickerBtnBackgroundProperty = DependencyProperty.RegisterAttached(
            "TimePickerBtnBackground", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"))));

        public static readonly DependencyProperty TimePickerBtnForegroundProperty = DependencyProperty.RegisterAttached(
           "TimePickerBtnForeground", typeof(Brush), typeof(HsTimePicker),
           new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF000000"))));

        public static readonly DependencyProperty TimePickerFocusedBorderBrushProperty = DependencyProperty.RegisterAttached(
            "TimePickerFocusedBorderBrush", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3399FF"))));

        public static readonly DependencyProperty TimePickerMouseOverBorderBrushProperty = DependencyProperty.RegisterAttached(
            "TimePickerMouseOverBorderBrush", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3399FF"))));

        public static readonly DependencyProperty TimePopupBorderBrushProperty = DependencyProperty.RegisterAttached(
            "TimePopupBorderBrush", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"))));

        public static readonly DependencyProperty TimePopupBorderThicknessProperty = DependencyProperty.RegisterAttached(
            "TimePopupBorderThickness", typeof(Thickness), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new Thickness(1)));

        public static readonly DependencyProperty TimePopupBackgroundProperty = DependencyProperty.RegisterAttached(
            "TimePopupBackground", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"))));

        public static readonly DependencyProperty TimePopupItemMouseOverBackgroundProperty = DependencyProperty.RegisterAttached(
            "TimePopupItemMouseOverBackground", typeof(Brush), typeof(HsTimePicker),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3399FF"))));

        /// <summary>
        /// Unlike the brush and thickness properties above, this one is registered as an ordinary
        /// dependency property.
        /// </summary>
        public static readonly DependencyProperty TimePopupCornerRadiusProperty = DependencyProperty.Register(
            "TimePopupCornerRadius", typeof(CornerRadius), typeof(HsTimePicker),
            new UIPropertyMetadata(new CornerRadius(3)));

        public static readonly DependencyProperty BtnArrowContentTemplateProperty = DependencyProperty.Register(
           "BtnArrowContentTemplate", typeof(DataTemplate), typeof(HsTimePicker),
           new FrameworkPropertyMetadata(null));

        /// <summary>
        /// OnApplyTemplate reads this once to decide whether the seconds list gets its handlers or
        /// is collapsed. The selection handlers and IsValidTime read it again on each call.
        /// </summary>
        public static readonly DependencyProperty TimeModeProperty = DependencyProperty.Register(
           "TimeMode", typeof(TimeModeEnum), typeof(HsTimePicker),
           new FrameworkPropertyMetadata(TimeModeEnum.Long));

        /// <summary>
        /// The key is public, but the CLR setter is private, and IsValidTime is the only code here
        /// that writes the flag.
        /// </summary>
        public static readonly DependencyPropertyKey HasValidationErrorProperty = DependencyProperty.RegisterReadOnly(
           "HasValidationError", typeof(bool), typeof(HsTimePicker),
           new PropertyMetadata(false));

        /// <summary>
        /// Binds two-way by default and pushes to the source on every change. Coercion turns null
        /// into an empty string, so the change callback can call ToString on NewValue.
        /// </summary>
        public static readonly DependencyProperty TimeValueProperty = DependencyProperty.Register(
           "TimeValue", typeof(string), typeof(HsTimePicker),
           new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTimeValuePropertyChanged, OnTimeValuePropertyCoerce, true, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Bubbles, so handlers on ancestors also see each TimeValue change.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HsTimePicker));

        /// <summary>
        /// 初始化
        /// </summary>
        static HsTimePicker()
        {
            // Points the default style key at this type, so the theme style for HsTimePicker
            // supplies the template that OnApplyTemplate searches for parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsTimePicker), new FrameworkPropertyMetadata(typeof(HsTimePicker)));
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public HsTimePicker()
        {
            // The list fields start as detached HsListBox instances so they are non-null before
            // the template is applied. OnApplyTemplate replaces them with the template's lists.
            this.ObservableCollectionHour = new ObservableCollection<string>();
            this.ObservableCollectionMinute = new ObservableCollection<string>();
            this.ObservableCollectionSecond = new ObservableCollection<string>();
            this.PopupPanelTimePicker = null;
            this.validationPopup = null;
            this.ToggleButtonArrow = null;
            this.HsTextBoxTimePicker = null;
            this.HsListBoxPanelListHour = new HsListBox();
            this.HsListBoxPanelListMinute = new HsListBox();
            this.HsListBoxPanelListSecond = new HsListBox();
            this.mouseHook = null;

            // Filling the item collections here means they are complete before any list binds to
            // them as ItemsSource.
            this.InitTimePicker();
            this.Loaded += new RoutedEventHandler(Hs_TimePicker_Loaded);
            // LostFocus is a bubbling routed event, so focus leaving the inner text box also
            // reruns validation.
            this.LostFocus += new RoutedEventHandler(Hs_TimePicker_LostFocus);
        }

        #region 对外可访问的属性

        /// <summary>
        /// 获取或设置时间选择控件的前景色。
        /// </summary>
        [Description("获取或设置时间选择控件的前景色。"), Browsable(true)]
        public Brush TimePickerForeground
        {
            get { return (Brush)GetValue(TimePickerForegroundProperty); }
            set { SetValue(TimePickerForegroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择控件的边框颜色。
        /// </summary>
        [Description("获取或设置时间选择控件的边框颜色。"), Browsable(true)]
        public Brush TimePickerBorderBrush
        {
            get { return (Brush)GetValue(TimePickerBorderBrushProperty); }
            set { SetValue(TimePickerBorderBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择控件的背景色。
        /// </summary>
        [Description("获取或设置时间选择控件的背景色。"), Browsable(true)]
        public Brush TimePickerBackground
        {
            get { return (Brush)GetValue(TimePickerBackgroundProperty); }
            set { SetValue(TimePickerBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择按钮的背景色。
        /// </summary>
        [Description("获取或设置时间选择按钮的背景色。"), Browsable(true)]
        public Brush TimePickerBtnBackground
        {
            get { return (Brush)GetValue(TimePickerBtnBackgroundProperty); }
            set { SetValue(TimePickerBtnBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择按钮的前景色。
        /// </summary>
        [Description("获取或设置时间选择按钮的前景色。"), Browsable(true)]
        public Brush TimePickerBtnForeground
        {
            get { return (Brush)GetValue(TimePickerBtnForegroundProperty); }
            set { SetValue(TimePickerBtnForegroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择控件获取焦点后的边框颜色。
        /// </summary>
        [Description("获取或设置时间选择控件获取焦点后的边框颜色。"), Browsable(true)]
        public Brush TimePickerFocusedBorderBrush
        {
            get { return (Brush)GetValue(TimePickerFocusedBorderBrushProperty); }
            set { SetValue(TimePickerFocusedBorderBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择控件鼠标移动上去的边框颜色。
        /// </summary>
        [Description("获取或设置时间选择控件鼠标移动上去的边框颜色。"), Browsable(true)]
        public Brush TimePickerMouseOverBorderBrush
        {
            get { return (Brush)GetValue(TimePickerMouseOverBorderBrushProperty); }
            set { SetValue(TimePickerMouseOverBorderBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择下拉框的边框颜色。
        /// </summary>
        [Description("获取或设置时间选择下拉框的边框颜色。"), Browsable(true)]
        public Brush TimePopupBorderBrush
        {
            get { return (Brush)GetValue(TimePopupBorderBrushProperty); }
            set { SetValue(TimePopupBorderBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择下拉框的边宽。
        /// </summary>
        [Description("获取或设置时间选择下拉框的边宽。"), Browsable(true)]
        public Thickness TimePopupBorderThickness
        {
            get { return (Thickness)GetValue(TimePopupBorderThicknessProperty); }
            set { SetValue(TimePopupBorderThicknessProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择下拉框的背景色。
        /// </summary>
        [Description("获取或设置时间选择下拉框的背景色。"), Browsable(true)]
        public Brush TimePopupBackground
        {
            get { return (Brush)GetValue(TimePopupBackgroundProperty); }
            set { SetValue(TimePopupBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择下拉项鼠标移动上去的背景色。
        /// </summary>
        [Description("获取或设置时间选择下拉项鼠标移动上去的背景色。"), Browsable(true)]
        public Brush TimePopupItemMouseOverBackground
        {
            get { return (Brush)GetValue(TimePopupItemMouseOverBackgroundProperty); }
            set { SetValue(TimePopupItemMouseOverBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间选择下拉框的角到圆的程度。
        /// </summary>
        [Description("获取或设置时间选择下拉框的角到圆的程度。")]
        public CornerRadius TimePopupCornerRadius
        {
            get { return (CornerRadius)GetValue(TimePopupCornerRadiusProperty); }
            set { SetValue(TimePopupCornerRadiusProperty, value); }
        }

        /// <summary>
        /// 获取或设置下拉按钮内容模板
        /// </summary>
        [Description("获取或设置下拉按钮内容模板"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public DataTemplate BtnArrowContentTemplate
        {
            get { return (DataTemplate)GetValue(BtnArrowContentTemplateProperty); }
            set { SetValue(BtnArrowContentTemplateProperty, value); }
        }

        /// <summary>
        /// 获取或设置时间格式。
        /// </summary>
        [Description("获取或设置时间格式。")]
        public TimeModeEnum TimeMode
        {
            get { return (TimeModeEnum)GetValue(TimeModeProperty); }
            set { SetValue(TimeModeProperty, value); }
        }

        /// <summary>
        /// 获取一个值指示是否验证失败。
        /// </summary>
        [Description("获取一个值指示是否验证失败。")]
        public bool HasValidationError
        {
            // Read through the key's DependencyProperty, because only the key can write the value.
            get { return (bool)GetValue(HasValidationErrorProperty.DependencyProperty); }
            private set { SetValue(HasValidationErrorProperty, value); }
        }

        /// <summary>
        /// 获取或设置一个指示此元素的值。
        /// </summary>
        [Description("获取或设置一个指示此元素的值。"), Category("Corvell")]
        public string TimeValue
        {
            get { return (string)GetValue(TimeValueProperty); }
            set { SetValue(TimeValueProperty, value); }
        }
        #endregion

        private static void OnTimeValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is never null here because OnTimeValuePropertyCoerce maps null to an empty
            // string.
            HsTimePicker picker = d as HsTimePicker;
            // OlEstimatedTime holds the last value the lists wrote into TimeValue; when the new
            // value equals it, the lists are already in step, so only the sync is skipped. A
            // value typed or bound from outside differs from it, so the lists are updated. The
            // ValueChanged event is raised either way.
            if (!picker.OlEstimatedTime.Equals(e.NewValue.ToString()))
                picker.SetTimeValuePart(e.NewValue.ToString());
            picker.RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }

        private static object OnTimeValuePropertyCoerce(DependencyObject d, object value)
        {
            // A null value, such as one bound from a null source property, is held as an empty
            // string, so TimeValue is never null.
            return value ?? string.Empty;
        }

        /// <summary>
        /// 当此元素的Value属性值改变时发生。
        /// </summary>
        [Description("当此元素的Value属性值改变时发生。")]
        public event RoutedEventHandler ValueChanged
        {
            // Handlers are stored on the routed event, so ValueChanged can also be handled on an
            // ancestor through bubbling.
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        #region 对外可访问的方法
        public override void OnApplyTemplate()
        {
            // Parts are fetched and wired in the order below. GetTemplatePart never returns null,
            // so none of these subscriptions throws when the template omits a part.
            base.OnApplyTemplate();

            this.PopupPanelTimePicker = this.GetTemplatePart<Popup>("PART_TimePickerPopup");
            this.PopupPanelTimePicker.Opened += new EventHandler(TimePickerPopup_Opened);
            this.PopupPanelTimePicker.Closed += new EventHandler(TimePickerPopup_Closed);

            //用于显示错误消息的popup。
            this.validationPopup = this.GetTemplatePart<Popup>("PART_ValidationPopup");

            // The Checked and Unchecked handlers are removed before being added, so applying the
            // template again does not attach them twice.
            this.ToggleButtonArrow = this.GetTemplatePart<ToggleButton>("PART_ArrowButton");
            this.ToggleButtonArrow.Checked -= HsArrowBtn_Checked;
            this.ToggleButtonArrow.Checked += HsArrowBtn_Checked;
            this.ToggleButtonArrow.Unchecked -= HsArrowBtn_Checked;
            this.ToggleButtonArrow.Unchecked += HsArrowBtn_Checked;

            this.HsTextBoxTimePicker = this.GetTemplatePart<HsTextBox>("PART_TextBox");
            this.HsTextBoxTimePicker.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(HsTextBox_PreviewMouseLeftButtonUp);

            // Selection is by string, so SelectedItem must match one of the padded strings in the
            // collection, such as "08" and not "8".
            this.HsListBoxPanelListHour = this.GetTemplatePart<HsListBox>("PART_ListBoxHour");
            this.HsListBoxPanelListHour.ItemsSource = ObservableCollectionHour;
            this.HsListBoxPanelListHour.Loaded += new RoutedEventHandler(HsListBoxListHour_Loaded);
            this.HsListBoxPanelListHour.SelectionChanged += new SelectionChangedEventHandler(HsListBoxListHour_SelectionChanged);

            this.HsListBoxPanelListMinute = this.GetTemplatePart<HsListBox>("PART_ListBoxMinute");
            this.HsListBoxPanelListMinute.ItemsSource = ObservableCollectionMinute;
            this.HsListBoxPanelListMinute.Loaded += new RoutedEventHandler(HsListBoxListMinute_Loaded);
            this.HsListBoxPanelListMinute.SelectionChanged += new SelectionChangedEventHandler(HsListBoxListMinute_SelectionChanged);

            this.HsListBoxPanelListSecond = this.GetTemplatePart<HsListBox>("PART_ListBoxSecond");
            this.HsListBoxPanelListSecond.ItemsSource = ObservableCollectionSecond;

            // In Long mode, an empty TimeValue becomes "--:--:--". That raises the change
            // callback, but "--" is in no list, so nothing is selected. IsValidTime then finds
            // three parts that are not list items and sets HasValidationError to true.
            if (this.TimeMode == TimeModeEnum.Long)
            {
                this.HsListBoxPanelListSecond.Loaded += new RoutedEventHandler(HsListBoxListScond_Loaded);
                this.HsListBoxPanelListSecond.SelectionChanged += new SelectionChangedEventHandler(HsListBoxListScond_SelectionChanged);
                if (this.TimeValue.Equals(string.Empty)) TimeValue = "--:--:--";
            }
            else
            {
                this.HsListBoxPanelListSecond.Visibility = Visibility.Collapsed;
                if (this.TimeValue.Equals(string.Empty)) TimeValue = "--:--";
            }

            // Validates whatever TimeValue holds once the placeholder default has been applied.
            this.ShowValidationPopup();
        }
        #endregion

        #region 内部事件处理
        /// <summary>
        /// Subscribed in the constructor but has no body.
        /// </summary>
        private void Hs_TimePicker_Loaded(object sender, RoutedEventArgs e) { }

        private void HsListBoxListHour_Loaded(object sender, RoutedEventArgs e)
        {
            // Split always returns at least one element, so the hour part exists even when
            // TimeValue has no colon.
            string[] strArray = this.TimeValue.Split(new char[] { peshm });
            if (strArray.Count() >= 1)
                if (this.PopupPanelTimePicker.IsOpen)
                    this.HsListBoxPanelListHour.SelectedItem = strArray[0];
        }

        private void HsListBoxListMinute_Loaded(object sender, RoutedEventArgs e)
        {
            string[] strArray = this.TimeValue.Split(new char[] { peshm });
            // The minute part needs at least two pieces. For example, "08" alone leaves the minute
            // list unselected.
            if (strArray.Count() >= 2)
                if (this.PopupPanelTimePicker.IsOpen)
                    this.HsListBoxPanelListMinute.SelectedItem = strArray[1];
        }

        /// <summary>
        /// Wired only in Long mode by OnApplyTemplate; the seconds list needs a third piece in
        /// TimeValue.
        /// </summary>
        private void HsListBoxListScond_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.TimeValue))
            {
                if (this.TimeValue.Contains(peshm))
                {
                    string[] strArray = this.TimeValue.Split(new char[] { peshm });
                    if (strArray.Count() >= 3)
                        if (this.PopupPanelTimePicker.IsOpen)
                            this.HsListBoxPanelListSecond.SelectedItem = strArray[2];
                }
            }
        }

        /// <summary>
        /// 选择小时
        /// </summary>
        private void HsListBoxListHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null and empty items are ignored, so clicking one of the five padding rows never
            // writes an empty part into TimeValue.
            if (this.HsListBoxPanelListHour.SelectedItem != null && !string.IsNullOrEmpty(this.HsListBoxPanelListHour.SelectedItem.ToString()))
            {
                // Changes made while the popup is closed, such as those from SetTimeValuePart, do
                // not write back into TimeValue.
                if (this.PopupPanelTimePicker.IsOpen)
                {
                    this.SctollToSelectedIndex(this.HsListBoxPanelListHour);

                    // Without a colon, TimeValue is only copied into OlEstimatedTime, and the
                    // picked hour is not written. With one, only the hour piece is replaced:
                    // "12:--:--" with "08" picked becomes "08:--:--".
                    if (this.TimeValue.Contains(peshm))
                    {
                        string[] strArray = this.TimeValue.Split(new char[] { peshm });
                        strArray[0] = this.HsListBoxPanelListHour.SelectedItem.ToString();

                        // Short mode composes just two pieces. If TimeValue held three, for
                        // example "12:30:45", picking "08" gives "08:30" and drops the seconds.
                        if (this.TimeMode == TimeModeEnum.Short)
                            this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1];

                        if (this.TimeMode == TimeModeEnum.Long)
                        {
                            // Long mode keeps the piece count it found: two pieces stay two and
                            // three stay three. For any other count OlEstimatedTime is left
                            // unchanged, but it is still written to TimeValue below.
                            if (strArray.Count() == 2)
                                this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1];

                            if (strArray.Count() == 3)
                                this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1] + this.units[1] + strArray[2];
                        }

                        // Writing TimeValue after OlEstimatedTime makes OnTimeValuePropertyChanged
                        // see an equal string and skip the sync, so a list selection does not feed
                        // back into SetTimeValuePart and reselect the lists it came from.
                        TimeValue = this.OlEstimatedTime;
                    }
                    else
                    { this.OlEstimatedTime = TimeValue; }
                }
            }
        }

        /// <summary>
        /// 选择分钟
        /// </summary>
        private void HsListBoxListMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.HsListBoxPanelListMinute.SelectedItem != null && !string.IsNullOrEmpty(this.HsListBoxPanelListMinute.SelectedItem.ToString()))
            {
                if (this.PopupPanelTimePicker.IsOpen)
                {
                    this.SctollToSelectedIndex(this.HsListBoxPanelListMinute);

                    // No colon check is needed here, because a value without one splits into a
                    // single piece and returns at the next line.
                    string[] strArray = this.TimeValue.Split(new char[] { peshm });
                    if (strArray.Count() < 2) return;
                    strArray[1] = this.HsListBoxPanelListMinute.SelectedItem.ToString();

                    if (this.TimeMode == TimeModeEnum.Short)
                        this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1];

                    if (this.TimeMode == TimeModeEnum.Long)
                    {
                        if (strArray.Count() == 2)
                            this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1];

                        if (strArray.Count() == 3)
                            this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1] + this.units[1] + strArray[2];
                    }

                    // Written after OlEstimatedTime, so the change callback skips
                    // SetTimeValuePart, as it does for the hour list.
                    TimeValue = this.OlEstimatedTime;
                }
            }
        }

        /// <summary>
        /// 选择秒数
        /// </summary>
        private void HsListBoxListScond_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.HsListBoxPanelListSecond.SelectedItem != null && !string.IsNullOrEmpty(this.HsListBoxPanelListSecond.SelectedItem.ToString()))
            {
                if (this.PopupPanelTimePicker.IsOpen)
                {
                    this.SctollToSelectedIndex(this.HsListBoxPanelListSecond);

                    string[] strArray = this.TimeValue.Split(new char[] { peshm });
                    // Requires three pieces. The result is always composed as three pieces,
                    // whatever the mode, since this handler is only attached in Long mode.
                    if (strArray.Count() < 3) return;
                    strArray[2] = this.HsListBoxPanelListSecond.SelectedItem.ToString();
                    this.OlEstimatedTime = strArray[0] + this.units[0] + strArray[1] + this.units[1] + strArray[2];

                    TimeValue = this.OlEstimatedTime;
                }
            }
        }

        /// <summary>
        /// 单击TextBox时打开选择面板
        /// </summary>
        private void HsTextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each left-button release in the text box flips the popup between open and closed.
            if (!this.PopupPanelTimePicker.IsOpen) this.PopupPanelTimePicker.IsOpen = true;
            else this.PopupPanelTimePicker.IsOpen = false;
        }

        /// <summary>
        /// 单击下拉按钮时触发。
        /// </summary>
        private void HsArrowBtn_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Hs_TimePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            // Validation reruns when focus leaves the control or any child.
            this.ShowValidationPopup();
        }
        #endregion

        /// <summary>
        /// 查找模板里的指定Part对象，如果模板没有提供指定Part对象(eg: TimePickerTextBox)则设置成相应的System.Windows.Controls.Control对象。
        /// </summary>
        private T GetTemplatePart<T>(string name) where T : FrameworkElement, new()
        {
            // GetTemplateChild returns null both when no part has this name and when the part is
            // of another type. The new() constraint allows a fresh instance in that case.
            T element = this.GetTemplateChild(name) as T;
            if (element == null)
            {
                element = new T();
            }
            return element;
        }

        private void SetTimeValuePart(string part)
        {
            // For each piece: a list with no selection is selected only if it holds the piece. A
            // list whose selection differs is moved to the piece, or cleared if the piece is not
            // an item. If the popup is open, those selections run the list handlers, which
            // recompose the value TimeValue already holds, so no second change is raised.
            if (part.Contains(peshm))
            {
                string[] array = new string[0];
                array = part.Split(new char[] { peshm });
                // Contains guarantees at least two pieces, so this branch sees two or three. A
                // value with four or more pieces leaves every list untouched.
                if (array.Count() <= 3)
                {
                    #region First string in array

                    if (this.HsListBoxPanelListHour.SelectedItem == null)
                    {
                        if (ObservableCollectionHour.Contains(array[0]))
                            this.HsListBoxPanelListHour.SelectedItem = array[0];
                    }
                    else
                    {
                        // For example, with "10" selected and a new value of "--:20", the hour
                        // list is cleared because "--" is not an item.
                        if (!array[0].Equals(this.HsListBoxPanelListHour.SelectedItem.ToString()))
                        {
                            if (ObservableCollectionHour.Contains(array[0]))
                                this.HsListBoxPanelListHour.SelectedItem = array[0];
                            else
                                this.HsListBoxPanelListHour.SelectedItem = null;
                        }
                    }
                    #endregion

                    #region Second string in array
                    if (this.HsListBoxPanelListMinute.SelectedItem == null)
                    {
                        if (ObservableCollectionMinute.Contains(array[1]))
                            this.HsListBoxPanelListMinute.SelectedItem = array[1];
                    }
                    else
                    {
                        if (!array[1].Equals(this.HsListBoxPanelListMinute.SelectedItem.ToString()))
                        {
                            if (ObservableCollectionMinute.Contains(array[1]))
                                this.HsListBoxPanelListMinute.SelectedItem = array[1];
                            else
                                this.HsListBoxPanelListMinute.SelectedItem = null;
                        }
                    }
                    #endregion

                    #region Third string in array (Optional)
                    // A two-piece value leaves the seconds selection as it was.
                    if (array.Count() == 3)
                    {
                        if (this.HsListBoxPanelListSecond.SelectedItem == null)
                        {
                            if (ObservableCollectionSecond.Contains(array[2]))
                                this.HsListBoxPanelListSecond.SelectedItem = array[2];
                        }
                        else
                        {
                            if (!array[2].Equals(this.HsListBoxPanelListSecond.SelectedItem.ToString()))
                            {
                                if (ObservableCollectionSecond.Contains(array[2]))
                                    this.HsListBoxPanelListSecond.SelectedItem = array[2];
                                else
                                    this.HsListBoxPanelListSecond.SelectedItem = null;
                            }
                        }
                    }

                    #endregion

                }
            }
            else
            {
                #region When the parameter does not contain colon

                // Without a colon, the whole string is treated as the hour, and the minute and
                // second lists keep their selections.
                if (this.HsListBoxPanelListHour.SelectedItem == null)
                {
                    if (ObservableCollectionHour.Contains(part))
                        this.HsListBoxPanelListHour.SelectedItem = part;
                }
                else
                {
                    if (!part.Equals(this.HsListBoxPanelListHour.SelectedItem.ToString()))
                    {
                        if (ObservableCollectionHour.Contains(part))
                            this.HsListBoxPanelListHour.SelectedItem = part;
                        else
                            this.HsListBoxPanelListHour.SelectedItem = null;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// 初始化时间选择面板。
        /// </summary>
        private void InitTimePicker()
        {
            // Values below 10 get a leading zero, giving 24 hour items, "00".."23".
            for (int i = 0; i < 24; i++)
            {
                if (i < 10)
                    ObservableCollectionHour.Add("0" + i.ToString());
                else
                    ObservableCollectionHour.Add(i.ToString());
            }

            // One loop fills both minutes and seconds, 60 items each, "00".."59".
            for (int i = 0; i < 60; i++)
            {
                if (i < 10)
                {
                    ObservableCollectionMinute.Add("0" + i.ToString());
                    ObservableCollectionSecond.Add("0" + i.ToString());
                }
                else
                {
                    ObservableCollectionMinute.Add(i.ToString());
                    ObservableCollectionSecond.Add(i.ToString());
                }
            }

            // Five empty rows below the last real item in each list give "23" or "59" rows beneath
            // them when the list is scrolled to that item.
            for (int i = 0; i < 5; i++)
            {
                ObservableCollectionHour.Add(string.Empty);
                ObservableCollectionMinute.Add(string.Empty);
                ObservableCollectionSecond.Add(string.Empty);
            }
        }

        #region 选择列表项时，列表自动移动位置
        /// <summary>
        /// 显示选项列表后，根据所选值滚动到相应的位置。
        /// </summary>
        private void SctollToSelectedIndex(HsListBox listBox)
        {
            // Returns until the list has a visual tree. The casts below rely on the list
            // template's first child being a Decorator whose Child is a ScrollViewer; any other
            // template makes them throw InvalidCastException.
            if (listBox == null || VisualTreeHelper.GetChildrenCount(listBox) == 0) return;
            Decorator border = (Decorator)VisualTreeHelper.GetChild(listBox, 0);
            ScrollViewer viewElem = (ScrollViewer)border.Child;

            // The offset is the selected index, so the selected item goes to the top when the
            // viewer scrolls by items. SelectedIndex is -1 when nothing is selected.
            viewElem.ScrollToVerticalOffset(Convert.ToDouble(listBox.SelectedIndex));
        }
        #endregion

        #region 判断时间的有效性并进行验证
        private void IsValidTime(string timeStr)
        {
            // Null or empty input returns early and leaves HasValidationError as it was.
            if (string.IsNullOrEmpty(timeStr)) return;

            #region 判断文本框输入框的内容
            if (timeStr.Contains(peshm))
            {
                string[] array = new string[0];
                array = timeStr.Split(new char[] { peshm });
                // Long mode needs exactly three pieces that are all list items: "08:30:00" passes,
                // while "08:30" and "08:30:00:00" fail.
                if (this.TimeMode == TimeModeEnum.Long)
                {
                    if (array.Count() == 2) this.HasValidationError = true;
                    if (array.Count() == 3)
                    {
                        if (this.ObservableCollectionHour.Contains(array[0]) && this.ObservableCollectionMinute.Contains(array[1]) && this.ObservableCollectionSecond.Contains(array[2]))
                            this.HasValidationError = false;
                        else this.HasValidationError = true;
                    }
                    if (array.Count() > 3) this.HasValidationError = true;
                }
                else
                {
                    // Short mode needs exactly two list items: "08:30" passes and "08:30:00"
                    // fails. Four or more pieces match no branch here, so the flag keeps its
                    // previous value.
                    if (array.Count() == 2)
                    {
                        if (this.ObservableCollectionHour.Contains(array[0]) && this.ObservableCollectionMinute.Contains(array[1]))
                            this.HasValidationError = false;
                        else this.HasValidationError = true;
                    }
                    if (array.Count() == 3) this.HasValidationError = true;
                }
            }
            else this.HasValidationError = true;
            #endregion
        }
        #endregion

        #region Validation
        private void ShowValidationPopup()
        {
            // Only reruns IsValidTime on the current TimeValue; HasValidationError carries the
            // result.
            this.IsValidTime(this.TimeValue);
        }
        #endregion 

        #region 关闭时选择面板时取消选择,改变值时
        /// <summary>
        /// 当TimePickerPopup打开时就
        /// </summary>
        private void TimePickerPopup_Opened(object sender, EventArgs e)
        {
            // Revalidates on each open. The hook is built only if none exists, so reopening before
            // Closed has run does not add a second one.
            this.ShowValidationPopup();
            if (this.mouseHook == null)
            {
                this.mouseHook = new MouseHook();
                this.mouseHook.MouseInput += delegate(MouseInputArgs mousedata)
                {
                    // Every mouse input the hook reports reruns validation, before the click test
                    // below.
                    this.ShowValidationPopup();

                    // Only completed clicks are tested; other inputs only revalidate.
                    if (mousedata.State == ButtonAction.DownUp)
                    {
                        // With no popup child there is nothing to hit-test, so the popup stays as
                        // it is.
                        if (this.PopupPanelTimePicker != null && this.PopupPanelTimePicker.Child != null)
                        {
                            // The popup rectangle is tested in the popup child's coordinates and
                            // the control rectangle in the control's own.
                            Point Focus_TimePicker_Popup_Point = this.PopupPanelTimePicker.Child.PointFromScreen(mousedata.Position);
                            Point Focus_TimePicker_Point = this.PointFromScreen(mousedata.Position);
                            // For example, with a popup child of 120 by 200, a click that maps to
                            // (130, 50) in its coordinates and also falls outside the control's
                            // ActualWidth by ActualHeight closes the popup.
                            Size Focus_TimePicker_Popup_Size = this.PopupPanelTimePicker.Child.RenderSize;

                            // A click inside the drop-down or inside the control keeps it open;
                            // any other completed click closes it, which in turn removes the hook.
                            if ((Focus_TimePicker_Popup_Point.X <= Focus_TimePicker_Popup_Size.Width
                                && Focus_TimePicker_Popup_Point.X >= Convert.ToDouble(0)
                                && Focus_TimePicker_Popup_Point.Y <= Focus_TimePicker_Popup_Size.Height
                                && Focus_TimePicker_Popup_Point.Y >= Convert.ToDouble(0))
                                || (Focus_TimePicker_Point.X <= this.ActualWidth
                                && Focus_TimePicker_Point.X >= Convert.ToDouble(0)
                                && Focus_TimePicker_Point.Y <= this.ActualHeight
                                && Focus_TimePicker_Point.Y >= Convert.ToDouble(0)))
                            { return; }
                            else this.PopupPanelTimePicker.IsOpen = false;
                        }
                    }
                };
                // Installed only after the callback is attached, so no input arrives before it is
                // ready to be handled.
                this.mouseHook.Install();
            }

            // Scrolls each list to its selection when the popup opens. The seconds list is
            // scrolled only in Long mode, since it is collapsed in Short mode.
            if (this.HsListBoxPanelListHour != null) { this.SctollToSelectedIndex(this.HsListBoxPanelListHour); }
            if (this.HsListBoxPanelListMinute != null) { this.SctollToSelectedIndex(this.HsListBoxPanelListMinute); }
            if (this.HsListBoxPanelListSecond != null && this.TimeMode == TimeModeEnum.Long) { this.SctollToSelectedIndex(this.HsListBoxPanelListSecond); }
        }

        /// <summary>
        /// 当TimePickerPopup关闭时就
        /// </summary>
        private void TimePickerPopup_Closed(object sender, EventArgs e)
        {
            // Revalidates on close, then uninstalls the hook and clears the field so the next
            // Opened creates a new one.
            this.ShowValidationPopup();

            if (this.mouseHook != null)
            {
                this.mouseHook.Uninstall();
                this.mouseHook = null;
            }

            // Repeats the scroll on close, so each list already sits at its selection when the
            // popup is shown again.
            if (this.HsListBoxPanelListHour != null) { this.SctollToSelectedIndex(this.HsListBoxPanelListHour); }
            if (this.HsListBoxPanelListMinute != null) { this.SctollToSelectedIndex(this.HsListBoxPanelListMinute); }
            if (this.HsListBoxPanelListSecond != null && this.TimeMode == TimeModeEnum.Long) { this.SctollToSelectedIndex(this.HsListBoxPanelListSecond); }
        }
        #endregion
    }
}
