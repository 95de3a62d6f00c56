/*
 * A list box that wraps each non-null element of whatever collection is bound as ItemsSource in a
 * ShuttleSourceItem with a check flag, then rebinds itself to its own wrapper collection. Each
 * wrapper's IsChecked change comes back to the box, which keeps TempSource holding an unchecked
 * copy per checked item and recomputes the three-state IsCheckedAll. Items can be dragged out by
 * their list container, and InsertItem and RemoveItem add or drop wrappers matched by Data.
 * Wrappers are wired up in AddTempResource, so they must enter the list through it to report their
 * check changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using Coercion;

namespace TORREBEX.WPF.Controls
{
    public class HsShuttleBox : HsListBox
    {
        
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(HsShuttleBox), new PropertyMetadata(""));

        /// <summary>
        /// Defaults to a radius of 2 on every corner; values pass through
        /// CoercionCallbacks.CoerceCornerRadius before use.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(HsShuttleBox),new UIPropertyMetadata(new CornerRadius(2d), null, new CoerceValueCallback(CoercionCallbacks.CoerceCornerRadius)));

        public static readonly DependencyProperty CheckBoxStyleProperty =DependencyProperty.Register("CheckBoxStyle", typeof(Style), typeof(HsShuttleBox),new UIPropertyMetadata(new Style()));
        
        [Description("获取或设置复选框样式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style CheckBoxStyle
        {
            get { return (Style)GetValue(CheckBoxStyleProperty); }
            set { SetValue(CheckBoxStyleProperty, value); }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置全选状态。")]
        public bool? IsCheckedAll
        {
            get { return (bool?)GetValue(IsCheckedAllProperty); }
            set { SetValue(IsCheckedAllProperty, value); }
        }

        /// <summary>
        /// True when every wrapper is checked, null when some are, false when none are or the list
        /// is empty.
        /// </summary>
        public static readonly DependencyProperty IsCheckedAllProperty = DependencyProperty.Register(nameof(IsCheckedAll), typeof(bool?), typeof(HsShuttleBox), new UIPropertyMetadata(false));
        /// <summary>
        /// Null unless ItemsSource is an ObservableCollection of ShuttleSourceItem; once
        /// OnItemsSourceChanged has rebound the box, this is the sources collection.
        /// </summary>
        ObservableCollection<ShuttleSourceItem> Source => ItemsSource as ObservableCollection<ShuttleSourceItem>;

        /// <summary>
        /// Wrapper collection the box binds itself to; InsertItem, RemoveItem and the check-state
        /// helpers all work on it.
        /// </summary>
        ObservableCollection<ShuttleSourceItem> sources;

        /// <summary>
        /// One fresh unchecked copy per checked wrapper, added in the order the items were checked.
        /// </summary>
        public ObservableCollection<ShuttleSourceItem> TempSource { get; set; }

        /// <summary>
        /// True only while DragDrop.DoDragDrop runs, since that call does not return until the drag
        /// ends.
        /// </summary>
        public bool IsDragging;
        public HsShuttleBox()
        {
            IsDragging = false;
            this.TempSource = new ObservableCollection<ShuttleSourceItem>();
            this.sources = new ObservableCollection<ShuttleSourceItem>();
        }
        static HsShuttleBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsShuttleBox), new FrameworkPropertyMetadata(typeof(HsShuttleBox)));
        }
        [Browsable(true)]
        [Description("获取或设置标题。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
     
        [Description("获取或设置此元素的角到圆的程度。")]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
      
      
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Assigning sources at the end re-enters this override; the Equals test makes that
            // second pass do nothing, so the wrappers are not wrapped again.
            if (ItemsSource != null && ItemsSource.Equals(sources) == false)
            {
                sources.Clear();
                var enumerator = ItemsSource.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Null elements are skipped, so [a, null, b] yields two wrappers.
                    if (enumerator.Current == null) continue;
                    System.Reflection.PropertyInfo[] properties = enumerator.Current.GetType().GetProperties();

                    // The wrapper's Data is the bound element itself, so later matches by Data
                    // compare against it by reference.
                    ShuttleSourceItem shuttleSourceItem = new ShuttleSourceItem() { Data = (enumerator.Current), IsChecked = false };

                    AddTempResource(shuttleSourceItem);
                }

                ItemsSource = sources;

            }
        }

       
        /// <summary>
        /// Runs for every wired wrapper; the sender is the wrapper whose flag changed, and only the
        /// IsChecked name is acted on.
        /// </summary>
        void TempSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
            if (e.PropertyName == "IsChecked")
            {
                ShuttleSourceItem shuttle = (ShuttleSourceItem)sender;
                SetCheckAllStatus((ShuttleSourceItem)sender);
                ShuttleSourceItem temp = new ShuttleSourceItem();
                temp.IsChecked = false;
                temp.Data = ((ShuttleSourceItem)sender).Data;

                if (shuttle.IsChecked)
                {
                    TempSource.Add(temp  );
                }
                else
                {
                    // Matching uses reference equality on Data; the loop keeps the last match, and
                    // if none is found the new blank wrapper is removed, which changes nothing.
                    var items = TempSource.Where(s => s.Data == temp.Data);
                    ShuttleSourceItem item = new ShuttleSourceItem();
                    foreach (ShuttleSourceItem sitem in items)
                    {
                        item = sitem;
                    }
                    TempSource.Remove(item);
                }
            }
        }

       
        /// <summary>
        /// A new RelayCommand is built on every read; its bool parameter becomes the state applied
        /// to every item.
        /// </summary>
        public ICommand CheckedCommand => new RelayCommand<bool>(isChecked =>
        {
            SetAllCheckedStatus(isChecked);
        });

        /// <summary>
        /// Returns a new T when the named template part is missing or of another type, so the
        /// result is never null.
        /// </summary>
        private T GetTemplateChildAs<T>(string name) where T : FrameworkElement, new() => this.GetTemplateChild(name) as T ?? new T();

      

        /// <summary>
        /// Checking an item can only move the state towards true and unchecking only towards false.
        /// Example: with two of three checked, checking the third makes SetHasFlaseStatus find no
        /// unchecked item and set true.
        /// </summary>
        void SetCheckAllStatus(ShuttleSourceItem item)
        {
            if (item.IsChecked)
            {
                SetHasFlaseStatus();
            }
            else SetHasTrueStatus();

        }
        void AddTempResource(ShuttleSourceItem item)
        {
            item.PropertyChanged += TempSource_PropertyChanged;
            // Each wrapper gets its own move command pointing at OnMouseMove, with the item's
            // element passed as the Tag.
            item.ItemMoveCommand = new RelayCommand<ItemMouseEventArgs>(OnMouseMove);
            sources.Add(item);
        }


        void OnMouseMove(ItemMouseEventArgs itemMouseEventArgs)
        {
            MouseEventArgs mouseEventArgs = itemMouseEventArgs.EventArgs as MouseEventArgs;
            // A drag starts only if the left button is held while the mouse moves over the item.
            if (mouseEventArgs.LeftButton == MouseButtonState.Pressed) StartDrag(itemMouseEventArgs.Tag);
        }

        void StartDrag(object tag)
        {
            // The Tag is taken as the item's ContentPresenter; its ListBoxItem ancestor supplies
            // the DataContext, the wrapper, as the drag payload.
            ContentPresenter sourcePanel = tag as ContentPresenter;
            ListBoxItem sourceContainerItem = VisualTreeUtil.VisualTreeFinder.FindParent<ListBoxItem>(sourcePanel);
            if (sourceContainerItem != null)
            {
                DataObject dragData = new DataObject(sourceContainerItem.DataContext);
                IsDragging = true;
                DragDrop.DoDragDrop(sourceContainerItem, dragData, DragDropEffects.Move);
                IsDragging = false;
            }
        }

        /// <summary>
        /// Only Data is carried over, so the new wrapper starts unchecked with handlers wired to
        /// this box. Adding an unchecked item can turn true into null but leaves false as it is.
        /// </summary>
        public void InsertItem(ShuttleSourceItem item)
        {
            ShuttleSourceItem shuttle = new ShuttleSourceItem();
            shuttle.Data = item.Data;
            shuttle.IsChecked = false;
            AddTempResource(shuttle);
            SetHasTrueStatus();
        }
        /// <summary>
        /// Relies on Source being set, that is, on ItemsSource having been wrapped; the last
        /// wrapper whose Data is the same reference is the one removed.
        /// </summary>
        public void RemoveItem(ShuttleSourceItem item)
        {

            var items = (Source.Where(s => s.Data == item.Data));
            ShuttleSourceItem _item = new ShuttleSourceItem();
            foreach (ShuttleSourceItem sitem in items)
            {
                _item = sitem;
            }
            Source.Remove(_item);
            // A removed checked item leaves TempSource too, and the all-checked state is worked
            // out again from the items left.
            if (_item.IsChecked) TempSource.Remove(TempSource.LastOrDefault(s => s.Data == _item.Data));
            if (sources.Any(s => s.IsChecked)) SetHasFlaseStatus(); else SetHasTrueStatus();

        }


        public void SetAllCheckedStatus(bool isChecked)
        {
            
            // With no items there is nothing to check, so the header box is just cleared.
            if (sources.Count == 0)
                IsCheckedAll = false;

            else
            {
                // Each assignment that changes an item raises IsChecked, so TempSource and
                // IsCheckedAll update once per changed item along the way.
                foreach (ShuttleSourceItem a in sources)
                {
                    a.IsChecked = isChecked;
                }
            }
        }
        /// <summary>
        /// Called after an item becomes unchecked or is added: null if any item is still checked,
        /// otherwise false.
        /// </summary>
        public void SetHasTrueStatus()
        {
            foreach (ShuttleSourceItem a in sources)
            {
                if (a.IsChecked)
                {
                    IsCheckedAll = null;
                    return;
                }
            }
            IsCheckedAll = false;
        }
        /// <summary>
        /// Called after an item becomes checked: null if any item is still unchecked, otherwise
        /// true.
        /// </summary>
        public void SetHasFlaseStatus()
        {
            foreach (ShuttleSourceItem a in sources)
            {
                if (!a.IsChecked)
                {
                    IsCheckedAll = null;
                    return;
                }
            }
            IsCheckedAll = true;
        }
    }

    /// <summary>
    /// Pairs a bound element with a check flag and carries the per-item move command the box
    /// assigns.
    /// </summary>
    public class ShuttleSourceItem : INotifyPropertyChanged
    {
        bool isChecked;
        object data;
        public bool IsChecked
        {
            get { return isChecked; }
            // Only a change is announced, so HsShuttleBox adds to or removes from TempSource once
            // per change.
            set { if (isChecked == value) return; isChecked = value; OnPropertyChanged("IsChecked"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public object Data
        {
            get => data;
            // Unlike IsChecked, Data raises PropertyChanged on every assignment, even an unchanged
            // one.
            set { data = value; OnPropertyChanged("Data"); }
        }
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public ShuttleSourceItem()
        {
            isChecked = false;
        }

        public ICommand ItemMoveCommand { get; set; }
    }


}
