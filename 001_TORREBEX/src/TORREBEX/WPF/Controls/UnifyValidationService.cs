/*
 * Lets a Button trigger validation of input controls through attached properties. ControlNames (a
 * comma-separated list) and LayoutName (a single container name) are cached in two static
 * dictionaries keyed by the button, and the button's Loaded and Unloaded events drop and restore
 * those entries. Setting IsStartValidation or IsStartValidationLayout to true validates either the
 * named controls or every IInputControl under the named layout. The combined result is written to
 * the button's HasErrors, and the trigger is then queued back to false. Controls validated through
 * the name list also raise a result-changed event that updates HasErrors on the button whose list
 * names them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DataModels;
using System.Collections.Generic;
using System.Linq;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 验证处理启动服务
    /// </summary>
    public class UnifyValidationService
    {
        /// <summary>
        /// Each button maps to its comma-separated ControlNames text; entries are added on first
        /// set, removed when the button is unloaded and restored when it is loaded again.
        /// </summary>
        static Dictionary<DependencyObject, string> dicButtons = new Dictionary<DependencyObject, string>();
        /// <summary>
        /// Follows the same add, remove-on-unload and restore-on-load rules as dicButtons, but each
        /// button maps to the single layout element name taken from LayoutName.
        /// </summary>
        static Dictionary<DependencyObject, string> dicButtonLayouts = new Dictionary<DependencyObject, string>();

        /// <summary>
        /// 名称
        /// </summary>
        public static readonly DependencyProperty LayoutNameProperty =
            DependencyProperty.RegisterAttached("LayoutName", typeof(string), typeof(UnifyValidationService),
            new UIPropertyMetadata("", OnControlNamePropertyChanged));

        public static string GetLayoutName(DependencyObject obj)
        {
            return (string)obj.GetValue(LayoutNameProperty);
        }
        public static void SetLayoutName(DependencyObject obj, string value)
        {
            obj.SetValue(LayoutNameProperty, value);
        }

        /// <summary>
        /// 名称
        /// </summary>
        public static readonly DependencyProperty ControlNamesProperty =
            DependencyProperty.RegisterAttached("ControlNames", typeof(string), typeof(UnifyValidationService),
            new UIPropertyMetadata("", OnControlNamePropertyChanged));

        public static string GetControlNames(DependencyObject obj)
        {
            return (string)obj.GetValue(ControlNamesProperty);
        }
        public static void SetControlNames(DependencyObject obj, string value)
        {
            obj.SetValue(ControlNamesProperty, value);
        }

        /// <summary>
        /// 开始验证
        /// </summary>
        public static readonly DependencyProperty IsStartValidationProperty =
            DependencyProperty.RegisterAttached("IsStartValidation", typeof(bool), typeof(UnifyValidationService), 
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnControlNamePropertyChanged));

        public static bool GetIsStartValidation(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsStartValidationProperty);
        }
        /// <summary>
        /// Setting true on a Button starts a run. The callback then queues a reset to false, and
        /// because the property binds two-way by default, that reset also reaches a bound source.
        /// </summary>
        public static void SetIsStartValidation(DependencyObject obj, bool value)
        {
            obj.SetValue(IsStartValidationProperty, value);
        }

        /// <summary>
        /// 开始验证
        /// </summary>
        public static readonly DependencyProperty IsStartValidationLayoutProperty =
            DependencyProperty.RegisterAttached("IsStartValidationLayout", typeof(bool), typeof(UnifyValidationService),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnControlNamePropertyChanged));

        public static bool GetIsStartValidationLayout(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsStartValidationLayoutProperty);
        }
        /// <summary>
        /// Works like IsStartValidation but validates the whole layout named by LayoutName instead
        /// of the ControlNames list.
        /// </summary>
        public static void SetIsStartValidationLayout(DependencyObject obj, bool value)
        {
            obj.SetValue(IsStartValidationLayoutProperty, value);
        }

        /// <summary>
        /// 是否存在验证错误
        /// </summary>
        public static readonly DependencyProperty HasErrorsProperty =
            DependencyProperty.RegisterAttached("HasErrors", typeof(bool), typeof(UnifyValidationService), new PropertyMetadata(false));
        /// <summary>
        /// Written by both validation runs and by the result-changed handler; it has no change
        /// callback, so setting it only stores the value.
        /// </summary>
        public static bool GetHasErrors(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasErrorsProperty);
        }
        public static void SetHasErrors(DependencyObject obj, bool value)
        {
            obj.SetValue(HasErrorsProperty, value);
        }

        /// <summary>
        /// 附加属性改变时的回调方法
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnControlNamePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // This callback is shared by four properties, and on any element other than a Button
            // it does nothing.
            if (obj is Button)
            {
                Button btn = obj as Button;
                // 获取需要验证的控件名称
                if (e.Property == ControlNamesProperty)
                {
                    // The registered default is an empty string, and a null value is stored as an
                    // empty string; an empty value is stored and later makes StartValidations
                    // return early.
                    var value = Convert.ToString(e.NewValue);
                    // The indexer is used on a repeated set, so each button keeps one entry
                    // however often ControlNames changes.
                    if (dicButtons.ContainsKey(btn))
                        dicButtons[btn] = value;
                    else
                        dicButtons.Add(btn, value);
                    // Hooks Loaded and Unloaded so the dictionary entry follows the button when it
                    // leaves and re-enters the tree.
                    TrackButtonLifetime(btn);
                }

                // 获取是否开始验证
                if (e.Property == IsStartValidationProperty)
                {
                    var value = (bool)e.NewValue;
                    // Only a change to true starts a run; the queued reset re-enters this callback
                    // with false and is ignored here.
                    if (value)
                    {
                        // 开始验证
                        UnifyValidationService.StartValidations(obj);
                        // The reset is queued on the dispatcher so it runs after this change
                        // notification finishes. If the property stayed true, setting true again
                        // would not change the value, no callback would fire, and no new run would
                        // start.
                        obj.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            btn.SetValue(UnifyValidationService.IsStartValidationProperty, false);
                        }));
                    }
                }

                // 获取是否开始验证
                if (e.Property == IsStartValidationLayoutProperty)
                {
                    var value = (bool)e.NewValue;
                    if (value)
                    {
                        // 开始验证
                        UnifyValidationService.StartValidationsLayout(obj);
                        // The same deferred reset as above, so the next true starts another layout
                        // run.
                        obj.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            btn.SetValue(UnifyValidationService.IsStartValidationLayoutProperty, false);
                        }));
                    }
                }

                if (e.Property == LayoutNameProperty)
                {
                    // A null value becomes an empty string, which StartValidationsLayout treats as
                    // nothing to validate.
                    var value = Convert.ToString(e.NewValue);
                    if (dicButtonLayouts.ContainsKey(btn))
                        dicButtonLayouts[btn] = value;
                    else
                        dicButtonLayouts.Add(btn, value);
                    TrackButtonLifetime(btn);
                }
            }
        }

        /// <summary>
        /// Removing before adding leaves exactly one subscription to each handler, however many
        /// times the names are set.
        /// </summary>
        private static void TrackButtonLifetime(Button btn)
        {
            btn.Unloaded -= OnButtonUnloaded;
            btn.Unloaded += OnButtonUnloaded;
            btn.Loaded -= OnButtonLoaded;
            btn.Loaded += OnButtonLoaded;
        }

        /// <summary>
        /// Drops both entries so the static dictionaries stop holding an unloaded button. The
        /// attached property values themselves stay on the button.
        /// </summary>
        private static void OnButtonUnloaded(object sender, RoutedEventArgs e)
        {
            var btn = (DependencyObject)sender;
            dicButtons.Remove(btn);
            dicButtonLayouts.Remove(btn);
        }

        /// <summary>
        /// Rebuilds the entries from the button's own property values, but only for properties that
        /// have a non-default value source. For example, a button that set ControlNames but never
        /// LayoutName gets back only its dicButtons entry.
        /// </summary>
        private static void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            var btn = (DependencyObject)sender;
            if (DependencyPropertyHelper.GetValueSource(btn, ControlNamesProperty).BaseValueSource != BaseValueSource.Default)
                dicButtons[btn] = Convert.ToString(GetControlNames(btn));
            if (DependencyPropertyHelper.GetValueSource(btn, LayoutNameProperty).BaseValueSource != BaseValueSource.Default)
                dicButtonLayouts[btn] = Convert.ToString(GetLayoutName(btn));
        }

        #region 验证处理

        /// <summary>
        /// Resolves the button's names inside the nearest UserControl ancestor, or its Window if
        /// there is none, then validates each IInputControl among them and stores whether any
        /// failed. It returns without touching HasErrors when the button has no entry, the names
        /// are blank, no container is found or no named control resolves.
        /// </summary>
        public static void StartValidations(DependencyObject obj)
        {
            if (!dicButtons.ContainsKey(obj))
                return;
            var names = dicButtons[obj];
            if (string.IsNullOrWhiteSpace(names))
                return;

            // Names are not trimmed, so they must be written without spaces around the commas; for
            // example "txtName,txtAge" gives two lookups.
            string[] namesArray = names.Split(',');
            DependencyObject controlParent = null;
            // The nearest UserControl is tried first, so names resolve within that control before
            // falling back to the whole window.
            controlParent = VisualTreeUtil.VisualTreeFinder.FindParent<UserControl>(obj, null);
            if (controlParent == null)
                controlParent = Window.GetWindow(obj);
            if (controlParent == null)
                return;
            // Names that resolve to nothing, or to something that is not a FrameworkElement, are
            // skipped without error.
            var controls = FindControlsByNames<FrameworkElement>(controlParent, namesArray);
            if (controls == null || controls.Count == 0)
                return;

            bool isHasErrors = false;
            foreach (var element in controls)
            {
                IInputControl iControl = element as IInputControl;
                if (iControl == null)
                    continue;
                // Removing before adding keeps one handler per control across repeated runs, so
                // each result change reaches OnValidationResultChanged once.
                element.RemoveHandler(HsTextBox.ValidationResultChangedEvent, new HsValidationResultEventHandle(OnValidationResultChanged));
                element.AddHandler(HsTextBox.ValidationResultChangedEvent, new HsValidationResultEventHandle(OnValidationResultChanged));
                iControl.StartValidation();
                // Every control is validated even after one fails, and any single failure sets the
                // flag. For example, with three controls where only the second fails, HasErrors
                // ends up true.
                if (iControl.HasValidationError)
                    isHasErrors = true;
            }
            SetHasErrors(obj, isHasErrors);
        }

        /// <summary>
        /// Validates every input control under the layout element named by LayoutName, using the
        /// same container lookup as StartValidations. Unlike that path, it attaches no
        /// result-changed handler to the controls.
        /// </summary>
        public static void StartValidationsLayout(DependencyObject obj)
        {
            if (!dicButtonLayouts.ContainsKey(obj))
                return;
            var name = dicButtonLayouts[obj];
            if (string.IsNullOrWhiteSpace(name))
                return;

            DependencyObject controlParent = VisualTreeUtil.VisualTreeFinder.FindParent<UserControl>(obj, null);
            if (controlParent == null)
                controlParent = Window.GetWindow(obj);
            if (controlParent == null)
                return;
            // If no element with that name is found under the container, nothing is validated and
            // HasErrors keeps its previous value.
            var layout = VisualTreeUtil.VisualTreeFinder.FindChild<FrameworkElement>(controlParent, name);
            if (layout == null)
                return;
            // Collects input controls at any depth of the layout's logical tree, not just its
            // direct children.
            var controls = GetInputControls(layout);
            if (controls == null || controls.Count == 0)
                return;

            bool isHasErrors = false;
            foreach (var element in controls)
            {
                IInputControl iControl = element as IInputControl;
                if (iControl == null)
                    continue;
                iControl.StartValidation();
                if (iControl.HasValidationError)
                    isHasErrors = true;
            }
            SetHasErrors(obj, isHasErrors);
        }

        /// <summary>
        /// 通过子类型Name找到
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="namesArray"></param>
        /// <returns></returns>
        private static List<T> FindControlsByNames<T>(DependencyObject parent, string[] namesArray)
            where T : FrameworkElement // 继承FrameworkElement是为了能拿到Name属性
        {
            // Each name is resolved with FindLogicalNode below parent. Results keep the order of
            // namesArray, and a name listed twice adds the same control twice.
            List<T> result = new List<T>();
            foreach (string name in namesArray)
            {
                DependencyObject node = LogicalTreeHelper.FindLogicalNode(parent, name);
                if (node != null)
                {
                    if (node is T)
                        result.Add((T)node);
                }
            }       

            return result;
        }

        /// <summary>
        /// 查找直接子节点
        /// </summary>
        /// <param name="layout"></param>
        /// <returns></returns>
        private static List<FrameworkElement> GetDirectChildren(FrameworkElement layout)
        {
            // Each logical child is added through an as-cast, so a child that is not a
            // FrameworkElement, such as string content, appears as a null entry.
            List<FrameworkElement> result = new List<FrameworkElement>();
            IEnumerable<object> childern = LogicalTreeHelper.GetChildren(layout).Cast<object>();
            foreach (var child in childern)
            {
                FrameworkElement element = child as FrameworkElement;
                result.Add(element);
            }
            return result;
        }

        /// <summary>
        /// 递归查找输入控件
        /// </summary>
        /// <param name="layout"></param>
        /// <returns></returns>
        private static List<FrameworkElement> GetInputControls(FrameworkElement layout)
        {
            // Walks the logical tree depth-first. An IInputControl is collected and not descended
            // into, any other FrameworkElement is searched recursively, and non-FrameworkElement
            // children such as strings are skipped. For example, Grid > StackPanel > [Label, input
            // control] yields only the input control.
            List<FrameworkElement> result = new List<FrameworkElement>();
            IEnumerable<object> childern = LogicalTreeHelper.GetChildren(layout).Cast<object>();
            foreach (var child in childern)
            {
                FrameworkElement element = child as FrameworkElement;
                IInputControl iControl = child as IInputControl;
                if (element == null)
                    continue;

                if (element != null && iControl == null)
                    result.AddRange(GetInputControls(element));
                else
                    result.Add(element);
            }
            return result;
        }

        /// <summary>
        /// 通过找Grid的方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="namesArray"></param>
        /// <returns></returns>
        private static List<T> FindControlsByVisualTree<T>(DependencyObject parent, string[] namesArray)
            where T : FrameworkElement // 继承FrameworkElement是为了能拿到Name属性
        {
            DependencyObject tmp = null;
            List<T> result = new List<T>();
            // Walks visual children rather than logical ones, so it sees template parts that
            // LogicalTreeHelper would not reach.
            int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i <= count - 1; i++)
            {
                tmp = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                if (tmp is TabItem)
                {
                    TabItem tmpTab = tmp as TabItem;
                    if (tmpTab.Header.Equals(Res.Resources.类型))
                    {
                        DependencyObject node = LogicalTreeHelper.FindLogicalNode(tmpTab, Res.Resources.数据类型);
                        List<HsComboBox> combos = VisualTreeUtil.VisualTreeFinder.FindChildren<HsComboBox>(tmpTab, Res.Resources.数据类型);
                    }
                }
                // Matching compares the element's Name exactly against the array entries.
                if (tmp is T && namesArray.Contains(((T)tmp).Name))
                {
                    result.Add((T)tmp);
                }
                // Every child is descended into, matched or not, so nested matches are also
                // collected in pre-order.
                result.AddRange(FindControlsByVisualTree<T>(tmp, namesArray));
            }
            return result;
        }

        #endregion

        #region 验证结果变化

        /// <summary>
        /// 定义路由事件
        /// </summary>
        public static readonly RoutedEvent ValidationResultChangedEvent =
         EventManager.RegisterRoutedEvent("ValidationResultChanged",
                                            RoutingStrategy.Bubble,
                                            typeof(RoutedEventHandler),
                                            typeof(UnifyValidationService));

        /// <summary>
        /// Add accessor for the attached event. A null d is skipped, while a non-null object that
        /// is not a UIElement makes the cast throw InvalidCastException.
        /// </summary>
        public static void AddValidationResultChangedHandler(DependencyObject d, RoutedEventHandler e)
        {
            UIElement element = (UIElement)d;
            if (element != null)
            {
                element.AddHandler(UnifyValidationService.ValidationResultChangedEvent, e);
            }
        }

        /// <summary>
        /// Remove accessor, with the same cast behaviour as the add accessor.
        /// </summary>
        public static void RemoveValidationResultChangedHandler(DependencyObject d, RoutedEventHandler e)
        {
            UIElement element = (UIElement)d;
            if (element != null)
            {
                element.RemoveHandler(UnifyValidationService.ValidationResultChangedEvent, e);
            }
        }

        /// <summary>
        /// Looks for the first button, in dictionary enumeration order, whose ControlNames list
        /// contains the sender's Name, and copies the event's HasErrors onto it. A control listed
        /// by several buttons updates only that first button. A sender with no matching button, or
        /// one that is not a FrameworkElement, changes nothing.
        /// </summary>
        private static void OnValidationResultChanged(object sender, HsValidationResultArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;
            DependencyObject btnDo = null;
            foreach (var item in dicButtons)
            {
                if (item.Value.Split(',').Contains(element.Name))
                {
                    btnDo = item.Key;
                    break;
                }
            }
            if (btnDo == null)
                return;
            if (e.HasErrors)
                UnifyValidationService.SetHasErrors(btnDo, true);
            else
                UnifyValidationService.SetHasErrors(btnDo, false);
        }

        #endregion
    }
}
