/*
 * Single change callback shared by Text and IsStartTextValidation. It does nothing until the
 * control is initialized, so earlier values wait for OnApplyTemplate.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : Control
    {
        #region Dependency Properties callback & Event methods

        /// <summary>
        /// 属性改变事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var hsTextBox = d as HsMACTextBox;

            if (hsTextBox == null) return;
            if (!hsTextBox.IsInitialized) return;

            if (e.Property.Equals(IsStartTextValidationProperty))
            {
                Boolean isvalidate = (Boolean)e.NewValue;
                if (isvalidate)
                {
                    hsTextBox.StartTextValidation();
                    // The reset is queued rather than done inline so the current change finishes
                    // first. The reset's own callback then sees false and does nothing.
                    hsTextBox.Dispatcher.BeginInvoke(new Action(() => { hsTextBox.IsStartTextValidation = false; }));
                }
            }
            if (e.Property.Equals(TextProperty))
            {
                hsTextBox.MacAddress = hsTextBox.Text;

                // Revalidates when validation is on and Text has just been cleared, so emptying
                // the field shows the empty-input error at once.
                if (hsTextBox.IsStartTextValidation && e.OldValue != null && e.NewValue != null && !string.IsNullOrEmpty((string)e.OldValue) && string.IsNullOrEmpty((string)e.NewValue))
                {
                    hsTextBox.StartTextValidation();
                }

                // Any non-empty Text clears the error even if the address is still incomplete. The
                // next StartTextValidation judges it again.
                if (!string.IsNullOrEmpty(hsTextBox.Text))
                {
                    hsTextBox.ValidationError = string.Empty;
                    hsTextBox.HasValidationError = false;
                }
            }
        }

        #endregion
    }
}
