/*
 * Makes a Slider jump toward the clicked point: on every preview mouse-down it turns the pointer
 * position into a value, keeps the current value when the click lands near the thumb, and assigns
 * the result to Value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    public class HsSlider: Slider
    {

        protected virtual double CalMouseDownValue(Point mousePos)
        {
            double val = 0;
            if (Orientation == Orientation.Horizontal)
            {
                // Pixels per unit over the track, keeping 9 px clear at each end. For example,
                // width 218 and range 50..150 give 2, so X=109 maps to 50 + (int)(100/2+0.5) = 100.
                float fpix = (float)(this.ActualWidth - 18) / (float)(this.Maximum - this.Minimum);
                // Thumb position in pixels, measured over the full length without the 9 px
                // margins.
                double vertical = (this.Value - this.Minimum) * this.ActualWidth / (this.Maximum - this.Minimum);
                // Within 22 px of the thumb the click keeps Value, so a drag that starts on the
                // thumb does not jump.
                if (Math.Abs(mousePos.X - vertical) <= 22)
                    val = Value;
                else
                    val = this.Minimum + (int)((mousePos.X - 9) / fpix + 0.5);
            }
            else
            {
                float fpix = (float)(this.ActualHeight - 18) / (float)(this.Maximum - this.Minimum);
                double vertical = (this.Value - this.Minimum) * this.ActualHeight / (this.Maximum - this.Minimum);
                // Y grows downward, so it is flipped to measure from the bottom, where Minimum
                // sits.
                if (Math.Abs((ActualHeight - mousePos.Y) - vertical) <= 22)
                    val = Value;
                else
                    val = this.Minimum + (int)((ActualHeight - mousePos.Y - 9) / fpix + 0.5);
            }

            if (val <= this.Minimum) val = this.Minimum;
            if (val >= this.Maximum) val = this.Maximum;
            return val;

        }

        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            //点击后滑块也会跳到相应的位置
            this.Value = CalMouseDownValue(e.MouseDevice.GetPosition(this));
        }
    }
}
