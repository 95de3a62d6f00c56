using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 把元素的路由事件（如 MouseMove、Loaded）转为命令调用，供模板中的列表项使用。
    /// 鼠标事件把 <see cref="ItemMouseEventArgs"/>（事件参数和 CommandParameter）交给命令，
    /// 其它事件只交 CommandParameter。
    /// </summary>
    public static class EventCommand
    {
        /// <summary>
        /// 事件名，如 "MouseMove"：元素类型上须有同名的 XxxEvent 路由事件字段
        /// </summary>
        public static readonly DependencyProperty EventProperty = DependencyProperty.RegisterAttached("Event", typeof(string), typeof(EventCommand), new PropertyMetadata(null, OnEventChanged));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(EventCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(EventCommand), new PropertyMetadata(null));

        /// <summary>
        /// The Event property has to be set on a UIElement. On any other object it is ignored.
        /// </summary>
        public static string GetEvent(DependencyObject obj) { return (string)obj.GetValue(EventProperty); }
        public static void SetEvent(DependencyObject obj, string value) { obj.SetValue(EventProperty, value); }
        public static ICommand GetCommand(DependencyObject obj) { return (ICommand)obj.GetValue(CommandProperty); }
        public static void SetCommand(DependencyObject obj, ICommand value) { obj.SetValue(CommandProperty, value); }
        public static object GetCommandParameter(DependencyObject obj) { return obj.GetValue(CommandParameterProperty); }
        public static void SetCommandParameter(DependencyObject obj, object value) { obj.SetValue(CommandParameterProperty, value); }

        private static void OnEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
                return;
            // The handler for the old event is removed before the new one is added, so changing
            // Event never leaves two handlers. Removing works because delegates to the same static
            // method compare equal.
            RoutedEvent oldEvent = FindRoutedEvent(element, e.OldValue as string);
            if (oldEvent != null)
                element.RemoveHandler(oldEvent, new RoutedEventHandler(OnRoutedEvent));
            RoutedEvent newEvent = FindRoutedEvent(element, e.NewValue as string);
            if (newEvent != null)
                element.AddHandler(newEvent, new RoutedEventHandler(OnRoutedEvent));
        }

        private static RoutedEvent FindRoutedEvent(UIElement element, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            // FlattenHierarchy finds inherited static fields, so "MouseMove" resolves to the
            // MouseMoveEvent field declared on a base class. An unknown name gives null, and no
            // handler is added.
            FieldInfo field = element.GetType().GetField(name + "Event", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field == null ? null : field.GetValue(null) as RoutedEvent;
        }

        private static void OnRoutedEvent(object sender, RoutedEventArgs e)
        {
            DependencyObject element = (DependencyObject)sender;
            ICommand command = GetCommand(element);
            object parameter = GetCommandParameter(element);
            // Only mouse events wrap the parameter in ItemMouseEventArgs. For every other event
            // the command gets the plain CommandParameter.
            if (e is MouseEventArgs)
                parameter = new ItemMouseEventArgs(e, parameter);
            // Nothing runs when Command is unset or CanExecute refuses.
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
