using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 文本框：水印、锁定、图标、清除按钮和验证（自定义规则与内置规则）
    /// </summary>
    [TemplatePart(Name = "PART_ContentHost", Type = typeof(ScrollViewer))]
    [TemplatePart(Name = PART_EyeButtonName, Type = typeof(Button))]
    [TemplatePart(Name = PART_ClearIconButtonName, Type = typeof(HsIconButton))]
    public class HsTextBox : TextBox, IInputControl
    {
        #region 模板部件名称
        /// <summary>
        /// 眼睛按钮（密码框用来切换明文显示）
        /// </summary>
        protected const string PART_EyeButtonName = "PART_EyeButton";

        /// <summary>
        /// 清除按钮
        /// </summary>
        protected const string PART_ClearIconButtonName = "PART_ClearIconButton";
        #endregion

        #region 依赖属性
        /// <summary>
        /// Inherits lets a value set on an ancestor reach descendants that use the same property,
        /// so a container can set watermark and icon values once.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(HsTextBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty WatermarkSizeProperty = DependencyProperty.Register("WatermarkSize", typeof(double), typeof(HsTextBox), new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty WatermarkMarginProperty = DependencyProperty.Register("WatermarkMargin", typeof(Thickness), typeof(HsTextBox), new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ButtonsAlignmentProperty = DependencyProperty.Register("ButtonsAlignment", typeof(ButtonsAlignment), typeof(HsTextBox), new FrameworkPropertyMetadata(ButtonsAlignment.Right, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Binds two-way by default, so a bound source follows the lock button. The change callback
        /// re-coerces IsReadOnly and raises LockChanged.
        /// </summary>
        public static readonly DependencyProperty IsLockProperty = DependencyProperty.Register("IsLock", typeof(bool), typeof(HsTextBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsLockChanged));

        public static readonly DependencyProperty LockButtonVisibilityProperty = DependencyProperty.Register("LockButtonVisibility", typeof(Visibility), typeof(HsTextBox), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Defaults to null rather than a shared collection instance. StartValidation treats null
        /// as no custom rules.
        /// </summary>
        public static readonly DependencyProperty ValidationRulesProperty = DependencyProperty.Register("ValidationRules", typeof(ValidationRuleCollection), typeof(HsTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The default PropertyChanged validates while typing. See OnTextChanged and OnLostFocus
        /// for the other values.
        /// </summary>
        public static readonly DependencyProperty ValidationTriggerProperty = DependencyProperty.Register("ValidationTrigger", typeof(UpdateSourceTrigger), typeof(HsTextBox), new FrameworkPropertyMetadata(UpdateSourceTrigger.PropertyChanged, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ValidationRegularProperty = DependencyProperty.Register("ValidationRegular", typeof(EnumValidationRegular), typeof(HsTextBox), new FrameworkPropertyMetadata(EnumValidationRegular.None, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Only this class and subclasses set it, through the protected setter. Changes are pushed
        /// to handlers registered with AddValidationChangedHandler.
        /// </summary>
        public static readonly DependencyProperty HasValidationErrorProperty = DependencyProperty.Register("HasValidationError", typeof(bool), typeof(HsTextBox), new PropertyMetadata(false, OnHasValidationErrorChanged));

        public static readonly DependencyProperty ValidationErrorProperty = DependencyProperty.Register("ValidationError", typeof(string), typeof(HsTextBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ShowValidationBorderProperty = DependencyProperty.Register("ShowValidationBorder", typeof(bool), typeof(HsTextBox), new PropertyMetadata(true));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(HsTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty OriginalValueProperty = DependencyProperty.Register("OriginalValue", typeof(string), typeof(HsTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty LabelTextTrimmingProperty = DependencyProperty.Register("LabelTextTrimming", typeof(TextTrimming), typeof(HsTextBox), new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty LabelRemarkTextTrimmingProperty = DependencyProperty.Register("LabelRemarkTextTrimming", typeof(TextTrimming), typeof(HsTextBox), new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IconResourceKeyProperty = DependencyProperty.Register("IconResourceKey", typeof(string), typeof(HsTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(HsTextBox), new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(SolidColorBrush), typeof(HsTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// NaN leaves the icon size to layout rather than a fixed value, and likewise for
        /// IconHeight.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double), typeof(HsTextBox), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double), typeof(HsTextBox), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty EyeButtonVisibilityProperty = DependencyProperty.Register("EyeButtonVisibility", typeof(Visibility), typeof(HsTextBox), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty ExamineButtonVisibilityProperty = DependencyProperty.Register("ExamineButtonVisibility", typeof(Visibility), typeof(HsTextBox), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty IsEnableClearIconButtonProperty = DependencyProperty.Register("IsEnableClearIconButton", typeof(bool), typeof(HsTextBox), new PropertyMetadata(false));
        #endregion

        #region 路由事件
        public static readonly RoutedEvent LockChangedEvent = EventManager.RegisterRoutedEvent("LockChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HsTextBox));

        /// <summary>
        /// Handlers receive HsValidationResultArgs carrying all errors and the trigger that was in
        /// effect.
        /// </summary>
        public static readonly RoutedEvent ValidationResultChangedEvent = EventManager.RegisterRoutedEvent("ValidationResultChanged", RoutingStrategy.Bubble, typeof(HsValidationResultEventHandle), typeof(HsTextBox));

        /// <summary>
        /// 锁定状态改变时发生。
        /// </summary>
        public event RoutedEventHandler LockChanged
        {
            add { AddHandler(LockChangedEvent, value); }
            remove { RemoveHandler(LockChangedEvent, value); }
        }

        /// <summary>
        /// 每次验证后发生。
        /// </summary>
        public event HsValidationResultEventHandle ValidationResultChanged
        {
            add { AddHandler(ValidationResultChangedEvent, value); }
            remove { RemoveHandler(ValidationResultChangedEvent, value); }
        }

        /// <summary>
        /// HasValidationError 改变时调用的处理程序（组合控件用它同步自己的验证状态）
        /// </summary>
        private DependencyPropertyChangedEventHandler validationChanged;
        #endregion

        static HsTextBox()
        {
            // Uses the theme style keyed by HsTextBox instead of the TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsTextBox), new FrameworkPropertyMetadata(typeof(HsTextBox)));
            // 锁定时只读：IsLock 参与 IsReadOnly 的强制值
            IsReadOnlyProperty.OverrideMetadata(typeof(HsTextBox), new FrameworkPropertyMetadata(false, null, (d, value) => ((HsTextBox)d).IsLock || (bool)value));
        }

        #region 属性包装
        [Description("获取或设置水印文本。")]
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        [Description("获取或设置图标的资源键。")]
        public string IconResourceKey
        {
            get { return (string)GetValue(IconResourceKeyProperty); }
            set { SetValue(IconResourceKeyProperty, value); }
        }

        [Description("获取或设置按钮的对齐方式。")]
        public ButtonsAlignment ButtonsAlignment
        {
            get { return (ButtonsAlignment)GetValue(ButtonsAlignmentProperty); }
            set { SetValue(ButtonsAlignmentProperty, value); }
        }

        [Description("获取或设置是否锁定；锁定后不能输入。")]
        public bool IsLock
        {
            get { return (bool)GetValue(IsLockProperty); }
            set { SetValue(IsLockProperty, value); }
        }

        [Description("获取或设置锁定按钮的显示。")]
        public Visibility LockButtonVisibility
        {
            get { return (Visibility)GetValue(LockButtonVisibilityProperty); }
            set { SetValue(LockButtonVisibilityProperty, value); }
        }

        [Description("获取或设置验证规则。")]
        public ValidationRuleCollection ValidationRules
        {
            get { return (ValidationRuleCollection)GetValue(ValidationRulesProperty); }
            set { SetValue(ValidationRulesProperty, value); }
        }

        [Description("获取或设置验证的触发方式：PropertyChanged 为输入时，LostFocus 和 Default 为失去焦点时，Explicit 只在调用 StartValidation 时。")]
        public UpdateSourceTrigger ValidationTrigger
        {
            get { return (UpdateSourceTrigger)GetValue(ValidationTriggerProperty); }
            set { SetValue(ValidationTriggerProperty, value); }
        }

        [Description("获取或设置内置的验证规则。")]
        public EnumValidationRegular ValidationRegular
        {
            get { return (EnumValidationRegular)GetValue(ValidationRegularProperty); }
            set { SetValue(ValidationRegularProperty, value); }
        }

        [Description("获取一个值指示是否验证失败。")]
        public bool HasValidationError
        {
            get { return (bool)GetValue(HasValidationErrorProperty); }
            // Derived controls may set it directly, bypassing StartValidation. Change handlers
            // still fire.
            protected set { SetValue(HasValidationErrorProperty, value); }
        }

        [Description("获取验证失败的提示。")]
        public string ValidationError
        {
            get { return (string)GetValue(ValidationErrorProperty); }
            protected set { SetValue(ValidationErrorProperty, value); }
        }

        [Description("获取或设置验证失败时是否显示红色边框。")]
        public bool ShowValidationBorder
        {
            get { return (bool)GetValue(ShowValidationBorderProperty); }
            set { SetValue(ShowValidationBorderProperty, value); }
        }

        [Description("获取或设置验证提示是否弹出。")]
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        [Description("获取或设置眼睛按钮的显示。")]
        public Visibility EyeButtonVisibility
        {
            get { return (Visibility)GetValue(EyeButtonVisibilityProperty); }
            set { SetValue(EyeButtonVisibilityProperty, value); }
        }

        [Description("获取或设置查看按钮的显示。")]
        public Visibility ExamineButtonVisibility
        {
            get { return (Visibility)GetValue(ExamineButtonVisibilityProperty); }
            set { SetValue(ExamineButtonVisibilityProperty, value); }
        }

        [Description("获取或设置是否显示清除按钮。")]
        public bool IsEnableClearIconButton
        {
            get { return (bool)GetValue(IsEnableClearIconButtonProperty); }
            set { SetValue(IsEnableClearIconButtonProperty, value); }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 添加 HasValidationError 改变时的处理程序。
        /// </summary>
        public void AddValidationChangedHandler(DependencyPropertyChangedEventHandler handler)
        {
            // This is a multicast delegate: adding the same handler twice makes it run twice.
            // There is no matching remove.
            validationChanged += handler;
        }

        /// <summary>
        /// 添加验证结果改变（HasValidationError 改变）时的处理程序。
        /// </summary>
        public void AddValidationResultChangedHandler(DependencyPropertyChangedEventHandler handler)
        {
            // Same list as AddValidationChangedHandler. Both names end in one delegate.
            AddValidationChangedHandler(handler);
        }

        /// <summary>
        /// 用内置规则、ValidationRules 和（未替换时）Text 绑定自带的规则验证当前文本；
        /// 没有任何规则时不改变验证状态。
        /// </summary>
        public void StartValidation()
        {
            List<ValidationRule> rules = new List<ValidationRule>();
            ValidationRule regularRule = CreateRegularRule(ValidationRegular);
            if (regularRule != null)
                rules.Add(regularRule);
            if (ValidationRules != null)
                rules.AddRange(ValidationRules);
            Binding binding = BindingOperations.GetBinding(this, TextProperty);
            // Rules attached to the Text binding are added last and are skipped only when the
            // custom collection sets IsReplaceBindingValidation. A null collection never
            // suppresses them.
            if (binding != null && (ValidationRules == null || !ValidationRules.IsReplaceBindingValidation))
                rules.AddRange(binding.ValidationRules);
            // With no rules at all, the method returns before touching any state. An earlier
            // error, message and popup stay as they were, for example after switching
            // ValidationRegular to None.
            if (rules.Count == 0)
                return;

            ObservableCollection<System.Windows.Controls.ValidationError> errors = new ObservableCollection<System.Windows.Controls.ValidationError>();
            // Every rule runs and all failures are collected, so the event sees every error, not
            // just the first.
            foreach (ValidationRule rule in rules)
            {
                ValidationResult result = rule.Validate(Text, CultureInfo.CurrentCulture);
                if (!result.IsValid)
                    errors.Add(new System.Windows.Controls.ValidationError(rule, this, result.ErrorContent, null));
            }

            // Only the first failure's content becomes the message. It is set before
            // HasValidationError so that change handlers already read the new text.
            ValidationError = errors.Count > 0 ? Convert.ToString(errors[0].ErrorContent) : string.Empty;
            HasValidationError = errors.Count > 0;
            // The popup opens only while focus is inside the box. A failure raised on lost focus
            // sets the error but leaves the popup closed.
            IsOpen = HasValidationError && IsKeyboardFocusWithin;
            // Raised after every run, even when the result is unchanged from the previous one.
            RaiseEvent(new HsValidationResultArgs
            {
                RoutedEvent = ValidationResultChangedEvent,
                Source = this,
                ValidationErrors = new ReadOnlyObservableCollection<System.Windows.Controls.ValidationError>(errors),
                ValidationTrigger = ValidationTrigger
            });
        }

        /// <summary>
        /// 内置验证规则
        /// </summary>
        private static ValidationRule CreateRegularRule(EnumValidationRegular regular)
        {
            // None and any value not listed yield null, meaning no built-in rule. Each call
            // creates a new rule instance.
            switch (regular)
            {
                case EnumValidationRegular.Required: return new Validation.Required.RequiredRule();
                case EnumValidationRegular.CellPhone: return new Validation.CellPhone.CellPhoneRule();
                case EnumValidationRegular.Phone: return new Validation.Phone.PhoneRule();
                case EnumValidationRegular.Email: return new Validation.Email.EmailRule();
                case EnumValidationRegular.IdCard: return new Validation.IdCard.IdCardRule();
                case EnumValidationRegular.ZipCode: return new Validation.ZipCode.ZipCodeRule();
                case EnumValidationRegular.Url: return new Validation.Url.UrlRule();
                case EnumValidationRegular.IPv4: return new Validation.IPv4.IPv4Rule();
                case EnumValidationRegular.IPv6: return new Validation.IPv6.IPv6Rule();
                case EnumValidationRegular.ChineseCharacters: return new Validation.ChineseCharacters.ChineseCharactersRule();
                case EnumValidationRegular.EnglishCharacters: return new Validation.EnglishCharacters.EnglishCharactersRule();
                case EnumValidationRegular.ChineseEnglishCharacters: return new Validation.ChineseEnglishCharacters.ChineseEnglishCharactersRule();
                default: return null;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Any ButtonBase works here. A template without this part simply has no clear
            // behaviour.
            ButtonBase clearButton = GetTemplateChild(PART_ClearIconButtonName) as ButtonBase;
            if (clearButton != null)
            {
                // Detaching first keeps a reapplied template from subscribing the same handler
                // twice.
                clearButton.Click -= OnClearButtonClick;
                clearButton.Click += OnClearButtonClick;
            }
        }

        private void OnClearButtonClick(object sender, RoutedEventArgs e)
        {
            // Ignored while read-only, which includes the locked state through coercion.
            if (!IsReadOnly)
                Clear();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Validates on every text change, including programmatic changes and Clear.
            if (ValidationTrigger == UpdateSourceTrigger.PropertyChanged)
                StartValidation();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Default is treated like LostFocus. Explicit never validates automatically and relies
            // on StartValidation.
            if (ValidationTrigger == UpdateSourceTrigger.LostFocus || ValidationTrigger == UpdateSourceTrigger.Default)
                StartValidation();
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Reopens the popup from the last stored result without validating again.
            IsOpen = HasValidationError;
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Always closes the popup on losing focus, whatever the validation state.
            IsOpen = false;
        }

        private static void OnIsLockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsTextBox textBox = (HsTextBox)d;
            // Reruns the IsReadOnly coerce callback, which ORs IsLock into the base value. Without
            // it, toggling IsLock would not change IsReadOnly until IsReadOnly itself was set.
            // Unlocking falls back to the base IsReadOnly value.
            textBox.CoerceValue(IsReadOnlyProperty);
            textBox.RaiseEvent(new RoutedEventArgs(LockChangedEvent, textBox));
        }

        private static void OnHasValidationErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsTextBox textBox = (HsTextBox)d;
            // Forwards the original change args with this box as sender. This lets a composite
            // control mirror the new state.
            if (textBox.validationChanged != null)
                textBox.validationChanged(textBox, e);
        }
        #endregion
    }
}
