/*
 * Property-grid converter that shows an object as its type name without the namespace while
 * staying expandable through ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace TORREBEX.Controls.Helper.Style
{
    /// <summary>
    /// 只将类型的名称显示到属性文本区，不包含命名空间
    /// </summary>
    public class ObjectTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                var fullname = value.GetType().FullName;
                // A type with no namespace has nothing to strip, so the default text is used.
                if (!fullname.Contains(".")) return base.ConvertTo(context, culture, value, destinationType);

                var names = fullname.Split('.');
                if (names == null || names.Length == 0) return base.ConvertTo(context, culture, value, destinationType);
                // The last dot-separated segment is returned, so "A.B.Shape" shows as "Shape".
                // Nested types keep their "Outer+Inner" form because '+' is not split.
                return names[names.Length - 1];
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
