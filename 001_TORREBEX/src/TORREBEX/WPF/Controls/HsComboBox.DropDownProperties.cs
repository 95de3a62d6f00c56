/*
 * Exposes the combo box's dependency properties as ordinary CLR properties: check state
 * (CheckedItems, CheckedItem, IsSelectAll), colours for the toggle button, the items and the
 * drop-down area, the left icon, column widths, corner radius, text limits and a series of Boolean
 * behaviour switches. Each getter reads the current effective value from the WPF property system
 * with GetValue, and each setter stores a local value with SetValue, keyed by the class's static
 * Property fields. Bindings, styles and XAML go straight to those fields and skip these wrappers,
 * so any logic added to a wrapper would not run for them. The getters convert in two ways:
 * as-casts give null on a type mismatch, while direct casts and unboxing throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 组合框
    /// </summary>
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        /// <summary>
        /// 选中项集合
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("选中项集合")]
        public IList CheckedItems
        {
            // Reads the effective value, meaning whichever of a local value, binding, style setter
            // or registered default ranks highest in the property system's precedence at the time
            // of the call.
            get
            {
                // The as cast turns any stored object that does not implement IList into null
                // instead of throwing, so a null here can mean either no list or a list of the
                // wrong kind. The same instance is handed back, and adding or removing its items
                // never passes through SetValue, so no change is raised for CheckedItems itself.
                return GetValue(HsComboBox.CheckedItemsProperty) as IList;
            }
            set
            {
                // Assigning a new list replaces the local value. Assigning the same reference
                // again leaves the effective value equal, so the property system raises no change
                // notification for it.
                SetValue(HsComboBox.CheckedItemsProperty, value);
            }
        }
         
        /// <summary>
        /// 当前选中的第一项
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("当前选中的第一项")]
        public Object CheckedItem
        {
            get
            {
                // No cast is applied, so null and an item of any type pass straight through to the
                // caller.
                return GetValue(HsComboBox.CheckedItemProperty);
            }
            set
            {
                // Writes only this one property; the wrapper does not touch CheckedItems or
                // SelectedItem, so keeping them in step is left to whatever reacts to the property
                // change.
                SetValue(HsComboBox.CheckedItemProperty, value);
            }
        }


        /// <summary>
        /// 下拉按钮背景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮背景色")]
        public SolidColorBrush ToggleBtnBackground
        {
            get
            {
                // A brush of another kind, such as a gradient supplied by a style, reads back here
                // as null rather than raising an exception.
                return GetValue(HsComboBox.ToggleBtnBackgroundProperty) as SolidColorBrush;
            }
            set
            {
                // A value set from code is a local value, and it outranks style setters and style
                // triggers. A later theme change made through a style therefore does not show on
                // this instance until ClearValue removes the local value.
                SetValue(HsComboBox.ToggleBtnBackgroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉按钮鼠标覆盖时背景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮鼠标覆盖时背景色")]
        public SolidColorBrush ToggleBtnMouseOverBackground
        {
            get
            {
                // Read the same way as the normal background. A null result means either that
                // nothing is stored or that the stored brush is not a SolidColorBrush.
                return GetValue(HsComboBox.ToggleBtnMouseOverBackgroundProperty) as SolidColorBrush;
            }
            set
            {
                // SetValue first checks dispatcher access, so an assignment from a thread other
                // than the one that owns the control throws InvalidOperationException.
                SetValue(HsComboBox.ToggleBtnMouseOverBackgroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉按钮鼠标按下时背景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮鼠标按下时背景色")]
        public SolidColorBrush ToggleBtnPressedBackground
        {
            get
            {
                // The normal, mouse-over and pressed backgrounds are three separate property
                // entries. Changing one of them leaves the other two unchanged.
                return GetValue(HsComboBox.ToggleBtnPressedBackgroundProperty) as SolidColorBrush;
            }
            set
            {
                // Each assignment replaces only the pressed-state local value. Passing null stores
                // null, and the getter then returns null.
                SetValue(HsComboBox.ToggleBtnPressedBackgroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉按钮前景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮前景色")]
        public SolidColorBrush ToggleBtnForeground
        {
            get
            {
                // The foreground is kept for four states: normal, mouse-over, pressed and
                // disabled. Each is read on its own, and none of these getters falls back to
                // another when its value is null.
                return GetValue(HsComboBox.ToggleBtnForegroundProperty) as SolidColorBrush;
            }
            set
            {
                // Setting the normal foreground does not copy the colour into the mouse-over,
                // pressed or disabled foregrounds.
                SetValue(HsComboBox.ToggleBtnForegroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉按钮鼠标移入时前景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮鼠标移入时前景色")]
        public SolidColorBrush ToggleBtnMouseOverForeground
        {
            get
            {
                // As with the other brush getters, a non-solid brush stored through a style or
                // binding reads as null here.
                return GetValue(HsComboBox.ToggleBtnMouseOverForegroundProperty) as SolidColorBrush;
            }
            set
            {
                // A binding on this property is removed by a local assignment through this setter,
                // except for a two-way binding, which pushes the value back to its source instead.
                SetValue(HsComboBox.ToggleBtnMouseOverForegroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉按钮鼠标按下时前景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮鼠标按下时前景色")]
        public SolidColorBrush ToggleBtnPressedForeground
        {
            get
            {
                // Returns the pressed-state foreground as stored, with no defaulting to the normal
                // foreground when it is null.
                return GetValue(HsComboBox.ToggleBtnPressedForegroundProperty) as SolidColorBrush;
            }
            set
            {
                // Stores the pressed-state foreground as a local value, which outranks any value a
                // style sets for the same property.
                SetValue(HsComboBox.ToggleBtnPressedForegroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉按钮鼠标禁用时前景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉按钮鼠标禁用时前景色")]
        public SolidColorBrush ToggleBtnDisabledForeground
        {
            get
            {
                // Returns null when no SolidColorBrush is stored. A template element bound to it
                // would then get no brush rather than an inherited one.
                return GetValue(HsComboBox.ToggleBtnDisabledForegroundProperty) as SolidColorBrush;
            }
            set
            {
                // Only the disabled-state foreground changes. IsEnabled itself is unaffected.
                SetValue(HsComboBox.ToggleBtnDisabledForegroundProperty, value);
            }
        }

        /// <summary>
        /// 项选中前景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("项选中前景色")]
        public SolidColorBrush ItemSelectedForeground
        {
            get
            {
                // Separate from the toggle-button colours; this value belongs to the list items
                // and is read with the same null-on-mismatch as cast.
                return GetValue(HsComboBox.ItemSelectedForegroundProperty) as SolidColorBrush;
            }
            set
            {
                // Storing the same brush instance again counts as no change, so no change callback
                // fires for it.
                SetValue(HsComboBox.ItemSelectedForegroundProperty, value);
            }
        }

        /// <summary>
        /// 项鼠标覆盖前景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("项鼠标覆盖前景色")]
        public SolidColorBrush ItemMouseOverForeground
        {
            get
            {
                // The mouse-over item colour is held apart from the selected item colour, so one
                // item can need both values, and each is read independently.
                return GetValue(HsComboBox.ItemMouseOverForegroundProperty) as SolidColorBrush;
            }
            set
            {
                // Stores the mouse-over item colour as a local value for this instance only.
                SetValue(HsComboBox.ItemMouseOverForegroundProperty, value);
            }
        }

        /// <summary>
        /// 下拉窗口背景色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("下拉窗口背景色")]
        public SolidColorBrush DropBackground
        {
            get
            {
                // Like the other brush getters, this returns null both when nothing is set and
                // when a non-solid brush is stored.
                return GetValue(HsComboBox.DropBackgroundProperty) as SolidColorBrush;
            }
            set
            {
                // Replaces the drop-down background for this instance only; other combo boxes keep
                // their own effective value.
                SetValue(HsComboBox.DropBackgroundProperty, value);
            }
        }

        /// <summary>
        /// 是否显示右侧下拉按钮
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("是否显示右侧下拉按钮")]
        public Visibility ToggleButtonVisibility
        {
            get
            {
                // Visibility has three members. Hidden keeps the button's layout space while
                // drawing nothing, and Collapsed removes that space as well. If the property ever
                // held null, the unboxing cast would throw NullReferenceException.
                return (Visibility)GetValue(HsComboBox.ToggleButtonVisibilityProperty);
            }
            set
            {
                SetValue(HsComboBox.ToggleButtonVisibilityProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置 左侧图标资源Key值
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置 左侧图标资源Key值")]
        public String IconResourceKey
        {
            get
            {
                // The explicit cast passes null through but throws InvalidCastException for any
                // non-string value. Only the key string is stored here, not the resource it names.
                return (String)GetValue(HsComboBox.IconResourceKeyProperty);
            }
            set
            {
                // Changing the key stores a new string only. Whatever resolves the key to a
                // resource has to react to the property change to pick up the new icon.
                SetValue(HsComboBox.IconResourceKeyProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置左侧图标边距
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置左侧图标边距")]
        public Thickness IconMargin
        {
            get
            {
                // Thickness is a struct, so the getter returns a copy. For example, var m =
                // box.IconMargin; m.Left = 4; changes nothing on the control until box.IconMargin
                // = m is assigned back.
                return (Thickness)GetValue(HsComboBox.IconMarginProperty);
            }
            set
            {
                // A new Thickness(2) sets all four sides to 2, and Thickness(left, top, right,
                // bottom) sets each side separately.
                SetValue(HsComboBox.IconMarginProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置左侧图标颜色
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("获取或设置左侧图标颜色")]
        public SolidColorBrush IconBrush
        {
            get
            {
                // Unlike the as-based brush getters above, this is a direct cast. A Brush of
                // another kind stored through a style or binding makes it throw
                // InvalidCastException, while null passes through.
                return (SolidColorBrush)GetValue(HsComboBox.IconBrushProperty);
            }
            set
            {
                // Stores the icon colour as a local value. A null brush is accepted and read back
                // as null.
                SetValue(HsComboBox.IconBrushProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置左侧图标宽度
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置左侧图标宽度")]
        public Double IconWidth
        {
            get
            {
                // Width and height are separate properties, so setting one neither scales nor
                // constrains the other.
                return (Double)GetValue(HsComboBox.IconWidthProperty);
            }
            set
            {
                // The double is boxed on each assignment before the property system stores it.
                SetValue(HsComboBox.IconWidthProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置左侧图标高度
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置左侧图标高度")]
        public Double IconHeight
        {
            get
            {
                // Unboxed to Double; like the width, this returns the effective value, so an unset
                // height gives the registered default.
                return (Double)GetValue(HsComboBox.IconHeightProperty);
            }
            set
            {
                // Setting the height alone leaves IconWidth as it was, so the icon's proportions
                // are up to the caller.
                SetValue(HsComboBox.IconHeightProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置 多列模式下手动设置各列的宽度
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置 多列模式下手动设置各列的宽度")]
        public DoubleCollection ColumnWidths
        {
            get
            {
                // The cast passes null through, which callers must treat as no widths given, and
                // throws for any other collection type.
                return (DoubleCollection)GetValue(HsComboBox.ColumnWidthsProperty);
            }
            set
            {
                // Assigning a collection stores that reference as the local value, and the getter
                // hands back the same reference.
                SetValue(HsComboBox.ColumnWidthsProperty, value);
            }
        }


        /// <summary>
        /// 获取或设置此元素的角(圆滑边角)
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Description("获取或设置此元素的角到圆的程度。")]
        public CornerRadius CornerRadius
        {
            get
            {
                // CornerRadius is a struct holding TopLeft, TopRight, BottomRight and BottomLeft.
                // For example, new CornerRadius(4) rounds all four corners by 4, and the getter
                // returns a copy, so editing its fields does not affect the control.
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                // Writes CornerRadiusProperty without the class prefix used elsewhere, so the
                // field is resolved through normal name lookup from this class.
                SetValue(CornerRadiusProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否开启虚拟化 
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否开启虚拟化 ")]
        public Boolean IsVirtualizationed
        {
            get
            {
                // Unboxed to Boolean. Unless a value is set, the result is whatever default the
                // property was registered with.
                return (Boolean)GetValue(IsVirtualizationedProperty);
            }
            set
            {
                // The bool is boxed on each assignment before SetValue stores it.
                SetValue(IsVirtualizationedProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置多列模式是否按回车打开下拉框
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置多列模式是否按回车打开下拉框 ")]
        public Boolean IsEnterDropDownOpen
        {
            get
            {
                // The Enter-to-open and Enter-to-close switches are two independent properties;
                // neither wrapper reads or adjusts the other, so both can be true at once.
                return (Boolean)GetValue(IsEnterDropDownOpenProperty);
            }
            set
            {
                // Stores only the open-on-Enter flag; the close-on-Enter flag keeps its own value.
                SetValue(IsEnterDropDownOpenProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置多列模式是否按回车关闭下拉框
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置多列模式是否按回车关闭下拉框 ")]
        public Boolean IsEnterDropDownClose
        {
            get
            {
                // Read separately from IsEnterDropDownOpen, so its value is whatever was set or
                // registered for this property alone.
                return (Boolean)GetValue(IsEnterDropDownCloseProperty);
            }
            set
            {
                SetValue(IsEnterDropDownCloseProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置多列模式锁定按钮锁定后是否还能打开下拉框
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置多列模式锁定按钮锁定后是否还能打开下拉框 ")]
        public Boolean IsLockDropDownOpen
        {
            get
            {
                // A plain Boolean read; nothing in the wrapper checks any lock state, it only
                // reports the stored flag.
                return (Boolean)GetValue(IsLockDropDownOpenProperty);
            }
            set
            {
                // Stores only the flag; any current drop-down state is left as it is.
                SetValue(IsLockDropDownOpenProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置下拉选项区域内容边距
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置下拉选项区域内容边距")]
        public Thickness ItemMargin
        {
            get
            {
                // Another Thickness struct: the getter's result is a copy, so the whole margin
                // must be assigned back to change it.
                return (Thickness)GetValue(ItemMarginProperty);
            }
            set
            {
                SetValue(ItemMarginProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否支持输入法切换
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否支持输入法切换")]
        public Boolean EnableInputMethod
        {
            get
            {
                // Returns the effective flag. A value set in a style is seen here only while no
                // local value overrides it.
                return (Boolean)GetValue(EnableInputMethodProperty);
            }
            set
            {
                // A local value set here outranks the same property set by a style.
                SetValue(EnableInputMethodProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否支持模糊匹配
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("是否启动选中项模糊匹配")]
        public Boolean CanFuzzyMatch
        {
            get
            {
                // Unboxed straight from the stored object; if the stored value were null, the
                // unboxing would throw NullReferenceException.
                return (Boolean)GetValue(CanFuzzyMatchProperty);
            }
            set
            {
                SetValue(CanFuzzyMatchProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否启用Linq并行化
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("是否启用并行化Linq查找以提高检索速度")]
        public Boolean IsUseParallelLinq
        {
            get
            {
                // Only the switch is stored here; the wrapper itself runs no query.
                return (Boolean)GetValue(IsUseParallelLinqProperty);
            }
            set
            {
                // Stores only the switch; no search is started or restarted by this assignment.
                SetValue(IsUseParallelLinqProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否支持全选
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否支持全选")]
        public Boolean CanSelectAll
        {
            get
            {
                // Reports whether selecting all is allowed. The current all-selected state is held
                // apart in IsSelectAll.
                return (Boolean)GetValue(CanSelectAllProperty);
            }
            set
            {
                // Changing this flag leaves IsSelectAll and CheckedItems as they were.
                SetValue(CanSelectAllProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置多列多选样式复选框样式
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置多列多选样式复选框样式")]
        public Style CheckBoxStyle
        {
            get
            {
                // The as cast yields null both when no style is set and when the stored object is
                // not a Style. A Style applied to an element must have a TargetType that fits that
                // element's type.
                return GetValue(CheckBoxStyleProperty) as Style;
            }
            set
            {
                // Assigning a style replaces the reference only. A Style that is already in use is
                // sealed and can no longer be modified.
                SetValue(CheckBoxStyleProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否显示ToolTip
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否显示ToolTip")]
        public Boolean IsShowToolTip
        {
            get
            {
                // Read as a Boolean switch; the wrapper builds no tooltip content of its own.
                return (Boolean)GetValue(IsShowToolTipProperty);
            }
            set
            {
                SetValue(IsShowToolTipProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否在文本改变时保持滚动条置顶
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否在文本改变时保持滚动条置顶")]
        public Boolean IsScrollerToTop
        {
            get
            {
                // Returns the stored flag without touching any scroll position.
                return (Boolean)GetValue(IsScrollerToTopProperty);
            }
            set
            {
                SetValue(IsScrollerToTopProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否选中后将光标居左
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否选中后将光标居左")]
        public Boolean IsCaretLeft
        {
            get
            {
                // Like the other caret flags below, this only reports a stored value. The caret is
                // not moved by reading or writing it.
                return (Boolean)GetValue(IsCaretLeftProperty);
            }
            set
            {
                SetValue(IsCaretLeftProperty, value);
            }
        }

        /// <summary>
        /// 单选时选中项内容过长时显示前半段
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("单选时选中项内容过长时显示前半段")]
        public Boolean IsScrollToHome
        {
            get
            {
                // Separate from IsCaretLeft, so each of the two flags can be set without affecting
                // the other.
                return (Boolean)GetValue(IsScrollToHomeProperty);
            }
            set
            {
                SetValue(IsScrollToHomeProperty, value);
            }
        }

        /// <summary>
        /// 是否自动改变光标位置在编辑选中项时
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("是否自动改变光标位置在编辑选中项时")]
        public Boolean IsCaretAutoChanged
        {
            get
            {
                // Unboxed to Boolean from the effective value, with no coupling to IsCaretLeft or
                // IsScrollToHome in this wrapper.
                return (Boolean)GetValue(IsCaretAutoChangedProperty);
            }
            set
            {
                SetValue(IsCaretAutoChangedProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置文本框可输入的的最大字符数
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置文本框可输入的的最大字符数")]
        public Int32 TextMaxLenth
        {
            get
            {
                // Unboxed to Int32. The wrapper checks no range, so a zero or negative value is
                // stored as given.
                return (Int32)GetValue(TextMaxLenthProperty);
            }
            set
            {
                // The integer is passed to SetValue as is; any range check happens in the property
                // system, not here.
                SetValue(TextMaxLenthProperty, value);
            }
        }
         
        /// <summary>
        /// 获取或设置是否下拉部分宽度自适应
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否下拉部分宽度自适应")]
        public Boolean IsDropDownWidthAuto
        {
            get
            {
                // Returns the stored switch only; no width is measured or computed when it is
                // read.
                return (Boolean)GetValue(IsDropDownWidthAutoProperty);
            }
            set
            {
                SetValue(IsDropDownWidthAutoProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否在全选状态下可以左右切换选中项
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否在全选状态下可以左右切换选中项")]
        public Boolean IsLeftRightChecked
        {
            get
            {
                // Independent of IsSelectAll and CanSelectAll; this getter reads its own entry
                // only.
                return (Boolean)GetValue(IsLeftRightCheckedProperty);
            }
            set
            {
                SetValue(IsLeftRightCheckedProperty, value);
            }
        }

        /// <summary>
        /// 单选时是否在失去焦点后恢复选中项
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("单选时是否在失去焦点后恢复选中项 ")]
        public Boolean DoesRestoreCheckedItem
        {
            get
            {
                // Returns the flag as stored; no item is restored when it is read or written.
                return (Boolean)GetValue(DoesRestoreCheckedItemProperty);
            }
            set
            {
                SetValue(DoesRestoreCheckedItemProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置是否支持项删除
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置是否支持项删除")]
        public Boolean EnableRemoveItem
        {
            get
            {
                // A Boolean switch read from the property system. It removes nothing on its own.
                return (Boolean)GetValue(EnableRemoveItemProperty);
            }
            set
            {
                SetValue(EnableRemoveItemProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置用省略号代替左侧多余文本
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Description("获取或设置用省略号代替左侧多余文本")]
        public TextTrimming LabelTextTrimming
        {
            get
            {
                // TextTrimming has three members: None, CharacterEllipsis and WordEllipsis, which
                // cut at a character or a word boundary and add an ellipsis.
                return (TextTrimming)GetValue(LabelTextTrimmingProperty);
            }
            set
            {
                // Stores the trimming mode as a local value on this control only.
                SetValue(LabelTextTrimmingProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置下拉按钮内容模板
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置下拉按钮内容模板")]
        public DataTemplate BtnArrowContentTemplate
        {
            get
            {
                // The direct cast passes null through when no template is set, and throws
                // InvalidCastException for any object that is not a DataTemplate.
                return (DataTemplate)GetValue(BtnArrowContentTemplateProperty);
            }
            set
            {
                // Stores the template reference. Elements built from a template are created when
                // it is applied, so changing this property later only has effect where the
                // template is applied again.
                SetValue(BtnArrowContentTemplateProperty, value);
            }
        }
         
        /// <summary>
        /// 获取或设置全选状态
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "为了致使属性出现在设计器中")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.ComponentModel.Description("获取或设置全选状态")]
        public Nullable<Boolean> IsSelectAll
        {
            get
            {
                // A Nullable<Boolean>, so the cast passes a stored null through as a null value.
                // Callers must therefore handle three states: true, false and null.
                return (Nullable<Boolean>)GetValue(IsSelectAllProperty);
            }
            set
            {
                // Assigning null stores a null reference, which stays distinct from false when
                // read back.
                SetValue(IsSelectAllProperty, value);
            }
        }

    }
}
