/*
 * Implements a captioned group box that stacks child controls vertically below its caption and
 * sizes itself from the caption width or from its parent. Children added through the Add methods
 * go into both Controls, for display, and LeftControls, for layout. WellelinRecalcControls then
 * places the visible ones one under another. Width rules depend on Expand and on the parent's
 * type. Setting MinimumSize also makes the first enclosing column recompute its width and asks
 * that column's tab to ResizeColums.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinGroupBox : WellelinControl
    {
        /// <summary>
        /// Visible children start 19 px from the left and one DPI-scaled 18 below the top, which
        /// leaves room for the caption band drawn in OnPaint.
        /// </summary>
        public WellelinGroupBox(WellelinView ParentView)
            : base()
        {
            ParentWellelinView = ParentView;
            LeftControlsInterspace = 19;
            TopControlsInterspace = GetSizeFromDpiInt(18f);
            ControlFont = new System.Drawing.Font("Segoe UI", GetFontSizeFromDpi(9f));

            // The caption is drawn on a single line, left-aligned and vertically centred in its
            // band, with no trimming.
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            ExpandAllowed = true;
            // Expanding is allowed but starts as Neither, so SetControlSize keeps the box at its
            // minimum until Expand is changed.
            Expand = ExpandEnum.Neither;
        }

        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
                // When no enclosing column is found, only the box's own minimum changes.
                WellelinControl firstIncludeColumn = WellelinService.GetFirstIncludeColumn(this);
                if (firstIncludeColumn != null)
                {
                    // The column's own minimum and width are cleared first so
                    // WellelinResetControlsWidth recomputes them from its children instead of keeping
                    // the old, possibly larger, width.
                    firstIncludeColumn.MinimumSize = new Size(0, 0);
                    firstIncludeColumn.Width = 0;
                    firstIncludeColumn.WellelinResetControlsWidth();
                    // After the column width is recomputed, the owning tab is asked to
                    // ResizeColums for either column type. Any other column type skips this step.
                    if (firstIncludeColumn is WellelinSecondColumn)
                    {
                        (firstIncludeColumn as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                    }
                    else if (firstIncludeColumn is WellelinFirstColumn)
                    {
                        (firstIncludeColumn as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the larger of the box's own minimum width and each child's required width plus
        /// its X offset plus 2. Example: a minimum of 100 and one child at X 19 needing 90 give
        /// max(100, 111) = 111. With no children, it returns the minimum width.
        /// </summary>
        internal override int GetMinimumChildControlsWidth()
        {
            int w = MinimumSize.Width;
            foreach (WellelinControl control in LeftControls)
            {
                w = Math.Max(w, control.GetMinimumChildControlsWidth() + control.Location.X + 2);
            }
            return w;
        }

        internal override void SetControlMinimumSize()
        {
            // CreateGraphics gives a surface to measure the caption with the control's font; it is
            // disposed right after measuring.
            Graphics g = this.CreateGraphics();
            SizeF captionSize = g.MeasureString(Caption, ControlFont);
            g.Dispose();
            // Convert.ToInt32 rounds to the nearest integer. Example: a caption measured at 57.4
            // wide gives 57 + 1 = 58.
            int width = Convert.ToInt32(captionSize.Width) + 1;
            int height = GetSizeFromDpiInt(25f);
            MinimumSize = new Size(width, height);
        }

        internal override void SetControlSize()
        {
            // The width children may use is the parent's value minus this box's X offset, a 2 px
            // margin and the left interspace.
            if (this.Parent != null)
            {
                MinimumChildControlsWidth = ((this.Parent as WellelinControl).MinimumChildControlsWidth - this.Location.X - 2) - LeftControlsInterspace;
            }
            // Only a horizontally expanding box that has a parent takes one of the three width
            // rules below; otherwise it stays at its minimum. Height is always the minimum height.
            if (((Expand == ExpandEnum.Both) || (Expand == ExpandEnum.Horizontal)) && (this.Parent != null))
            {
                // Inside a horizontally laid out container, expanding is ignored and the box stays
                // at its minimum.
                if (((this.Parent != null) && (this.Parent is WellelinLayoutContainer)) && ((this.Parent as WellelinLayoutContainer).ChildrenLayout == ChildrenLayoutEnum.Horizontal))
                {
                    this.Size = MinimumSize;
                }
                else if ((this.Parent != null) && ((this.Parent is WellelinGroupBox) || (this.Parent is WellelinLayoutContainer)) && (((this.Parent as WellelinControl).Expand != ExpandEnum.Both) && ((this.Parent as WellelinControl).Expand != ExpandEnum.Horizontal)))
                {
                    // In a parent that does not expand horizontally, the box fills to the parent's
                    // right edge less 3 px, but never below its minimum. Example: a parent width
                    // of 200 and X 19 give 178.
                    this.Size = new Size(Math.Max(MinimumSize.Width, ((this.Parent.Width - this.Location.X) - 3)), MinimumSize.Height);
                }
                else
                {
                    // Otherwise, the width comes from the parent's MinimumChildControlsWidth less
                    // 2.
                    this.Size = new Size((this.Parent as WellelinControl).MinimumChildControlsWidth - 2, MinimumSize.Height);
                }
            }
            else
            {
                this.Size = MinimumSize;
            }
            // Children's widths are reset only after this box's own size is final.
            WellelinResetControlsWidth();
        }

        /// <summary>
        /// Shrinks this box and, recursively, every child in LeftControls to their minimum sizes.
        /// </summary>
        internal override void SetMinimumControlSize()
        {
            this.Size = MinimumSize;
            foreach (WellelinControl control in LeftControls)
            {
                control.SetMinimumControlSize();
            }
        }

        internal override void WellelinRecalcControls()
        {
            // Hidden children are skipped and take no space, and visible ones are 1 px apart.
            // Example: a top interspace of 18 and two children 22 px high place them at y 18 and y
            // 41.
            int y = TopControlsInterspace;
            foreach (WellelinControl control in LeftControls)
            {
                if (control.Visible)
                {
                    control.Location = new Point(LeftControlsInterspace, y);
                    y += control.Size.Height + 1;
                }
            }
        }

        /// <summary>
        /// A change in this box's size makes the parent restack its children, so controls below the
        /// box move to follow it.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush texturebackground = new SolidBrush(GetBackgroundColor());
            e.Graphics.FillRectangle(texturebackground, this.DisplayRectangle);
            SolidBrush texturecaption = new SolidBrush(System.Drawing.Color.Black);
            // The caption band is a fixed 20 px tall and spans the full width; CurrFormat centres
            // the text vertically in it.
            Rectangle rectcaption = new Rectangle(0, 0, this.DisplayRectangle.Width, 20);
            e.Graphics.DrawString(Caption, ControlFont, texturecaption, rectcaption, CurrFormat);
            if (texturecaption != null)
            {
                texturecaption.Dispose();
            }
            texturebackground.Dispose();
            base.OnPaint(e);
        }


        /// <summary>
        /// Every Add method follows the same pattern: create the child with this box's view and set
        /// its caption before adding it. The child is then added to Controls and LeftControls, all
        /// children are restacked, and the new child is returned as a WellelinControl.
        /// </summary>
        public WellelinControl AddWellelinGroupButton(string newCaption)
        {
            WellelinGroupButton newControl = new WellelinGroupButton(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinCheckBox(string newCaption)
        {
            WellelinCheckBox newControl = new WellelinCheckBox(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinEditBox(string newCaption)
        {
            WellelinEditBox newControl = new WellelinEditBox(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinComboBox(string newCaption)
        {
            WellelinComboBox newControl = new WellelinComboBox(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinDropDown(string newCaption)
        {
            WellelinDropDown newControl = new WellelinDropDown(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }


        public WellelinControl AddWellelinRadioGroup(string newCaption)
        {
            WellelinRadioGroup newControl = new WellelinRadioGroup(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinHyperlink(string newCaption)
        {
            WellelinHyperlink newControl = new WellelinHyperlink(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinLabelControl(string newCaption)
        {
            WellelinLabelControl newControl = new WellelinLabelControl(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        /// <summary>
        /// newCaption is not used here; the image control is added without a caption.
        /// </summary>
        public WellelinControl AddWellelinImageControl(string newCaption)
        {
            WellelinImageControl newControl = new WellelinImageControl(ParentWellelinView);
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinGroupBox(string newCaption)
        {
            WellelinGroupBox newControl = new WellelinGroupBox(ParentWellelinView);
            newControl.Caption = newCaption;
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        /// <summary>
        /// As with the image control, newCaption is not applied to the layout container.
        /// </summary>
        public WellelinControl AddWellelinLayoutContainer(string newCaption)
        {
            WellelinLayoutContainer newControl = new WellelinLayoutContainer(ParentWellelinView);
            Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }
    }
}
