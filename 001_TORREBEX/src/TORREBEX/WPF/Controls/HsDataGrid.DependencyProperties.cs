/*
 * Declares the bindable surface of the HsDataGrid control: a static constructor registers its
 * styling, filter, loading-mask, watermark, row-replacement and expansion dependency properties, a
 * few attached and read-only properties, and its direct routed events, each with the value the
 * control starts from. Three properties (ToolIconLocation, CanReplaceRow and ExpandMode) send
 * changes to the shared OnGridPropertyChanged callback, while the rest only store values for
 * bindings and other parts of the class to read. The private helpers below read loading-mask state
 * and pass the current FilterConditions to the filtering routine. They also refresh every source
 * item when data refresh is switched on, and keep the columnHeaders map from each column to its
 * live header in step with that column's filter settings.
 */
namespace TORREBEX.WPF.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Threading;
    using TORREBEX.WPF.Controls.Properties;

    public partial class HsDataGrid : DataGrid
    {
        /// <summary>
        /// The static constructor runs once, before the first HsDataGrid is created or any static
        /// member is read, so every property and event field is assigned before instance code or
        /// XAML can use it. Registering the same name twice for this owner type makes the property
        /// system throw, so each name may appear only once here.
        /// </summary>
        static HsDataGrid()
        {
            // The default draws only the left and top edges: left 1, top 1, right 0, bottom 0.
            HeaderBorderThicknessProperty = DependencyProperty.Register(
                "HeaderBorderThickness",
                typeof(Thickness),
                typeof(HsDataGrid),
                new UIPropertyMetadata(new Thickness(1, 1, 0, 0)));

            // This brush and the ones down to DataGridRowBorderSelectedBrush are typed
            // SolidColorBrush, so the property system rejects a gradient or other Brush subclass.
            // They default to null and have no change callback, so a value takes effect only
            // through whatever binds to it.
            DataGridHeaderBackgroundMouseOverBrushProperty = DependencyProperty.Register(
                "DataGridHeaderBackgroundMouseOverBrush",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            DataGridRowBackgroundMouseOverBrushProperty = DependencyProperty.Register(
                "DataGridRowBackgroundMouseOverBrush",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            DataGridRowBorderMouseOverBrushProperty = DependencyProperty.Register(
                "DataGridRowBorderMouseOverBrush",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            DataGridRowBorderBrushProperty = DependencyProperty.Register(
                "DataGridRowBorderBrush",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            DataGridRowBackgroundSelectedBrushProperty = DependencyProperty.Register(
                "DataGridRowBackgroundSelectedBrush",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            RowMouseOverForegroundProperty = DependencyProperty.Register(
                "RowMouseOverForeground",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            RowSelectedForegroundProperty = DependencyProperty.Register(
                "RowSelectedForeground",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            DataGridRowBorderSelectedBrushProperty = DependencyProperty.Register(
                "DataGridRowBorderSelectedBrush",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new UIPropertyMetadata(null));

            // Zero on all four sides, so cells get no extra spacing unless a style or caller sets
            // one.
            CellMarginProperty = DependencyProperty.Register(
                "CellMargin",
                typeof(Thickness),
                typeof(HsDataGrid),
                new UIPropertyMetadata(new Thickness(0)));

            // Only the right side gets space (0,0,8,0), which separates the filter area from the
            // sort area in the header.
            ColumnFilterSortMarginProperty = DependencyProperty.Register(
              "ColumnFilterSortMargin",
              typeof(Thickness),
              typeof(HsDataGrid),
              new UIPropertyMetadata(new Thickness(0, 0, 8, 0)));

            // Starts as ColumnFilterModel.And; changing it raises no callback here, so code that
            // reads the value picks up the new one only the next time it runs.
            ColumnFilterModelProperty = DependencyProperty.Register(
                "ColumnFilterModel",
                typeof(ColumnFilterModel),
                typeof(HsDataGrid),
                new UIPropertyMetadata(ColumnFilterModel.And));


            // The tool icon is off by default. The properties that follow give its resource key,
            // its size, its position and its tooltip.
            EnableToolIconProperty = DependencyProperty.Register(
                "EnableToolIcon",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            // This is a resource key looked up by name, not an image, so a value with no matching
            // resource finds nothing.
            ToolIconResourceKeyProperty = DependencyProperty.Register(
                "ToolIconResourceKey",
                typeof(string),
                typeof(HsDataGrid),
                new PropertyMetadata("ImageFeature"));

            // Default 25 by 25 units.
            ToolIconSizeProperty = DependencyProperty.Register(
                "ToolIconSize",
                typeof(Size),
                typeof(HsDataGrid),
                new PropertyMetadata(new Size(25, 25)));

            // Defaults to (0,0). A change goes to OnGridPropertyChanged, but the property system
            // calls it only when the stored value actually differs, so assigning the current value
            // again does nothing.
            ToolIconLocationProperty = DependencyProperty.Register(
                "ToolIconLocation",
                typeof(Point),
                typeof(HsDataGrid),
                new PropertyMetadata(new Point(), OnGridPropertyChanged));

            // Together with the next two, this describes the loading mask: no template, Collapsed,
            // and a nullable value whose null means nothing has been set, which is distinct from
            // 0.
            LoadingMaskTemplateProperty = DependencyProperty.Register(
                "LoadingMaskTemplate",
                typeof(DataTemplate),
                typeof(HsDataGrid),
                new PropertyMetadata(null));

            LoadingMaskVisibilityProperty = DependencyProperty.Register(
                "LoadingMaskVisibility",
                typeof(Visibility),
                typeof(HsDataGrid),
                new PropertyMetadata(Visibility.Collapsed));

            LoadingMaskValueProperty = DependencyProperty.Register(
                "LoadingMaskValue",
                typeof(double?),
                typeof(HsDataGrid),
                new PropertyMetadata(null));

            // Starts as DetailDisplayModel.SelectedVisible and has no change callback.
            DetailDisplayModelProperty = DependencyProperty.Register(
                "DetailDisplayModel",
                typeof(DetailDisplayModel),
                typeof(HsDataGrid),
                new PropertyMetadata(DetailDisplayModel.SelectedVisible));

            ExpanderArrowResourceKeyProperty = DependencyProperty.Register(
                "ExpanderArrowResourceKey",
                typeof(string),
                typeof(HsDataGrid),
                new PropertyMetadata("ExpanderArrow"));

            // Unlike most flags here, this one defaults to true.
            SelectAllButtonStyleActivatedProperty = DependencyProperty.Register(
              "SelectAllButtonStyleActivated",
              typeof(bool),
              typeof(HsDataGrid),
              new PropertyMetadata(true));

            IsScrollBarStretchProperty = DependencyProperty.Register(
              "IsScrollBarStretch",
              typeof(bool),
              typeof(HsDataGrid),
              new PropertyMetadata(false));

            ScrollViewBackgroundProperty = DependencyProperty.Register(
               "ScrollViewBackground",
               typeof(Brush),
               typeof(HsDataGrid),
               new PropertyMetadata(null));

            // RegisterReadOnly returns a DependencyPropertyKey rather than a DependencyProperty.
            // Only code holding the key, that is this class, can set the value, while outside code
            // can only read it. Bindings use the registered name "FilterConditions", not the field
            // name.
            ReadOnlyStatePropertyKey = DependencyProperty.RegisterReadOnly(
               "FilterConditions",
                typeof(Dictionary<String, List<FilterCondition>>),
                typeof(HsDataGrid),
                new PropertyMetadata(null));

            // A second read-only property, registered under the name "FilteredCollection" and null
            // until the class sets it through its key.
            ReadOnlyRowsPropertyKey = DependencyProperty.RegisterReadOnly(
              "FilteredCollection",
              typeof(IList),
              typeof(HsDataGrid),
              new PropertyMetadata(null));

            // Defaults to false, and a change goes to the same OnGridPropertyChanged callback as
            // ToolIconLocation.
            CanReplaceRowProperty = DependencyProperty.Register("CanReplaceRow",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false, OnGridPropertyChanged));

            RowBorderBrushWhenReplaceRowProperty = DependencyProperty.Register("RowBorderBrushWhenReplaceRow",
               typeof(Brush),
               typeof(HsDataGrid),
               new PropertyMetadata(null));

            CanHeaderScrollProperty = DependencyProperty.Register(
                "CanHeaderScroll",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            CanCreateAutoColumnProperty = DependencyProperty.Register(
                "CanCreateAutoColumn",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            // Starts as DataGridExpandMode.ZeroOrMore; a change also goes to
            // OnGridPropertyChanged.
            ExpandModeProperty = DependencyProperty.Register(
               "ExpandMode",
               typeof(DataGridExpandMode),
               typeof(HsDataGrid),
               new PropertyMetadata(DataGridExpandMode.ZeroOrMore,OnGridPropertyChanged));

            // An empty PropertyMetadata leaves the default at null, so no check box style is
            // applied until one is set.
            FilterCheckBoxStyleProperty = DependencyProperty.Register(
                "FilterCheckBoxStyle",
                typeof(Style),
                typeof(HsDataGrid),
                new PropertyMetadata());

            IsCfpCloseWhenBtnCommitProperty = DependencyProperty.Register(
                "IsCfpCloseWhenBtnCommit",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            IsPreviewFilterProperty = DependencyProperty.Register(
                "IsPreviewFilter",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            // An attached property with Inherits: a value set on the grid flows down the element
            // tree to every descendant that does not set its own, so nested parts can read it
            // without a binding. It is Collapsed by default, as is DownButtonVisibility below.
            UpButtonVisibilityProperty = DependencyProperty.RegisterAttached(
                "UpButtonVisibility",
                typeof(Visibility),
                typeof(HsDataGrid),
                new FrameworkPropertyMetadata(Visibility.Collapsed, FrameworkPropertyMetadataOptions.Inherits));

            DownButtonVisibilityProperty = DependencyProperty.RegisterAttached(
                "DownButtonVisibility",
                typeof(Visibility),
                typeof(HsDataGrid),
                new FrameworkPropertyMetadata(Visibility.Collapsed, FrameworkPropertyMetadataOptions.Inherits));

            // This one is attached but not inherited, so it holds only on the element where it is
            // set and defaults to true.
            IsConfirmButtonVisibleProperty = DependencyProperty.RegisterAttached(
               "IsConfirmButtonVisible",
               typeof(bool),
               typeof(HsDataGrid),
               new FrameworkPropertyMetadata(true));

            // The default collection is created once here and shared by every element that has no
            // value of its own. Adding to it through one grid's default is therefore seen by every
            // other grid that also uses the default.
            DataGridGroupListProperty = DependencyProperty.RegisterAttached(
                "DataGridGroupList",
                typeof(ObservableCollection<DataGridGroupModel>),
                typeof(HsDataGrid),
                new FrameworkPropertyMetadata(new ObservableCollection<DataGridGroupModel>()));

            ToolManagerModeProperty = DependencyProperty.Register(
              "ToolManagerMode",
              typeof(DataGridToolManagerMode),
              typeof(HsDataGrid),
              new PropertyMetadata(DataGridToolManagerMode.ColumnManager));

            // An int with default 10.
            FilterToSortDistanceProperty = DependencyProperty.Register(
              "FilterToSortDistance",
              typeof(int),
              typeof(HsDataGrid),
              new PropertyMetadata(10));

            // The localized string is read from the resources once, when the type initializes, so
            // the default follows the UI culture in effect at that moment.
            ToolIconToolTipProperty = DependencyProperty.Register(
                "ToolIconToolTip",
                typeof(string),
                typeof(HsDataGrid),
                new PropertyMetadata(Properties.Resources.DataGrid_ColumnManager));

            // ConvertFromString returns object, hence the cast to Color. One brush instance is
            // built here and shared as the default by every grid.
            ExpanderIconButtonForegroundProperty = DependencyProperty.Register(
                "ExpanderIconButtonForeground",
                typeof(SolidColorBrush),
                typeof(HsDataGrid),
                new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000"))));

            IsExpandRowDetailsProperty = DependencyProperty.Register(
             "IsExpandRowDetails",
             typeof(bool),
             typeof(HsDataGrid),
             new PropertyMetadata(false));

            // An int defaulting to 1000; nothing in this file reads it.
            RefreshWaitingTimeProperty = DependencyProperty.Register(
             "RefreshWaitingTime",
             typeof(int),
             typeof(HsDataGrid),
             new PropertyMetadata(1000));

            IsScrollBarContextMenuProperty = DependencyProperty.Register(
             "IsScrollBarContextMenu",
             typeof(bool),
             typeof(HsDataGrid),
             new PropertyMetadata(true));

            // An attached string that defaults to empty. WaterMarkBrush below defaults to the
            // shared Brushes.Black.
            WaterMarkProperty = DependencyProperty.RegisterAttached(
                "WaterMark",
                typeof(string),
                typeof(HsDataGrid),
                new FrameworkPropertyMetadata(string.Empty));

            WaterMarkBrushProperty = DependencyProperty.RegisterAttached(
                "WaterMarkBrush",
                typeof(Brush),
                typeof(HsDataGrid),
                new FrameworkPropertyMetadata(Brushes.Black));

            // The (double) cast is needed: a bare 1 would box as an int, and Register throws when
            // the default's type does not match the declared type. The same holds for the other
            // double defaults below.
            DataGridOpacityProperty = DependencyProperty.Register(
                "DataGridOpacity",
                typeof(double),
                typeof(HsDataGrid),
                new PropertyMetadata((double)1));

            WaterMarkOpacityProperty = DependencyProperty.Register(
                "WaterMarkOpacity",
                typeof(double),
                typeof(HsDataGrid),
                new PropertyMetadata((double)1));

            WaterMarkSizeProperty = DependencyProperty.Register(
                "WaterMarkSize",
                typeof(double),
                typeof(HsDataGrid),
                new PropertyMetadata((double)24));

            // The default rotates by -10 degrees, and one RotateTransform instance is shared by
            // every grid that keeps the default.
            WaterMarkRotateTransformProperty = DependencyProperty.Register(
                "WaterMarkRotateTransform",
                typeof(Transform),
                typeof(HsDataGrid),
                new PropertyMetadata(new RotateTransform(-10)));

            IsShieldCopyProperty = DependencyProperty.Register(

                "IsShieldCopy",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));
            // 0.0d keeps the default a double for the same type-matching reason.
            ReplaceRowArgsDistanceProperty = DependencyProperty.Register(

                "ReplaceRowArgsDistance",
                typeof(double),
                typeof(HsDataGrid),
                new PropertyMetadata(0.0d));
            // Declared as double? so null is allowed. The cast makes the default 40, not null.
            ColumnHeaderMinHeightProperty = DependencyProperty.Register(
                 "ColumnHeaderMinHeight",
                typeof(double?),
                typeof(HsDataGrid),
                new PropertyMetadata((double?)40.0d));

            // This and the next two properties hold references to live elements (a scroll bar, a
            // scroll viewer and a row) and stay null until code sets them.
            VerticalScrollBarProperty = DependencyProperty.Register(
               "VerticalScrollBar",
               typeof(ScrollBar),
               typeof(HsDataGrid),
               new PropertyMetadata(null));

            DataGridScrollViewerProperty = DependencyProperty.Register(
             "DataGridScrollViewer",
             typeof(ScrollViewer),
             typeof(HsDataGrid),
             new PropertyMetadata(null));

            ExpandedRowProperty = DependencyProperty.Register(
              "ExpandedRow",
              typeof(DataGridRow),
              typeof(HsDataGrid),
              new PropertyMetadata(null));

            ExpandBtnVisibilityProperty = DependencyProperty.Register(
              "ExpandBtnVisibility",
              typeof(bool),
              typeof(HsDataGrid),
              new PropertyMetadata(true));

            // This flag gates RefreshDataItems below; while it is false, that method does nothing.
            IsUseDataRefreshProperty = DependencyProperty.Register(
              "IsUseDataRefresh",
              typeof(bool),
              typeof(HsDataGrid),
              new PropertyMetadata(false));

            IsAdaptiveWidthProperty = DependencyProperty.Register(
                "IsAdaptiveWidth",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));
            IsAdaptiveHeightProperty = DependencyProperty.Register(
            "IsAdaptiveHeight",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            AutoFilterItemSourceChangedProperty = DependencyProperty.Register(
                "AutoFilterItemSourceChanged",
                typeof(bool),
                typeof(HsDataGrid),
                new PropertyMetadata(false));

            // Every event here uses RoutingStrategy.Direct: it is raised only on the grid itself
            // and does not bubble or tunnel, so handlers must attach directly to the grid
            // instance.
            FilterToolDiscerningEvent = EventManager.RegisterRoutedEvent(
               "FilterToolDiscerning",
               RoutingStrategy.Direct,
               typeof(FilterToolDiscerningEventHandle),
               typeof(HsDataGrid));

            FilterCommittingEvent = EventManager.RegisterRoutedEvent(
               "FilterCommitting",
               RoutingStrategy.Direct,
               typeof(FilterCommittingEventHandle),
               typeof(HsDataGrid));

            CustomHeaderFilterEvent = EventManager.RegisterRoutedEvent(
               "CustomHeaderFilter",
               RoutingStrategy.Direct,
               typeof(CustonFilterEventHandle),
               typeof(HsDataGrid));

            ColumnsDisplayChangedEvent = EventManager.RegisterRoutedEvent(
             "ColumnsDisplayChanged",
             RoutingStrategy.Direct,
             typeof(RoutedEventArgs),
             typeof(HsDataGrid));

            ColumnsConfirmChangedEvent = EventManager.RegisterRoutedEvent(
             "ColumnsConfirmChanged",
             RoutingStrategy.Direct,
             typeof(RoutedEventArgs),
             typeof(HsDataGrid));

            GroupConfirmChangedEvent = EventManager.RegisterRoutedEvent(
             "GroupConfirmChanged",
             RoutingStrategy.Direct,
             typeof(RoutedEventArgs),
             typeof(HsDataGrid));

            ToolIconClickEvent = EventManager.RegisterRoutedEvent(
              "ToolIconClick",
              RoutingStrategy.Direct,
              typeof(ToolIconClickEventHandle),
              typeof(HsDataGrid));


            RowReplacingEvent = EventManager.RegisterRoutedEvent(
             "RowReplacing",
             RoutingStrategy.Direct,
             typeof(RowReplacingEventHandle),
             typeof(HsDataGrid));

            RowReplacedEvent = EventManager.RegisterRoutedEvent(
               "RowReplaced",
               RoutingStrategy.Direct,
               typeof(RowReplacedEventHandle),
               typeof(HsDataGrid));

            FilterPopupClosedEvent = EventManager.RegisterRoutedEvent(
              "FilterPopupClosed",
              RoutingStrategy.Direct,
              typeof(RoutedEventArgs),
              typeof(HsDataGrid));

            ColumnToolPopupClosedEvent = EventManager.RegisterRoutedEvent(
             "ColumnToolPopupClosed",
             RoutingStrategy.Direct,
             typeof(RoutedEventArgs),
             typeof(HsDataGrid));
            FilterStartingEvent = EventManager.RegisterRoutedEvent(
               "FilterStarting",
               RoutingStrategy.Direct,
               typeof(RoutedEventArgs),
               typeof(HsDataGrid));
            FilterEndingEvent = EventManager.RegisterRoutedEvent(
               "FilterEnding",
               RoutingStrategy.Direct,
               typeof(RoutedEventArgs),
               typeof(HsDataGrid));
            HsDataGridScrollChangedEvent = EventManager.RegisterRoutedEvent(
              "HsDataGridScrollChanged",
              RoutingStrategy.Direct,
              typeof(RoutedEventArgs),
              typeof(HsDataGrid));

            RowDetailsExpandedEvent = EventManager.RegisterRoutedEvent(
             "RowDetailsExpanded",
             RoutingStrategy.Direct,
             typeof(RoutedEventArgs),
             typeof(HsDataGrid));
        }

        /// <summary>
        /// Returns the boxed value, so callers must cast it to Visibility.
        /// </summary>
        private object GetLoadingMaskVisibility()
        {
            return GetValue(LoadingMaskVisibilityProperty);
        }

        /// <summary>
        /// Returns the boxed double? value, which is null when no value has been set.
        /// </summary>
        private object GetLoadingMaskValue()
        {
            return GetValue(LoadingMaskValueProperty);
        }

        /// <summary>
        /// Passes whatever FilterConditions holds at the moment of the call, including null if the
        /// class has not set it through its key.
        /// </summary>
        private void ApplyFilters()
        {
            StartFilterMethod(FilterConditions);
        }

        /// <summary>
        /// Does nothing when there is no ItemsSource or data refresh is off. An empty source makes
        /// no calls, and otherwise RefreshDataItem is called once for each item in enumeration
        /// order.
        /// </summary>
        private void RefreshDataItems()
        {
            if (ItemsSource != null && IsUseDataRefresh)
            {
                foreach (var item in ItemsSource)
                    RefreshDataItem(item);
            }
        }

        /// <summary>
        /// The argument is expected to be a DataGridColumnHeader. With the as cast, any other
        /// object becomes null, and the Column access on the next line would throw.
        /// </summary>
        private void TrackColumnHeader(object header)
        {
            var arg = header as DataGridColumnHeader;
            // Headers that are not bound to a column are skipped and never stored in the map.
            if (arg.Column == null) return;
            // When the column already has a stored header, this is a new header object for the
            // same column. Its HasFilterConditions value is copied from the old header before the
            // map entry is replaced, so the filter indicator survives. The value is read through
            // the key's DependencyProperty and written with the key.
            if (columnHeaders.ContainsKey(arg.Column))
            {
                arg.SetValue(HsDataGridColumnService.HasFilterConditionsProperty, columnHeaders[arg.Column].GetValue(HsDataGridColumnService.HasFilterConditionsProperty.DependencyProperty));
                columnHeaders[arg.Column] = arg;
            }
            else
            {
                columnHeaders.Add(arg.Column, arg);
            }
            // The three filter-enable settings are copied from the column to the header each time
            // this runs. A later change on the column reaches the header only when it is tracked
            // again.
            arg.SetValue(HsDataGridColumnService.EnableFilterProperty, arg.Column.GetValue(HsDataGridColumnService.EnableFilterProperty));
            arg.SetValue(HsDataGridColumnService.EnableSearchFilterProperty, arg.Column.GetValue(HsDataGridColumnService.EnableSearchFilterProperty));
            arg.SetValue(HsDataGridColumnService.EnableDirectSearchFilterProperty, arg.Column.GetValue(HsDataGridColumnService.EnableDirectSearchFilterProperty));
        }
    }
}
