/*
 * Evaluates a WPF Binding against any object and returns the result as a string. Evaluate makes
 * the item the DataContext, attaches the stored binding to Value, then reads Value back, so the
 * binding's path resolves against that item.
 */
using System.Windows;
using System.Windows.Data;

namespace TORREBEX.WPF.Controls
{
    public class BindingEvaluator : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(BindingEvaluator), new FrameworkPropertyMetadata(string.Empty));

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private Binding _ValueBinding;
        public Binding ValueBinding
        {
            get { return _ValueBinding; }
            set { _ValueBinding = value; }
        }

        public BindingEvaluator(Binding binding)
            : base()
        {
            ValueBinding = binding;
        }

        public string Evaluate(object dataItem)
        {
            this.DataContext = dataItem;
            // The binding is reattached on every call, so the new DataContext and any change to
            // ValueBinding take effect.
            this.SetBinding(BindingEvaluator.ValueProperty, this.ValueBinding);

            return this.Value;
        }
    }
}
