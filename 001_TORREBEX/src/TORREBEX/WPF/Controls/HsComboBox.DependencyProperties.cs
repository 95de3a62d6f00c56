/*
 * Sets up the HsComboBox type once: it points the default style lookup at this class and fills
 * every static dependency-property and routed-event identifier the control uses. Each identifier
 * is either registered fresh for HsComboBox or shared with HsTextBox through AddOwner, so the two
 * controls can take the same inherited settings and raise the same events. Only a few properties
 * have change callbacks. ValidationRules, EnableCheckLabelModel, ItemsSource, InnerText,
 * CheckedItems, CheckedItem, IsSelectAll and IsSelectAllFliter go to OnComboBoxPropertyChanged.
 * CurrentLanguage, OriginalValue and IsSimplifyShow each go to their own callback. Every other
 * property only stores its value for whatever code reads it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Coercion;

namespace TORREBEX.WPF.Controls
{

    /// <summary>
    /// 下拉组合框
    /// </summary>
    public partial class HsComboBox : System.Windows.Controls.ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        /// <summary>
        /// The type initializer runs once, before the first instance is created or any static
        /// member is used. The assignments run in the order written. Registering the same name
        /// twice for the same owner throws. If any registration here throws, the runtime wraps it
        /// in a TypeInitializationException and HsComboBox can no longer be used at all.
        /// </summary>
        static HsComboBox()
        {
            //重写控件中依赖属性的元数据
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsComboBox), new FrameworkPropertyMetadata(typeof(HsComboBox)));
            // The static defaultWidth field is set to zero here, before any property is
            // registered.
            defaultWidth = 0d;
            // A single SolidColorBrush object is stored as the default, so every HsComboBox that
            // never sets BorderFocusBrush reads that same instance. BorderMouseOverBrush below
            // works the same way.
            BorderFocusBrushProperty = DependencyProperty.Register("BorderFocusBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new UIPropertyMetadata(new SolidColorBrush()));
            IsOnDatagridProperty = DependencyProperty.Register("IsOnDatagrid", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            DefaultSelectedFirstProperty = DependencyProperty.Register("DefaultSelectedFirst", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsCheckedWhenInputProperty = DependencyProperty.Register("IsCheckedWhenInput", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            ShowValidationBorderProperty = DependencyProperty.Register("ShowValidationBorder", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            IsMaxSortIndexAddProperty = DependencyProperty.Register("IsMaxSortIndexAdd", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            IsInputOutOfItemsSourceProperty = DependencyProperty.Register("IsInputOutOfItemsSource", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            // The default is default(Color), a Color struct with every channel left at zero.
            BorderDropShadowColorProperty = DependencyProperty.Register("BorderDropShadowColor", typeof(System.Windows.Media.Color), typeof(HsComboBox), new UIPropertyMetadata(new System.Windows.Media.Color()));
            // A null default means no brush is supplied until one is set or styled in. Most of the
            // brush properties below use the same null default.
            CheckAllBackgroundColorProperty = DependencyProperty.Register("CheckAllBackgroundColor", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new UIPropertyMetadata(null));
            BorderMouseOverBrushProperty = DependencyProperty.Register("BorderMouseOverBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new UIPropertyMetadata(new SolidColorBrush()));
            BorderShadowVisibilityProperty = DependencyProperty.Register("BorderShadowVisibility", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            IsLockProperty = DependencyProperty.Register("IsLock", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            // IsStartValidation binds two-way by default, so a binding written without a Mode also
            // sends changes made by the control back to its source.
            IsStartValidationProperty = DependencyProperty.Register("IsStartValidation", typeof(bool), typeof(HsComboBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
            // Reading HsTextBox.LockButtonVisibilityProperty runs HsTextBox's own type initializer
            // first, so the shared identifier already exists when AddOwner is called. AddOwner
            // keeps a single DependencyProperty object for both classes and gives HsComboBox its
            // own metadata. Because of Inherits, a value set on an ancestor element flows down to
            // this control unless it is set locally.
            LockButtonVisibilityProperty = HsTextBox.LockButtonVisibilityProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.Inherits));
            ButtonsAlignmentProperty = HsTextBox.ButtonsAlignmentProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(ButtonsAlignment.Left, FrameworkPropertyMetadataOptions.Inherits));
            // The watermark text and its size, 12.0, come from the shared HsTextBox identifiers
            // and are inherited down the element tree.
            WatermarkProperty = HsTextBox.WatermarkProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.Inherits));
            WatermarkSizeProperty = HsTextBox.WatermarkSizeProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.Inherits));
            // WatermarkBrush is registered fresh for HsComboBox rather than shared with HsTextBox,
            // so it does not inherit from ancestors.
            WatermarkBrushProperty = DependencyProperty.Register("WatermarkBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            // ValidationRules is shared with HsTextBox but gets its own change callback here.
            // Assigning a new rules value on this control goes through OnComboBoxPropertyChanged,
            // the same path as ItemsSource and the checked-item properties.
            ValidationRulesProperty = HsTextBox.ValidationRulesProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            // Shared with HsTextBox. The default trigger is UpdateSourceTrigger.PropertyChanged,
            // and ValidationRegular on the next line starts at EnumValidationRegular.None.
            ValidationTriggerProperty = HsTextBox.ValidationTriggerProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(UpdateSourceTrigger.PropertyChanged, FrameworkPropertyMetadataOptions.Inherits));
            ValidationRegularProperty = HsTextBox.ValidationRegularProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(EnumValidationRegular.None, FrameworkPropertyMetadataOptions.Inherits));
            // RegisterReadOnly returns a DependencyPropertyKey, not a DependencyProperty, so this
            // field holds the key. Writing HasValidationError needs SetValue with this key. Code
            // outside that holds only the public identifier cannot set the value.
            HasValidationErrorProperty = DependencyProperty.RegisterReadOnly("HasValidationError", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            // ValidationPlacementMode defaults to PlacementMode.Right. It is registered only for
            // this class and is not inherited.
            ValidationPlacementModeProperty = DependencyProperty.Register("ValidationPlacementMode", typeof(PlacementMode), typeof(HsComboBox), new PropertyMetadata(PlacementMode.Right));
            CaretBrushProperty = DependencyProperty.Register("CaretBrush", typeof(System.Windows.Media.Brush), typeof(HsComboBox), new FrameworkPropertyMetadata(null));
            LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(string), typeof(HsComboBox), new UIPropertyMetadata(""));
            // The default is NaN. Every value set on HostWidth is passed through
            // CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN before it becomes effective. No
            // change callback is attached. HostHeight, LabelContainerWidth and the other
            // NaN-default sizes below follow the same pattern.
            HostWidthProperty = DependencyProperty.Register("HostWidth", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            HostHeightProperty = DependencyProperty.Register("HostHeight", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            LabelContainerWidthProperty = DependencyProperty.Register("LabelContainerWidth", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            LabelFontBrushProperty = DependencyProperty.Register("LabelFontBrush", typeof(System.Windows.Media.Brush), typeof(HsComboBox), new UIPropertyMetadata(null));
            LabelHorizontalAlignmentProperty = DependencyProperty.Register("LabelHorizontalAlignment", typeof(System.Windows.HorizontalAlignment), typeof(HsComboBox), new UIPropertyMetadata(System.Windows.HorizontalAlignment.Left));
            LabelVerticalAlignmentProperty = DependencyProperty.Register("LabelVerticalAlignment", typeof(System.Windows.VerticalAlignment), typeof(HsComboBox), new UIPropertyMetadata(System.Windows.VerticalAlignment.Center));
            // The default is SystemFonts.MessageFontSize as read when this initializer runs. A
            // later change to the system font does not alter the default. Values set on
            // LabelFontSize pass through CoercionCallbacks.CoerceMessageFontSize.
            LabelFontSizeProperty = DependencyProperty.Register("LabelFontSize", typeof(double), typeof(HsComboBox), new PropertyMetadata(SystemFonts.MessageFontSize, null, new CoerceValueCallback(CoercionCallbacks.CoerceMessageFontSize)));
            LabelContentMarginProperty = DependencyProperty.Register("LabelContentMargin", typeof(Thickness), typeof(HsComboBox), new UIPropertyMetadata(new Thickness(0)));
            ItemSelectedBackgroundBrushProperty = DependencyProperty.Register("ItemSelectedBackgroundBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new UIPropertyMetadata(null));
            ItemMouseOverBackgroundBrushProperty = DependencyProperty.Register("ItemMouseOverBackgroundBrush", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new UIPropertyMetadata(null));
            // EnableCheckLabelModel shares OnComboBoxPropertyChanged with ItemsSource and the
            // checked-item properties. Unlike them it binds one-way by default, so changes never
            // flow back to a binding source.
            EnableCheckLabelModelProperty = DependencyProperty.Register("EnableCheckLabelModel", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(false, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            // This registers a separate "ItemsSource" property owned by HsComboBox, not the
            // identifier inherited from ItemsControl. Only changes made through this identifier
            // reach OnComboBoxPropertyChanged, so bindings must target the HsComboBox property
            // for the callback to run.
            ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(HsComboBox), new UIPropertyMetadata(null, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            // SelectionModel starts at EnumSelectionModel.Single and has no change callback.
            // Switching it at runtime does not by itself run OnComboBoxPropertyChanged.
            SelectionModelProperty = DependencyProperty.Register("SelectionModel", typeof(EnumSelectionModel), typeof(HsComboBox), new UIPropertyMetadata(EnumSelectionModel.Single));
            DisplayColumnNamesProperty = DependencyProperty.Register("DisplayColumnNames", typeof(string), typeof(HsComboBox), new UIPropertyMetadata(null));
            KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(HsComboBox), new UIPropertyMetadata(null));
            // The separator is a single char that defaults to a comma. A multi-character separator
            // cannot be stored in it.
            SplitMarkProperty = DependencyProperty.Register("SplitMark", typeof(char), typeof(HsComboBox), new UIPropertyMetadata(','));
            // One Style instance is created here and shared as the default by every HsComboBox
            // that leaves EditableTextBoxStyle unset.
            EditableTextBoxStyleProperty = DependencyProperty.Register("EditableTextBoxStyle", typeof(System.Windows.Style), typeof(HsComboBox), new UIPropertyMetadata(new Style()));
            TextSearchModelProperty = DependencyProperty.Register("TextSearchModel", typeof(EnumTextSearchModel), typeof(HsComboBox), new UIPropertyMetadata(EnumTextSearchModel.Strict));
            // InnerText starts as string.Empty rather than null and binds two-way by default. Each
            // change, including one pushed back from the source, runs OnComboBoxPropertyChanged.
            InnerTextProperty = DependencyProperty.Register("InnerText", typeof(string), typeof(HsComboBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            // The default culture is "zh-CN". This is the one property in the list that goes to
            // OnCurrentLanguageChanged rather than OnComboBoxPropertyChanged. It binds two-way
            // by default, so a language change made inside the control flows back to the bound
            // source.
            CurrentLanguageProperty = DependencyProperty.Register("CurrentLanguage", typeof(string), typeof(HsComboBox), new FrameworkPropertyMetadata("zh-CN", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(HsComboBox.OnCurrentLanguageChanged)));
            // The callback runs only when CheckedItems itself is assigned. Adding or removing
            // entries in the list already stored does not set the property, so
            // OnComboBoxPropertyChanged is not triggered. Two-way binding by default lets a list
            // the control assigns reach the source.
            CheckedItemsProperty = DependencyProperty.Register("CheckedItems", typeof(IList), typeof(HsComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            // CheckedItem, the single-item counterpart, also binds two-way by default and shares
            // the same change callback.
            CheckedItemProperty = DependencyProperty.Register("CheckedItem", typeof(object), typeof(HsComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            ToggleBtnBackgroundProperty = DependencyProperty.Register("ToggleBtnBackground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnMouseOverBackgroundProperty = DependencyProperty.Register("ToggleBtnMouseOverBackground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnPressedBackgroundProperty = DependencyProperty.Register("ToggleBtnPressedBackground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnForegroundProperty = DependencyProperty.Register("ToggleBtnForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnMouseOverForegroundProperty = DependencyProperty.Register("ToggleBtnMouseOverForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnPressedForegroundProperty = DependencyProperty.Register("ToggleBtnPressedForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnDisabledForegroundProperty = DependencyProperty.Register("ToggleBtnDisabledForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ItemSelectedForegroundProperty = DependencyProperty.Register("ItemSelectedForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ItemMouseOverForegroundProperty = DependencyProperty.Register("ItemMouseOverForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            DropBackgroundProperty = DependencyProperty.Register("DropBackground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            // ToggleButtonVisibility defaults to Visible and, unlike LockButtonVisibility, is
            // owned only by this class and is not inherited.
            ToggleButtonVisibilityProperty = DependencyProperty.Register("ToggleButtonVisibility", typeof(System.Windows.Visibility), typeof(HsComboBox), new PropertyMetadata(Visibility.Visible));
            IconResourceKeyProperty = HsTextBox.IconResourceKeyProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
            IconMarginProperty = HsTextBox.IconMarginProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.Inherits));
            IconBrushProperty = HsTextBox.IconBrushProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
            // IconWidth is shared with HsTextBox and inherited like the other icon settings.
            // HsComboBox's metadata adds the coercion callback, so values set through this control
            // are coerced. IconHeight below matches it.
            IconWidthProperty = HsTextBox.IconWidthProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            IconHeightProperty = HsTextBox.IconHeightProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            // ColumnWidths holds a DoubleCollection and defaults to null, so there are no widths
            // until a collection is assigned.
            ColumnWidthsProperty = DependencyProperty.Register("ColumnWidths", typeof(DoubleCollection), typeof(HsComboBox), new PropertyMetadata(null));
            // The default corner radius is zero on all four corners. Values set on CornerRadius
            // pass through CoercionCallbacks.CoerceCornerRadius.
            CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(HsComboBox), new UIPropertyMetadata(new CornerRadius(0), null, new CoerceValueCallback(CoercionCallbacks.CoerceCornerRadius)));
            IsVirtualizationedProperty = DependencyProperty.Register("IsVirtualizationed", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            IsEnterDropDownOpenProperty = DependencyProperty.Register("IsEnterDropDownOpen", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            IsEnterDropDownCloseProperty = DependencyProperty.Register("IsEnterDropDownClose", typeof(bool), typeof(HsComboBox) , new UIPropertyMetadata(true));
            IsLockDropDownOpenProperty = DependencyProperty.Register("IsLockDropDownOpen", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            // The Thickness arguments run left, top, right, bottom. For example, (5, 5, 0, 5)
            // gives each item 5 on the left, top and bottom and nothing on the right.
            ItemMarginProperty = DependencyProperty.Register("ItemMargin", typeof(Thickness), typeof(HsComboBox), new UIPropertyMetadata(new Thickness(5, 5, 0, 5)));
            EnableInputMethodProperty = DependencyProperty.Register("EnableInputMethod", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            CanFuzzyMatchProperty = DependencyProperty.Register("CanFuzzyMatch", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsUseParallelLinqProperty = DependencyProperty.Register("IsUseParallelLinq", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            CanSelectAllProperty = DependencyProperty.Register("CanSelectAll", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            CheckBoxStyleProperty = DependencyProperty.Register("CheckBoxStyle", typeof(System.Windows.Style), typeof(HsComboBox), new UIPropertyMetadata(null));
            IsShowToolTipProperty = DependencyProperty.Register("IsShowToolTip", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsScrollerToTopProperty = DependencyProperty.Register("IsScrollerToTop", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsCaretLeftProperty = DependencyProperty.Register("IsCaretLeft", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsScrollToHomeProperty = DependencyProperty.Register("IsScrollToHome", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsCaretAutoChangedProperty = DependencyProperty.Register("IsCaretAutoChanged", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            // The default is int.MaxValue. Every value set on TextMaxLenth is passed through
            // CoercionCallbacks.CoerceNonNegativeInt.
            TextMaxLenthProperty = DependencyProperty.Register("TextMaxLenth", typeof(int), typeof(HsComboBox), new UIPropertyMetadata(int.MaxValue, null, new CoerceValueCallback(CoercionCallbacks.CoerceNonNegativeInt)));
            IsDropDownWidthAutoProperty = DependencyProperty.Register("IsDropDownWidthAuto", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsLeftRightCheckedProperty = DependencyProperty.Register("IsLeftRightChecked", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            DoesRestoreCheckedItemProperty = DependencyProperty.Register("DoesRestoreCheckedItem", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            EnableRemoveItemProperty = DependencyProperty.Register("EnableRemoveItem", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            // Shared with HsTextBox and inherited. The default trimming is
            // TextTrimming.CharacterEllipsis, which is also what LabelRemarkTextTrimming uses
            // further down.
            LabelTextTrimmingProperty = HsTextBox.LabelTextTrimmingProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));
            BtnArrowContentTemplateProperty = DependencyProperty.Register("BtnArrowContentTemplate", typeof(DataTemplate), typeof(HsComboBox), new FrameworkPropertyMetadata(null));
            // IsSelectAll and IsSelectAllFliter are typed bool?, which allows a third, null state
            // besides checked and unchecked. The boxed false default fits that type. Both route
            // changes to OnComboBoxPropertyChanged.
            IsSelectAllProperty = DependencyProperty.Register("IsSelectAll", typeof(bool?), typeof(HsComboBox), new PropertyMetadata(false, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            IsSelectAllFliterProperty = DependencyProperty.Register("IsSelectAllFliter", typeof(bool?), typeof(HsComboBox), new PropertyMetadata(false, new PropertyChangedCallback(HsComboBox.OnComboBoxPropertyChanged)));
            // DeleteIconResourceKey and ClearIconResourceKey hold resource key strings, not icons,
            // and both default to the same key. Changing one does not change the other.
            DeleteIconResourceKeyProperty = DependencyProperty.Register("DeleteIconResourceKey", typeof(string), typeof(HsComboBox), new PropertyMetadata("FsdClearIconKey"));
            LabelRemarkProperty = DependencyProperty.Register("LabelRemark", typeof(string), typeof(HsComboBox), new UIPropertyMetadata(""));
            //Popup
            PopupPlacementProperty = DependencyProperty.Register("PopupPlacement", typeof(PlacementMode), typeof(HsComboBox), new UIPropertyMetadata(PlacementMode.Custom));
            PopupIsTopMostProperty = DependencyProperty.Register("PopupIsTopMost", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(false));
            LabelRemarkBrushProperty = DependencyProperty.Register("LabelRemarkBrush", typeof(System.Windows.Media.Brush), typeof(HsComboBox), new UIPropertyMetadata(null));
            LabelRemarkHorizontalAlignmentProperty = DependencyProperty.Register("LabelRemarkHorizontalAlignment", typeof(System.Windows.HorizontalAlignment), typeof(HsComboBox), new UIPropertyMetadata(System.Windows.HorizontalAlignment.Right));
            LabelRemarkVerticalAlignmentProperty = DependencyProperty.Register("LabelRemarkVerticalAlignment", typeof(System.Windows.VerticalAlignment), typeof(HsComboBox), new UIPropertyMetadata(System.Windows.VerticalAlignment.Center));
            LabelRemarkContentMarginProperty = DependencyProperty.Register("LabelRemarkContentMargin", typeof(Thickness), typeof(HsComboBox), new UIPropertyMetadata(new Thickness(0)));
            LabelRemarkFontSizeProperty = DependencyProperty.Register("LabelRemarkFontSize", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(SystemFonts.MessageFontSize, null, new CoerceValueCallback(CoercionCallbacks.CoerceMessageFontSize)));
            // The default font family is captured from SystemFonts.MessageFontFamily once, when
            // this initializer runs.
            LabelRemarkFontFamilyProperty = DependencyProperty.Register("LabelRemarkFontFamily", typeof(System.Windows.Media.FontFamily), typeof(HsComboBox), new UIPropertyMetadata(SystemFonts.MessageFontFamily));
            LabelRemarkTextTrimmingProperty = HsTextBox.LabelRemarkTextTrimmingProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));
            LabelRemarkContainerWidthProperty = DependencyProperty.Register("LabelRemarkContainerWidth", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            EnableDropDownWhenCtrlAProperty = DependencyProperty.Register("EnableDropDownWhenCtrlA", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            UnderLineBrushProperty = DependencyProperty.Register("UnderLineBrush", typeof(System.Windows.Media.Brush), typeof(HsComboBox), new UIPropertyMetadata(null));
            CheckAllWhenInputtingMacthedProperty = DependencyProperty.Register("CheckAllWhenInputtingMacthed", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            UnderLineVisibilityProperty = DependencyProperty.Register("UnderLineVisibility", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            IsItemContentUnifiedAlignProperty = DependencyProperty.Register("IsItemContentUnifiedAlign", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            IsSameWidthProperty = DependencyProperty.Register("IsSameWidth", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(false));
            DropDownPopupSearchModeProperty = DependencyProperty.Register("DropDownPopupSearchMode", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(false));
            // DropDownPopupSearchVisibility starts Collapsed, while DropDownPopupSearchMode on the
            // line above starts false.
            DropDownPopupSearchVisibilityProperty = DependencyProperty.Register("DropDownPopupSearchVisibility", typeof(Visibility), typeof(HsComboBox), new UIPropertyMetadata(Visibility.Collapsed));
            IsEnableClickDownProperty = DependencyProperty.Register("IsEnableClickDown", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(false));
            WatermarkMarginProperty = HsTextBox.WatermarkMarginProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.Inherits));
            HasValueChangedProperty = DependencyProperty.Register("HasValueChanged", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            // OriginalValue shares its identifier with HsTextBox and is inherited down the tree.
            // On HsComboBox, each change runs OnSelectionStateChanged instead of the combo-box
            // callback.
            OriginalValueProperty = HsTextBox.OriginalValueProperty.AddOwner(typeof(HsComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(HsComboBox.OnSelectionStateChanged)));
            SelectAllOnlyFocusProperty = DependencyProperty.Register("SelectAllOnlyFocus", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            SelectAllOnFocusProperty = DependencyProperty.Register("SelectAllOnFocus", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            SearchColumnNamesProperty = DependencyProperty.Register("SearchColumnNames", typeof(string), typeof(HsComboBox), new UIPropertyMetadata(null));
            ClearIconResourceKeyProperty = DependencyProperty.Register("ClearIconResourceKey", typeof(string), typeof(HsComboBox), new PropertyMetadata("FsdClearIconKey"));
            IsApplyClearIconButtonProperty = DependencyProperty.Register("IsApplyClearIconButton", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(false));
            DefaultItemForegroundProperty = DependencyProperty.Register("DefaultItemForeground", typeof(System.Windows.Media.Brush), typeof(HsComboBox), new UIPropertyMetadata(null));
            IsRepairInputMethodUnderPopupProperty = DependencyProperty.Register("IsRepairInputMethodUnderPopup", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            IsClearTextProperty = DependencyProperty.Register("IsClearText", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            IsRotateDropDownIconProperty = DependencyProperty.Register("IsRotateDropDownIcon", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            ToggleBtnCheckedForegroundProperty = DependencyProperty.Register("ToggleBtnCheckedForeground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ToggleBtnCheckedBackgroundProperty = DependencyProperty.Register("ToggleBtnCheckedBackground", typeof(System.Windows.Media.SolidColorBrush), typeof(HsComboBox), new PropertyMetadata(null));
            ShowValidationPopupProperty = DependencyProperty.Register("ShowValidationPopup", typeof(bool), typeof(HsComboBox), new PropertyMetadata(true));
            IsHasFocuseProperty = DependencyProperty.Register("IsHasFocuse", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false));
            LabelContainerMaxWidthProperty = DependencyProperty.Register("LabelContainerMaxWidth", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            CanSelectItemProperty = DependencyProperty.Register("CanSelectItem", typeof(bool), typeof(HsComboBox), new UIPropertyMetadata(true));
            // The offset starts at 0.0, and values set on it pass through the same
            // CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN as the NaN-default sizes.
            PopupHorizontalOffsetProperty = DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(0.0, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            PopupMinWidthProperty = DependencyProperty.Register("PopupMinWidth", typeof(double), typeof(HsComboBox), new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceGreaterThanZeroOrIsNaN)));
            // Changes to IsSimplifyShow run IgnorePropertyChanged rather than
            // OnComboBoxPropertyChanged.
            IsSimplifyShowProperty = DependencyProperty.Register("IsSimplifyShow", typeof(bool), typeof(HsComboBox), new PropertyMetadata(false,new PropertyChangedCallback(IgnorePropertyChanged)));
            // A Direct routed event is raised only on the HsComboBox itself. Handlers on parent
            // elements never receive it, so listeners must attach to the control directly. Checked
            // and DeleteItem below route the same way and use their own delegate types.
            CustomCheckedAllEvent = EventManager.RegisterRoutedEvent("CustomCheckedAll", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(HsComboBox));
            CheckedEvent = EventManager.RegisterRoutedEvent("Checked", RoutingStrategy.Direct, typeof(HsCheckedEventHandle), typeof(HsComboBox));
            // The LockChanged and ValidationResultChanged identifiers are the same RoutedEvent
            // objects as HsTextBox's. A handler registered through either class's field is
            // registered for the same event.
            LockChangedEvent = HsTextBox.LockChangedEvent.AddOwner(typeof(HsComboBox));
            ValidationResultChangedEvent = HsTextBox.ValidationResultChangedEvent.AddOwner(typeof(HsComboBox));
            // TextChangedEvent is TextBoxBase's routed event with HsComboBox added as an owner. A
            // TextChanged event that reaches this control can be handled through this field just
            // as through TextBoxBase's own.
            TextChangedEvent = TextBoxBase.TextChangedEvent.AddOwner(typeof(HsComboBox));
            DeleteItemEvent = EventManager.RegisterRoutedEvent("DeleteItem", RoutingStrategy.Direct, typeof(HsDeleteItemEventHandle), typeof(HsComboBox));
            // LabelContentMouseLeftButtonDown bubbles, unlike the Direct events above. After the
            // HsComboBox's handlers run, it continues up through each ancestor until a handler
            // marks it handled.
            LabelContentMouseLeftButtonDownEvent = EventManager.RegisterRoutedEvent("LabelContentMouseLeftButtonDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HsComboBox));
        }
    }
}
