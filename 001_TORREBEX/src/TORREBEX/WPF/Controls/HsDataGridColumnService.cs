/*
 * Defines WPF attached properties, owned by HsDataGridColumnService, that store filter settings
 * for a column. The settings are whether filtering, search filtering and direct search filtering
 * are on, the path to filter by, a display converter and its parameter, whether the column appears
 * in the column manager, and a read-only flag for existing filter conditions. Each property has a
 * static Get/Set pair that calls GetValue/SetValue on the target, so the values live in that
 * object's own property store and this class holds no per-column state. Every property except
 * IsVisibilityInColunmManager sends its changes to the shared OnFilterStyleChanged callback.
 */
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
        /// Stores the filter path as a string defaulting to string.Empty, so an unset column reads
        /// back as an empty string, not null, unless null is set explicitly. Like EnableFilter, it
        /// is marked Inherits and AffectsArrange, so a value set on an ancestor element is seen by
        /// descendants, and a change invalidates arrange on a FrameworkElement target.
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

        /// <summary>
        /// Stores an IValueConverter that defaults to null. Unlike the flags above it has no
        /// AffectsArrange option, so changing it does not invalidate layout, but it is still
        /// inherited and still reaches OnFilterStyleChanged.
        /// </summary>
        public static readonly DependencyProperty FilterDisplayConverterProperty = DependencyProperty.RegisterAttached(
            "FilterDisplayConverter",
            typeof(IValueConverter),
            typeof(HsDataGridColumnService),
            new FrameworkPropertyMetadata(
                default(IValueConverter),
                FrameworkPropertyMetadataOptions.Inherits,
                OnFilterStyleChanged));

        /// <summary>
        /// Paired with FilterDisplayConverter as the converter parameter. It is registered as
        /// object, so any value, including null (the default), is accepted without a type check.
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
        /// The default(bool) is false, so search filtering stays off until it is set on the column
        /// or inherited from an ancestor element.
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
        /// Also defaults to false. It is kept separate from EnableSearchFilter, and the two flags
        /// can be set independently, since nothing here ties one to the other.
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
            // The stored value is unboxed to bool and is false when nothing is set or inherited. A
            // null obj throws NullReferenceException at the GetValue call.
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
            // Setting a local value here takes precedence over any value inherited through the
            // Inherits option, until ClearValue removes it.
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
            // The cast is a reference cast, so an explicitly stored null comes back as null. An
            // unset value comes back as the registered string.Empty default.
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
            // A null value is stored as is, which is different from the string.Empty default that
            // an unset property reports.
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
            // Returns null when no converter is set or inherited, so callers must handle a missing
            // converter.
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
            // The converter object is stored by reference and is not wrapped or checked.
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
            // No cast is needed because the property is typed object, and the stored value is
            // returned unchanged.
            return obj.GetValue(FilterDisplayConverterParamterProperty);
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
            // Any object can be stored as the parameter, since the registered type is object.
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
            // Reads through the key's DependencyProperty, because GetValue takes the public
            // identifier rather than the DependencyPropertyKey, and returns false until a value
            // has been written.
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
            // Writes through the DependencyPropertyKey overload of SetValue, which is the only way
            // to change a read-only attached property. This setter is internal, so code outside
            // the assembly that writes it must hold the key itself. Each write that changes the
            // value raises OnFilterStyleChanged.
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
            // Returns false when the flag has not been set on the column or inherited from an
            // ancestor.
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
            // Writing a local value stops this object from following an inherited ancestor value
            // for this flag.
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
            // Returns false when the flag has not been set on the column or inherited from an
            // ancestor.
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
            // Writing a local value stops this object from following an inherited ancestor value
            // for this flag.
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
            // Defaults to true, so a column counts as visible in the column manager unless false
            // is set on it directly. This property has no Inherits option, so an ancestor's value
            // does not carry over.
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
            // Because this property has no change callback and no layout options, setting it only
            // updates the stored value that GetIsVisibilityInColunmManager reads.
            obj.SetValue(IsVisibilityInColunmManagerProperty, value);
        }

        /// <summary>
        /// Shared PropertyChangedCallback for every property registered above except
        /// IsVisibilityInColunmManager. WPF calls it after each change to the effective value,
        /// passing d as the object whose value changed and e with the property and its old and new
        /// values.
        /// </summary>
        [
            MethodImpl(MethodImplOptions.NoInlining)
        ]
        static void OnFilterStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
