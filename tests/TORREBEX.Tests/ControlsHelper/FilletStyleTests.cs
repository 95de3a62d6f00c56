using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TORREBEX.Controls.Helper;
using TORREBEX.Controls.Helper.Style;
using Xunit;
using Toggle = TORREBEX.Controls.Helper.FilletStyleEditor.FilletStyleUI.ContainerPlaceholder;

namespace TORREBEX.Tests.ControlsHelper
{
    public class FilletStyleTests
    {
        /// <summary>
        /// The corner probes sit two pixels in from each corner of this 100x50 rectangle, so only a
        /// cut corner leaves them outside the region.
        /// </summary>
        private static readonly Rectangle Rect = new Rectangle(0, 0, 100, 50);

        // Each flag says whether GetPath cuts that corner off: left top, right top, right bottom, left bottom.
        [Theory]
        [InlineData(FilletStyle.None, false, false, false, false)]
        [InlineData(FilletStyle.LeftTop | FilletStyle.RightBottom, true, false, true, false)]
        [InlineData(FilletStyle.RightTop | FilletStyle.LeftBottom, false, true, false, true)]
        [InlineData(FilletStyle.EllipseHorizontal, true, true, true, true)]
        [InlineData(FilletStyle.EllipseLeft, true, false, false, true)]
        [InlineData(FilletStyle.EllipseRight, false, true, true, false)]
        [InlineData(FilletStyle.EllipseVertical, true, true, true, true)]
        [InlineData(FilletStyle.EllipseTop, true, true, false, false)]
        [InlineData(FilletStyle.EllipseBottom, false, false, true, true)]
        public void GetPath_rounds_the_corners_its_style_names(FilletStyle style, bool lt, bool rt, bool rb, bool lb)
        {
            // The outline is read through a Region, as a clipped control uses it.
            using (var path = FilletStyleHelper.GetPath(style, 10, Rect))
            using (var region = new Region(path))
            {
                // The centre stays inside for every style, so a false corner flag can't come from
                // an empty region.
                Assert.True(region.IsVisible(50, 25));
                Assert.Equal(new[] { lt, rt, rb, lb },
                    new[] { !region.IsVisible(2, 2), !region.IsVisible(97, 2), !region.IsVisible(97, 47), !region.IsVisible(2, 47) });
                // The path spans width-1 by height-1, so it runs along the last pixel column and
                // row rather than one past them.
                Assert.Equal(new Rectangle(0, 0, 99, 49), Rectangle.Round(path.GetBounds()));
            }
        }

        [Fact]
        public void GetPath_squares_a_zero_radius_caps_a_large_one_and_skips_a_tiny_rect()
        {
            // A zero radius gives a square corner even though the style names it, so a point at
            // 1,1 stays inside.
            using (var square = FilletStyleHelper.GetPath(FilletStyle.LeftTop, 0, Rect))
            using (var region = new Region(square))
                Assert.True(region.IsVisible(1, 1));
            // A radius of 100 is larger than the 50-pixel height, yet the bounds stay 99x49, so
            // the arcs never run past the edges.
            using (var capped = FilletStyleHelper.GetPath(FilletStyle.LeftTop | FilletStyle.RightBottom, 100, Rect))
                Assert.Equal(new Rectangle(0, 0, 99, 49), Rectangle.Round(capped.GetBounds()));
            // A rectangle one pixel wide yields a path with no points at all, whatever the radius.
            using (var tiny = FilletStyleHelper.GetPath(FilletStyle.None, 5, new Rectangle(0, 0, 1, 10)))
                Assert.Equal(0, tiny.PointCount);
        }

        [Fact]
        public void The_PropertyGrid_editor_drops_down_toggles_and_gives_back_the_chosen_style()
        {
            // TypeDescriptor finds the editor declared on the FilletStyle type, as the
            // PropertyGrid does.
            var editor = (UITypeEditor)TypeDescriptor.GetEditor(typeof(FilletStyle), typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(null));
            // Choose runs synchronously inside DropDownControl, so EditValue returns only after
            // the toggles are set and OK or Cancel is clicked.
            var service = new DropDownService();

            service.Choose = ui =>
            {
                // The toggles open showing the value passed in.
                Assert.True(Get(ui, "btnLeftTop").Checked && Get(ui, "btnRightBottom").Checked && !Get(ui, "btnRightTop").Checked);
                Get(ui, "btnRightBottom").Checked = false;
                Get(ui, "btnRightTop").Checked = true;
                ((Button)ui.Controls["btnOK"]).PerformClick();
            };
            Assert.Equal(FilletStyle.LeftTop | FilletStyle.RightTop, editor.EditValue(null, service, FilletStyle.LeftTop | FilletStyle.RightBottom));

            // A side toggle wins over the corners.
            service.Choose = ui =>
            {
                Get(ui, "btnLeft").Checked = true;
                ((Button)ui.Controls["btnOK"]).PerformClick();
            };
            Assert.Equal(FilletStyle.EllipseLeft, editor.EditValue(null, service, FilletStyle.LeftTop));

            service.Choose = ui =>
            {
                Get(ui, "btnBottom").Checked = true;
                ((Button)ui.Controls["btnCancel"]).PerformClick();
            };
            // Cancel gives back the value passed in, so btnBottom has no effect.
            Assert.Equal(FilletStyle.EllipseTop, editor.EditValue(null, service, FilletStyle.EllipseTop));
            // Several objects with differing styles give null, which a cancel keeps.
            Assert.Null(editor.EditValue(null, service, null));
        }

        [Fact]
        public void ObjectTypeConverter_shows_the_type_name_without_its_namespace()
        {
            Assert.Equal("StringBuilder", new ObjectTypeConverter().ConvertToString(new StringBuilder()));
        }

        private static Toggle Get(Control ui, string name) => (Toggle)ui.Controls[name];

        private class DropDownService : IServiceProvider, IWindowsFormsEditorService
        {
            public Action<Control> Choose;
            /// <summary>
            /// Only the editor service is offered; any other request gets null.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            public void DropDownControl(Control control) => Choose(control);
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
        }
    }
}
