/*
 * A selectable task entry inside a task form group category. It paints a rounded highlight frame
 * whose colours depend on hover and checked state, followed by a caption, optional helper text and
 * an image whose size is picked from the entry's height. Each entry owns a side panel
 * (ControlsList) that starts hidden. When the entry has a group, the panel is placed in the first
 * column to the right of that group. AddWellelinGroup forwards to this panel, and the panel's
 * width counts toward the minimum child width only while it is visible. For drag and drop, tasks
 * can be reordered among other tasks and dropped onto categories.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    [ComVisible(false)]
    [ToolboxItem(false)]
    public class WellelinTaskFormGroupTask : WellelinControl
    {
        #region Properties

        /// <summary>
        /// The parent chain is resolved once in the constructor: category, then its task form
        /// group, then that group's first column. Links whose source is null stay null.
        /// </summary>
        internal WellelinTaskFormGroupCategory ParentWellelinGroupCategory;
        internal WellelinTaskFormGroup ParentWellelinTaskFormGroup;
        internal WellelinFirstColumn ParentWellelinFirstColumn;
        internal WellelinTaskFormGroupTaskControls ControlsList;

        #endregion

        #region Methods

        protected override void FillDragAndDropDefaultsLists()
        {
            // Other tasks can be shuffled against this entry, and a category is the allowed drop
            // parent.
            DragAndDropShuffles.Add(typeof(WellelinTaskFormGroupTask));
            DragAndDropParents.Add(typeof(WellelinTaskFormGroupCategory));
        }

        public WellelinTaskFormGroupTask(WellelinView ParentView, WellelinTaskFormGroupCategory ParentControl)
        {
            this.ParentWellelinView = ParentView;
            this.ParentWellelinGroupCategory = ParentControl;
            // With a null category, the group and first column stay null. The panel is then
            // created but never positioned or added to any column.
            if (ParentControl != null)
            {
                this.ParentWellelinTaskFormGroup = ParentControl.ParentWellelinTaskFormGroup;
            }
            if (ParentWellelinTaskFormGroup != null)
            {
                this.ParentWellelinFirstColumn = ParentWellelinTaskFormGroup.ParentWellelinFirstColumn;
            }

            // The font is Segoe UI at a DPI-scaled 9-point size.
            this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(9));

            this.CheckedStateAllowed = true;
            this.HelperTextAllowed = true;

            this.CurrFormat.LineAlignment = StringAlignment.Near;

            ControlsList = new WellelinTaskFormGroupTaskControls(ParentView, this);
            ControlsList.Visible = false;
            if (this.ParentWellelinTaskFormGroup != null)
            {
                // The panel sits 25 pixels to the right of the group, aligned with its top. It is
                // 5 wide and as tall as the group's display area.
                ControlsList.Location = new Point(this.ParentWellelinTaskFormGroup.Right + 25, this.ParentWellelinTaskFormGroup.Top);
                ControlsList.Width = 5;
                ControlsList.Height = this.ParentWellelinTaskFormGroup.DisplayRectangle.Height;
                // This dereferences ParentWellelinFirstColumn, so a group without a first column makes
                // construction throw.
                this.ParentWellelinFirstColumn.Controls.Add(ControlsList);
            }

            this.IsMouseOverInvalidate = true;
            this.EnabledStateAllowed = true;

        }
        protected override void Dispose(bool disposing)
        {
            // The side panel is disposed here whether shown or hidden, which also removes it from
            // the first column's Controls.
            if (ControlsList != null)
            {
                ControlsList.Visible = false;
                ControlsList.Dispose();
                // Clearing the field makes a repeated Dispose skip the panel.
                ControlsList = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A hidden panel contributes no width. When visible, the requirement reaches the panel's
        /// right side. For example, a panel at Left 225 needing 150 gives 375.
        /// </summary>
        internal override int GetMinimumChildControlsWidth()
        {
            int MinimumChildControlsWidthLocal = 0;
            if (!ControlsList.Visible)
                return 0;
            MinimumChildControlsWidthLocal = ControlsList.Left + ControlsList.GetMinimumChildControlsWidth();
            return MinimumChildControlsWidthLocal;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            StringFormat g = new StringFormat();
            g.Alignment = StringAlignment.Near;
            g.LineAlignment = StringAlignment.Near;
            g.FormatFlags = StringFormatFlags.NoWrap;

            Pen pen = null;
            LinearGradientBrush lgb = null;
            Point[] points;


            Color outerColor = Color.White;
            Color innerColor = Color.White;
            Color shadowColor = Color.White;

            bool needPaintBorder = true;


            // Colour sets are chosen by state: hover with checked, hover alone, checked alone. An
            // entry that is neither hovered nor checked gets no frame.
            if (this.IsMouseOver)
            {
                if (this.Checked)
                {
                    outerColor = Color.FromArgb(255, 225, 105);
                    innerColor = Color.FromArgb(194, 138, 48);
                    shadowColor = Color.FromArgb(255, 252, 218);
                }
                else
                {
                    outerColor = Color.FromArgb(253, 227, 138);
                    innerColor = Color.FromArgb(241, 202, 88);
                    shadowColor = Color.FromArgb(255, 252, 219);
                }
            }
            else
            {
                if (this.Checked)
                {
                    outerColor = Color.FromArgb(255, 216, 108);
                    innerColor = Color.FromArgb(194, 138, 48);
                    shadowColor = Color.FromArgb(255, 244, 128);
                }
                else
                {
                    needPaintBorder = false;
                }
            }

            // The frame is drawn only when enabled; a disabled entry is just filled white.
            if (needPaintBorder && this.EnabledState)
            {
                e.Graphics.FillRectangle(whiteBrush, this.DisplayRectangle);

                whiteBrush.Dispose();
                whiteBrush = new SolidBrush(outerColor);
                // This outer-colour body is inset 2 pixels on each side, inside the outline drawn
                // below.
                Rectangle r1 = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
                e.Graphics.FillRectangle(whiteBrush, r1);

                Rectangle r;
                // The bottom 10 pixels fade from the outer colour down to the shadow colour.
                r = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - 11, this.DisplayRectangle.Width, 11);
                lgb = new LinearGradientBrush(r, outerColor, shadowColor, LinearGradientMode.Vertical);
                r1 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - 10, this.DisplayRectangle.Width, 10);
                e.Graphics.FillRectangle(lgb, r1);

                // The top 3 pixels fade from the shadow colour to the outer colour.
                r = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, 4);
                lgb.Dispose();
                lgb = new LinearGradientBrush(r, shadowColor, outerColor, LinearGradientMode.Vertical);
                r1 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, 3);
                e.Graphics.FillRectangle(lgb, r1);

                pen = new Pen(innerColor, 1);
                // These nine points close an outline with each corner cut by 2 pixels. The second
                // outline below repeats it one pixel inside in the shadow colour.
                points = new Point[9];
                points[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                points[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                points[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                points[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                points[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                points[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                points[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                points[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                points[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                e.Graphics.DrawLines(pen, points);

                pen.Dispose();
                pen = new Pen(shadowColor, 1);
                points = new Point[9];
                points[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                points[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                points[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                points[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                points[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                points[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                points[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                points[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                points[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                e.Graphics.DrawLines(pen, points);

                // A checked entry gets a notch on its right edge, 10 pixels tall and centred
                // vertically. At height 44 the midpoint is 22, giving points at Right,17,
                // Right-5,22 and Right,27. A grey line one pixel to the left outlines it.
                if (this.Checked)
                {
                    int VertHelpPos = this.DisplayRectangle.Height / 2;

                    points = new Point[3];
                    points[0] = new Point(this.DisplayRectangle.Right, VertHelpPos - 5);
                    points[1] = new Point(this.DisplayRectangle.Right - 5, VertHelpPos);
                    points[2] = new Point(this.DisplayRectangle.Right, VertHelpPos + 5);
                    whiteBrush.Dispose();
                    whiteBrush = new SolidBrush(Color.White);
                    e.Graphics.FillPolygon(whiteBrush, points);

                    points = new Point[3];
                    points[0] = new Point(this.DisplayRectangle.Right - 1, VertHelpPos - 5);
                    points[1] = new Point(this.DisplayRectangle.Right - 6, VertHelpPos);
                    points[2] = new Point(this.DisplayRectangle.Right - 1, VertHelpPos + 5);
                    pen.Dispose();
                    pen = new Pen(Color.FromArgb(150, 134, 107), 1);
                    e.Graphics.DrawLines(pen, points);
                }
            }
            else
            {
                e.Graphics.FillRectangle(whiteBrush, this.DisplayRectangle);
            }

            int ImageSize = 0;

            // The image size and caption inset are chosen by exact match against DPI-scaled
            // heights: 76 gives 64, 44 or 60 gives 32, and 30 gives 16. Any other height draws no
            // image and keeps the previous CaptionLeftInterspace, which this method overwrites as
            // it paints.
            if (this.Size.Height == Convert.ToInt32(this.GetSizeFromDpi(76f)))
            {
                this.CaptionLeftInterspace = 88;
                ImageSize = GetSizeFromDpiInt(64);
            }
            else if (this.Size.Height == Convert.ToInt32(this.GetSizeFromDpi(44f)) || this.Size.Height == Convert.ToInt32(this.GetSizeFromDpi(60f)))
            {
                this.CaptionLeftInterspace = 56;
                ImageSize = GetSizeFromDpiInt(32);
            }
            else if (this.Size.Height == Convert.ToInt32(this.GetSizeFromDpi(30f)))
            {
                this.CaptionLeftInterspace = 40;
                ImageSize = GetSizeFromDpiInt(16);
            }

            // The caption box starts after the image area, 5 pixels down, with a 7-pixel right
            // margin and 5 pixels trimmed from the bottom.
            Rectangle new_r = new Rectangle(
                    this.DisplayRectangle.X + CaptionLeftInterspace,
                    this.DisplayRectangle.Y + 5,
                    this.DisplayRectangle.Width - CaptionLeftInterspace - 7,
                    this.DisplayRectangle.Height - 10);

            // With helper text present and a height other than 30, the caption sits at the top
            // with helper text below. Otherwise it is centred vertically.
            if (this.HelperText != null && this.HelperText != "" && this.Size.Height != Convert.ToInt32(this.GetSizeFromDpi(30f)))
            {
                g.LineAlignment = StringAlignment.Near;
            }
            else
            {
                g.LineAlignment = StringAlignment.Center;
            }
            whiteBrush.Dispose();
            if (!EnabledState)
                whiteBrush = new SolidBrush(WellelinService.NotEnabledColor);
            else
                whiteBrush = new SolidBrush(Color.Black);

            // The caption is clipped by WellelinService to fit the box, and NoWrap keeps it on one
            // line.
            e.Graphics.DrawString(WellelinService.GetClippedString(this.Caption, this.ControlFont, new_r, e.Graphics), this.ControlFont, whiteBrush, new_r, g);
            // Helper text is drawn for every height except the scaled 30, starting 23 pixels down.
            // It uses CurrFormat, which the constructor set to top alignment.
            if (this.Size.Height != Convert.ToInt32(this.GetSizeFromDpi(30f)))
            {
                new_r = new Rectangle(
                        this.DisplayRectangle.X + CaptionLeftInterspace,
                        this.DisplayRectangle.Y + 23,
                        this.DisplayRectangle.Width - CaptionLeftInterspace - 7,
                        this.DisplayRectangle.Height - 26);

                // When enabled, helper text is grey. When disabled, it keeps the brush already set
                // for the caption.
                if (EnabledState)
                {
                    whiteBrush.Dispose();
                    whiteBrush = new SolidBrush(Color.FromArgb(94, 94, 94));
                }
                e.Graphics.DrawString(HelperText, this.ControlFont, whiteBrush, new_r, CurrFormat);

            }
            // The image sits 5 pixels from the left, centred vertically. A disabled entry draws a
            // grayscale copy, which is disposed right after drawing.
            if (image != null)
            {
                if (EnabledState)
                    e.Graphics.DrawImage(image, new Rectangle(this.DisplayRectangle.X + 5, Convert.ToInt32((this.DisplayRectangle.Height - ImageSize) / 2), ImageSize, ImageSize));
                else
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, new Rectangle(this.DisplayRectangle.X + 5, Convert.ToInt32((this.DisplayRectangle.Height - ImageSize) / 2), ImageSize, ImageSize));
            }

            whiteBrush.Dispose();
            g.Dispose();

            // The pen and gradient brush exist only if the frame was drawn, hence the null checks.
            if (pen != null)
            {
                pen.Dispose();
            }
            if (lgb != null)
            {
                lgb.Dispose();
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Sets the width to the group's width minus 4 and moves the panel back to 25 pixels right
        /// of the group's edge. A parent group is required.
        /// </summary>
        public void ResizeHeightChildControls()
        {
            this.Width = this.ParentWellelinTaskFormGroup.Width - 4;
            ControlsList.Location = new Point(this.ParentWellelinTaskFormGroup.Right + 25, this.ParentWellelinTaskFormGroup.Top);
        }

        /// <summary>
        /// Groups are added to the side panel, not to this entry.
        /// </summary>
        public WellelinControl AddWellelinGroup(string newCaption)
        {
            return ControlsList.AddWellelinGroup(newCaption);
        }

        #endregion

    }
}
