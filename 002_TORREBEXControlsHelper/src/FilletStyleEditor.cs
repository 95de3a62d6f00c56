/*
 * A property-grid drop-down editor for FilletStyle values, plus a small thumbnail painter.
 * EditValue reuses one FilletStyleUI, a 100x180 panel with eight toggle tiles framing an empty
 * centre, a live preview strip and OK/Cancel buttons. Start loads the incoming style into the
 * tiles, DropDownControl blocks while the user edits, and Value is read back before End clears the
 * per-edit state. Edge tiles map to the ellipse styles and corner tiles to combined corner flags.
 * GetStyle turns the tile states back into a style, both for the preview and when OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Control = System.Windows.Forms.Control;

namespace TORREBEX.Controls.Helper
{
    public class FilletStyleEditor : UITypeEditor
    {
        /// <summary>
        /// Tiles sit on a 3x3 grid whose centre cell is empty; the area below the grid shows the
        /// style built from the current tile states.
        /// </summary>
        public class FilletStyleUI : UserControl
        {
            /// <summary>
            /// A focus-less toggle that draws itself as a standard push button, pressed while
            /// Checked and greyed out when disabled.
            /// </summary>
            public class ContainerPlaceholder : Control
            {
                private bool _checked;

                public bool Checked
                {
                    get
                    {
                        return this._checked;
                    }
                    set
                    {
                        // The setter skips the repaint when the state does not change; Start
                        // assigns every tile on each call.
                        if (this._checked == value)
                            return;

                        this._checked = value;
                        this.Invalidate();
                    }
                }

                public ContainerPlaceholder()
                {
                    this.BackColor = SystemColors.Control;
                    this.TabStop = false;
                }

                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);
                    // base.OnClick raises Click first, so btn_Click invalidates the parent before
                    // this toggle. That invalidation only queues a repaint, so the preview still
                    // paints with the new state.
                    _checked = !_checked;
                    this.Invalidate();
                }

                protected override void OnPaint(PaintEventArgs e)
                {
                    var rect = this.ClientRectangle;

                    var state = (this.Checked) ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal;
                    if (!this.Enabled)
                        state |= System.Windows.Forms.ButtonState.Inactive;
                    System.Windows.Forms.ControlPaint.DrawButton(e.Graphics, rect, state);
                }
            }

            /// <summary>
            /// The editor service and value are held only between Start and End, for the length of
            /// one drop-down session.
            /// </summary>
            private FilletStyleEditor editor;
            private IWindowsFormsEditorService edSvc;
            private object value;

            private ContainerPlaceholder btnTop;
            private ContainerPlaceholder btnRightTop;
            private ContainerPlaceholder btnRight;
            private ContainerPlaceholder btnLeft;
            private ContainerPlaceholder btnRightBottom;
            private ContainerPlaceholder btnBottom;
            private ContainerPlaceholder btnLeftBottom;
            private Button btnOK;
            private Button btnCancel;
            private ContainerPlaceholder btnLeftTop;

            public FilletStyleUI(FilletStyleEditor editor)
            {
                this.editor = editor;
                InitializeComponent();
            }

            /// <summary>
            /// Tiles sit at offsets 5, 29 and 69. Corners are 24x24, edges 40x24 or 24x40, and
            /// together they span 5..93 on both axes. The gap from 93 down to the buttons at 149
            /// holds the preview.
            /// </summary>
            private void InitializeComponent()
            {
                this.btnLeftTop = new ContainerPlaceholder();
                this.btnTop = new ContainerPlaceholder();
                this.btnRightTop = new ContainerPlaceholder();
                this.btnRight = new ContainerPlaceholder();
                this.btnLeft = new ContainerPlaceholder();
                this.btnRightBottom = new ContainerPlaceholder();
                this.btnBottom = new ContainerPlaceholder();
                this.btnLeftBottom = new ContainerPlaceholder();
                this.btnOK = new System.Windows.Forms.Button();
                this.btnCancel = new System.Windows.Forms.Button();
                this.SuspendLayout();
                this.btnLeftTop.BackColor = System.Drawing.SystemColors.Control;
                this.btnLeftTop.Checked = false;
                this.btnLeftTop.Location = new System.Drawing.Point(5, 5);
                this.btnLeftTop.Margin = new System.Windows.Forms.Padding(0);
                this.btnLeftTop.Name = "btnLeftTop";
                this.btnLeftTop.Size = new System.Drawing.Size(24, 24);
                this.btnLeftTop.TabIndex = 1;
                this.btnLeftTop.TabStop = false;
                this.btnLeftTop.Click += new System.EventHandler(this.btn_Click);
                this.btnTop.BackColor = System.Drawing.SystemColors.Control;
                this.btnTop.Checked = false;
                this.btnTop.Location = new System.Drawing.Point(29, 5);
                this.btnTop.Margin = new System.Windows.Forms.Padding(0);
                this.btnTop.Name = "btnTop";
                this.btnTop.Size = new System.Drawing.Size(40, 24);
                this.btnTop.TabIndex = 2;
                this.btnTop.TabStop = false;
                this.btnTop.Click += new System.EventHandler(this.btn_Click);
                this.btnRightTop.BackColor = System.Drawing.SystemColors.Control;
                this.btnRightTop.Checked = false;
                this.btnRightTop.Location = new System.Drawing.Point(69, 5);
                this.btnRightTop.Margin = new System.Windows.Forms.Padding(0);
                this.btnRightTop.Name = "btnRightTop";
                this.btnRightTop.Size = new System.Drawing.Size(24, 24);
                this.btnRightTop.TabIndex = 3;
                this.btnRightTop.TabStop = false;
                this.btnRightTop.Click += new System.EventHandler(this.btn_Click);
                this.btnRight.BackColor = System.Drawing.SystemColors.Control;
                this.btnRight.Checked = false;
                this.btnRight.Location = new System.Drawing.Point(69, 29);
                this.btnRight.Margin = new System.Windows.Forms.Padding(0);
                this.btnRight.Name = "btnRight";
                this.btnRight.Size = new System.Drawing.Size(24, 40);
                this.btnRight.TabIndex = 6;
                this.btnRight.TabStop = false;
                this.btnRight.Click += new System.EventHandler(this.btn_Click);
                this.btnLeft.BackColor = System.Drawing.SystemColors.Control;
                this.btnLeft.Checked = false;
                this.btnLeft.Location = new System.Drawing.Point(5, 29);
                this.btnLeft.Margin = new System.Windows.Forms.Padding(0);
                this.btnLeft.Name = "btnLeft";
                this.btnLeft.Size = new System.Drawing.Size(24, 40);
                this.btnLeft.TabIndex = 4;
                this.btnLeft.TabStop = false;
                this.btnLeft.Click += new System.EventHandler(this.btn_Click);
                this.btnRightBottom.BackColor = System.Drawing.SystemColors.Control;
                this.btnRightBottom.Checked = false;
                this.btnRightBottom.Location = new System.Drawing.Point(69, 69);
                this.btnRightBottom.Margin = new System.Windows.Forms.Padding(0);
                this.btnRightBottom.Name = "btnRightBottom";
                this.btnRightBottom.Size = new System.Drawing.Size(24, 24);
                this.btnRightBottom.TabIndex = 9;
                this.btnRightBottom.TabStop = false;
                this.btnRightBottom.Click += new System.EventHandler(this.btn_Click);
                this.btnBottom.BackColor = System.Drawing.SystemColors.Control;
                this.btnBottom.Checked = false;
                this.btnBottom.Location = new System.Drawing.Point(29, 69);
                this.btnBottom.Margin = new System.Windows.Forms.Padding(0);
                this.btnBottom.Name = "btnBottom";
                this.btnBottom.Size = new System.Drawing.Size(40, 24);
                this.btnBottom.TabIndex = 8;
                this.btnBottom.TabStop = false;
                this.btnBottom.Click += new System.EventHandler(this.btn_Click);
                this.btnLeftBottom.BackColor = System.Drawing.SystemColors.Control;
                this.btnLeftBottom.Checked = false;
                this.btnLeftBottom.Location = new System.Drawing.Point(5, 69);
                this.btnLeftBottom.Margin = new System.Windows.Forms.Padding(0);
                this.btnLeftBottom.Name = "btnLeftBottom";
                this.btnLeftBottom.Size = new System.Drawing.Size(24, 24);
                this.btnLeftBottom.TabIndex = 7;
                this.btnLeftBottom.TabStop = false;
                this.btnLeftBottom.Click += new System.EventHandler(this.btn_Click);
                this.btnOK.Location = new System.Drawing.Point(5, 149);
                this.btnOK.Name = "btnOK";
                this.btnOK.Size = new System.Drawing.Size(41, 23);
                this.btnOK.TabIndex = 10;
                this.btnOK.Text = "确定";
                this.btnOK.UseVisualStyleBackColor = true;
                this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
                this.btnCancel.Location = new System.Drawing.Point(52, 149);
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.Size = new System.Drawing.Size(41, 23);
                this.btnCancel.TabIndex = 11;
                this.btnCancel.Text = "取消";
                this.btnCancel.UseVisualStyleBackColor = true;
                this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
                this.Controls.Add(this.btnCancel);
                this.Controls.Add(this.btnOK);
                this.Controls.Add(this.btnRightBottom);
                this.Controls.Add(this.btnBottom);
                this.Controls.Add(this.btnLeftBottom);
                this.Controls.Add(this.btnRight);
                this.Controls.Add(this.btnLeft);
                this.Controls.Add(this.btnRightTop);
                this.Controls.Add(this.btnTop);
                this.Controls.Add(this.btnLeftTop);
                this.Margin = new System.Windows.Forms.Padding(0);
                this.MaximumSize = new System.Drawing.Size(100, 180);
                this.MinimumSize = new System.Drawing.Size(100, 180);
                this.Name = "FilletStyleUI";
                this.Padding = new System.Windows.Forms.Padding(5);
                this.Size = new System.Drawing.Size(100, 180);
                this.ResumeLayout(false);
            }

            /// <summary>
            /// Drops the service and value references once EditValue has read Value, so the reused
            /// control keeps nothing from the finished edit.
            /// </summary>
            public void End()
            {
                edSvc = null;
                value = null;
            }

            /// <summary>
            /// If value is not a FilletStyle, the tiles keep whatever state the previous edit left
            /// behind.
            /// </summary>
            public void Start(IWindowsFormsEditorService edSvc, object value)
            {
                this.edSvc = edSvc;
                this.value = value;

                if (value is FilletStyle)
                {
                    var style = (FilletStyle)value;

                    // All tiles are cleared first because the same UI instance is reused across
                    // edits.
                    btnLeft.Checked = false;
                    btnLeftTop.Checked = false;
                    btnTop.Checked = false;
                    btnRightTop.Checked = false;
                    btnRight.Checked = false;
                    btnRightBottom.Checked = false;
                    btnBottom.Checked = false;
                    btnLeftBottom.Checked = false;

                    if (style == FilletStyle.None)
                        return;

                    if (style == FilletStyle.EllipseHorizontal)
                    {
                        btnLeft.Checked = true;
                        btnRight.Checked = true;
                    }
                    else if (style == FilletStyle.EllipseLeft)
                    {
                        btnLeft.Checked = true;
                    }
                    else if (style == FilletStyle.EllipseRight)
                    {
                        btnRight.Checked = true;
                    }
                    else if (style == FilletStyle.EllipseVertical)
                    {
                        btnTop.Checked = true;
                        btnBottom.Checked = true;
                    }
                    else if (style == FilletStyle.EllipseTop)
                    {
                        btnTop.Checked = true;
                    }
                    else if (style == FilletStyle.EllipseBottom)
                    {
                        btnBottom.Checked = true;
                    }
                    else
                    {
                        // Any other style is read as corner flags. For example, LeftTop |
                        // RightBottom checks only the two diagonal corner tiles.
                        btnLeftTop.Checked = ((style & FilletStyle.LeftTop) != 0);
                        btnRightTop.Checked = ((style & FilletStyle.RightTop) != 0);
                        btnRightBottom.Checked = ((style & FilletStyle.RightBottom) != 0);
                        btnLeftBottom.Checked = ((style & FilletStyle.LeftBottom) != 0);
                    }

                    this.Invalidate();
                }
            }

            /// <summary>
            /// CloseDropDown ends the blocking DropDownControl call in EditValue.
            /// </summary>
            private void Teardown()
            {
                edSvc.CloseDropDown();
            }

            /// <summary>
            /// Holds the value passed to Start unless OK replaced it with the style built from the
            /// tiles.
            /// </summary>
            public object Value
            {
                get
                {
                    return this.value;
                }
            }

            /// <summary>
            /// Edges take priority: left/right are checked first, then top/bottom, and the corner
            /// flags are read only when no edge tile is checked. For example, btnLeft plus btnTop
            /// gives EllipseLeft, and btnLeft plus btnLeftTop also gives EllipseLeft.
            /// </summary>
            private FilletStyle GetStyle()
            {
                var filletStyle = FilletStyle.None;

                if (btnLeft.Checked && btnRight.Checked)
                {
                    filletStyle = FilletStyle.EllipseHorizontal;
                }
                else if (btnLeft.Checked)
                {
                    filletStyle = FilletStyle.EllipseLeft;
                }
                else if (btnRight.Checked)
                {
                    filletStyle = FilletStyle.EllipseRight;
                }
                else if (btnTop.Checked && btnBottom.Checked)
                {
                    filletStyle = FilletStyle.EllipseVertical;
                }
                else if (btnTop.Checked)
                {
                    filletStyle = FilletStyle.EllipseTop;
                }
                else if (btnBottom.Checked)
                {
                    filletStyle = FilletStyle.EllipseBottom;
                }
                else
                {
                    if (btnLeftTop.Checked)
                        filletStyle |= FilletStyle.LeftTop;

                    if (btnRightTop.Checked)
                        filletStyle |= FilletStyle.RightTop;

                    if (btnRightBottom.Checked)
                        filletStyle |= FilletStyle.RightBottom;

                    if (btnLeftBottom.Checked)
                        filletStyle |= FilletStyle.LeftBottom;
                }

                return filletStyle;
            }

            protected override void OnPaint(PaintEventArgs e)
            {

                base.OnPaint(e);

                // With the fixed layout this is x=5, y=93+5=98, width 93-5=88 and height
                // 149-10-93=46: the strip between the tile grid and the buttons.
                var rect = new Rectangle(
                    this.btnLeftBottom.Left,
                    this.btnLeftBottom.Bottom + 5,
                    this.btnRightBottom.Right - this.btnLeftBottom.Left,
                    this.btnOK.Top - 10 - this.btnLeftBottom.Bottom);

                // The preview uses a corner radius of 5, and the path is disposed after drawing.
                using (var path = FilletStyleHelper.GetPath(GetStyle(), 5, rect))
                {
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    e.Graphics.FillPath(System.Drawing.SystemBrushes.Control, path);
                    e.Graphics.DrawPath(System.Drawing.SystemPens.ActiveBorder, path);
                }
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);

                // Whenever the panel loses focus, focus is moved to the top-left tile.
                btnLeftTop.Focus();

            }

            /// <summary>
            /// Shared by all eight tiles; it only repaints so the preview reflects the toggled
            /// state.
            /// </summary>
            private void btn_Click(object sender, EventArgs e)
            {
                this.Invalidate();
            }

            private void btnOK_Click(object sender, EventArgs e)
            {
                // The new style is stored before closing, so EditValue reads it from Value after
                // DropDownControl returns.
                value = this.GetStyle();
                this.Teardown();
            }

            private void btnCancel_Click(object sender, EventArgs e)
            {
                // Closing without touching value leaves the value passed to Start as the result.
                this.Teardown();
            }
        }

        /// <summary>
        /// Created on first use and reused for every later edit through this editor instance.
        /// </summary>
        private FilletStyleUI filletStyleUI;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With no provider or no editor service, the incoming value is returned unchanged.
            if (provider != null)
            {
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (editorService == null)
                    return value;

                if (filletStyleUI == null)
                    filletStyleUI = new FilletStyleUI(this);

                filletStyleUI.Start(editorService, value);
                // Blocks until Teardown calls CloseDropDown or the drop-down is dismissed; in both
                // cases Value is read afterwards.
                editorService.DropDownControl(filletStyleUI);
                value = filletStyleUI.Value;
                filletStyleUI.End();
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Returning true makes the property grid call PaintValue to draw a small swatch beside the
        /// value.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The swatch is shrunk by one pixel on each side and filled with radius 3. Any failure,
        /// such as a value that cannot be cast to FilletStyle, is caught and nothing is drawn.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value == null)
                return;

            try
            {
                var value = (FilletStyle)e.Value;

                var rect = e.Bounds;
                rect.Inflate(-1, -1);

                using (var path = FilletStyleHelper.GetPath(value, 3, rect))
                {
                    e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    e.Graphics.FillPath(SystemBrushes.Control, path);
                }
            }
            catch
            {
            }
        }
    }
}
