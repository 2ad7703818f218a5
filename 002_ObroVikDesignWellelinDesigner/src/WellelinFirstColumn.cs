/*
 * Lays out and paints the left column of a designer tab: it draws the tab title and a separator on
 * its right edge, and stacks its visible LeftControls below the title. The add methods enforce one
 * rule: a task form group can only be added to an empty column, and while it is the sole entry no
 * other group can be added. WellelinResetControlsWidth and ResizeHeightChildControls pass sizes
 * down to the children, and the latter also sizes the column against the tab's second column and
 * the view. OnPaint ends with WellelinRecalcControls, so every repaint re-stacks the children.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace ObroVik.Design.WellelinDesigner
{
    #region Controls for First Column

    /// <summary>
    /// Hidden from the toolbox and from COM; owned by the WellelinTab and WellelinView passed to
    /// the constructor.
    /// </summary>
    [ToolboxItem(false), System.Runtime.InteropServices.ComVisible(false)] 
    public class WellelinFirstColumn : ObroVik.Design.WellelinDesigner.WellelinControl
    {
        internal WellelinTab ParentWellelinTab;
        /// <summary>
        /// The indent of 25 is the left offset for the children and the title; the font size is
        /// passed through GetFontSizeFromDpi, and the title format is left-aligned, top-aligned and
        /// unwrapped.
        /// </summary>
        internal WellelinFirstColumn(WellelinView ParentView, WellelinTab ParentTab)
        {
            ParentWellelinView = ParentView;
            ParentWellelinTab = ParentTab;
            LeftControlsInterspace = 25;
            IsDragAndDropAllowed = false;
            ControlFont = new Font("Segoe UI",GetFontSizeFromDpi(16F));
            CurrFormat.Alignment = StringAlignment.Near;

            CurrFormat.LineAlignment = StringAlignment.Near;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
        }
        /// <summary>
        /// Adds no types to the drag-and-drop lists, in line with IsDragAndDropAllowed being false.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.White, this.DisplayRectangle);

            Rectangle r;
            LinearGradientBrush brush = null;
            Rectangle TextRectangle;
            Brush ct;

            // This reads ParentWellelinTab before the null test on the next condition, so that test
            // never protects this line.
            int SecondColumnControlsCount = ParentWellelinTab.SecondColumn.ControlsCount;

            // The separator is drawn when both columns have children or both are empty; when only
            // one of them has children, no line is drawn.
            if ((ParentWellelinTab != null && SecondColumnControlsCount != 0 && this.ControlsCount != 0) || (SecondColumnControlsCount == 0 && this.ControlsCount == 0))
            {
                // Right-edge line: it fades from white to grey over the top 50 pixels, stays solid
                // grey through the middle, and fades back to white toward the bottom.
                r = new Rectangle(this.DisplayRectangle.Left,this.DisplayRectangle.Top, this.DisplayRectangle.Right, this.DisplayRectangle.Top + 55);
                brush = new LinearGradientBrush(r, Color.FromArgb(255, 255, 255), Color.FromArgb(215, 215, 215), LinearGradientMode.Vertical);
                using (Pen p = new Pen(brush)) e.Graphics.DrawLine(p, this.DisplayRectangle.Right -1, this.DisplayRectangle.Top, this.DisplayRectangle.Right -1, this.DisplayRectangle.Top + 50);
                using (Pen p = new Pen(Color.FromArgb(215, 215, 215))) e.Graphics.DrawLine(p, this.DisplayRectangle.Right -1 , this.DisplayRectangle.Top + 50, this.DisplayRectangle.Right -1, this.DisplayRectangle.Bottom - 50);

                // The first gradient brush is disposed before the second is assigned; the second
                // is released after the title is drawn.
                r = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - 55, this.DisplayRectangle.Right, 55);
                brush.Dispose();
                brush = new LinearGradientBrush(r, Color.FromArgb(215, 215, 215), Color.FromArgb(255, 255, 255), LinearGradientMode.Vertical);
                using (Pen p = new Pen(brush)) e.Graphics.DrawLine(p, this.DisplayRectangle.Right -1, this.DisplayRectangle.Bottom - 50, this.DisplayRectangle.Right -1, this.DisplayRectangle.Bottom - 5);

            }

            // The title is drawn only when it is non-null and not all whitespace (TrimEnd with
            // null trims white space); it is clipped to a 30-pixel band 10 pixels from the top.
            if (ParentWellelinTab.Title != null && ParentWellelinTab.Title.TrimEnd((char[]) null) != "")
            {
                TextRectangle = new Rectangle(this.DisplayRectangle.X + LeftControlsInterspace, this.DisplayRectangle.Y + 10, this.DisplayRectangle.Width - CaptionLeftInterspace - 7, 30);
                ct = new SolidBrush(Color.Black);
                e.Graphics.DrawString(WellelinService.GetClippedString(ParentWellelinTab.Title, ControlFont, TextRectangle, e.Graphics), ControlFont, ct, TextRectangle, CurrFormat);
                if (ct != null)
                {
                    ct.Dispose();
                }

            }

            if (brush != null)
            {
                brush.Dispose();
            }

            // Children are re-stacked on each paint so they follow the current title height.
            WellelinRecalcControls();
            base.OnPaint(e);
        }
        /// <summary>
        /// Sets each task form group's minimum height to its lowest child bottom plus one, and h
        /// takes the last such group's height. If that differs from the column's minimum, the
        /// column height becomes the largest of its new minimum, the second column's minimum, the
        /// view's client height less 3, and the lowest bottom found in the view. Each task form
        /// group is then stretched to 3 pixels above the column bottom, for example to 457 in a
        /// 500-high column with the group at top 40.
        /// </summary>
        internal void ResizeHeightChildControls()
        {
            int i, h;
            h = this.MinimumSize.Height;
            foreach(WellelinControl c in LeftControls)
            {
                if (c is WellelinTaskFormGroup)
                {
                    c.MinimumSize = new Size(c.MinimumSize.Width, WellelinService.GetLatestBottomPosition(c) + 1);
                    h = c.MinimumSize.Height;
                }

            }
            if (h != this.MinimumSize.Height)
            {
                this.MinimumSize = new Size(this.MinimumSize.Width, h);
                i = Math.Max(this.MinimumSize.Height, ParentWellelinTab.SecondColumn.MinimumSize.Height);
                i = Math.Max(i, ParentWellelinView.ClientSize.Height - 3);
                this.Height = Math.Max(i, WellelinService.GetLatestBottomPosition(ParentWellelinView, "WellelinTab", "WellelinFastCommandButton"));
            }
            foreach(WellelinControl c in LeftControls)
            {
                if (c is WellelinTaskFormGroup)
                {
                    c.Height = Math.Max(c.MinimumSize.Height, this.Height - c.Top - 3);
                    (c as WellelinTaskFormGroup).ResizeHeightChildControls();
                }

            }

        }

        /// <summary>
        /// Widest minimum width among the visible children, or 0 when none are visible.
        /// </summary>
        internal override Int32 GetMinimumChildControlsWidth()
        {
            Int32 MaxWidth = 0;
            foreach(WellelinControl c in LeftControls)
            {
                if (c.Visible)
                {
                    MaxWidth = Math.Max(MaxWidth, c.GetMinimumChildControlsWidth());
                }

            }
            return MaxWidth;

        }
        /// <summary>
        /// Does nothing unless the view's UpdateControlsSizes is set. The children's width is at
        /// least the column's minimum width less the indent and 3 (250 - 25 - 3 = 222); groups get
        /// a second SetControlSize after their relayout.
        /// </summary>
        internal override void WellelinResetControlsWidth()
        {
            int MinWidth;

            if (!ParentWellelinView.UpdateControlsSizes)
            {
                return;
            }
            this.SuspendLayout();
            MinimumChildControlsWidth = GetMinimumChildControlsWidth();
            MinWidth = MinimumSize.Width - LeftControlsInterspace - 3;
            if (MinimumChildControlsWidth < MinWidth)
            {
                MinimumChildControlsWidth = MinWidth;
            }
            foreach(WellelinControl c in LeftControls)
            {
                c.SetControlSize();
                if (c is WellelinGroup)
                {
                    c.WellelinRecalcControls();
                    c.SetControlSize();
                }

            }

            // Iterates Controls rather than LeftControls to size task control panels.
            foreach(Control c in this.Controls)
            {
                if (c is WellelinTaskFormGroupTaskControls)
                {
                    (c as WellelinTaskFormGroupTaskControls).SetControlSize();
                }

            }
            this.ResumeLayout();

        }
        /// <summary>
        /// Returns the measured title height minus 5, or 0 when there is no title; it is used both
        /// when stacking children and for a new task form group's bounds.
        /// </summary>
        internal Int32 GetTitleHeight()
        {
            Graphics gr;
            SizeF sz;
            if (ParentWellelinTab.Title != null && ParentWellelinTab.Title.TrimEnd((char[]) null) != "")
            {
                gr = this.CreateGraphics();
                sz = gr.MeasureString(ParentWellelinTab.Title, ControlFont);
                gr.Dispose();
                return Convert.ToInt32(sz.Height) - 5;
            }
            else
            {
                return 0;
            }

        }
        internal override void WellelinRecalcControls()
        {
            Int32 y;
            base.SuspendLayout();
            // Children start 18 pixels plus the title height below the top, and hidden children
            // take no space.
            y = this.DisplayRectangle.Y + 18 + GetTitleHeight();
            foreach(WellelinControl c in LeftControls)
            {
                if (c.Visible)
                {
                    c.Location = new Point(this.DisplayRectangle.X + LeftControlsInterspace, y);
                    y = y + c.Height;
                }

            }
            this.ResumeLayout();
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnClientSizeChanged(e);
        }
        /// <summary>
        /// Moving the column reopens whichever menu the view has open, so that menu follows.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            if (ParentWellelinView.LatestOpenedMenu != null)
            {
                ParentWellelinView.LatestOpenedMenu.ReOpenMenu();
            }

            base.OnLocationChanged(e);
        }

        /// <summary>
        /// Only allowed on an empty column, otherwise returns null. The group is 223 wide, fills
        /// the height less the title and 20 pixels, and is placed directly instead of through
        /// WellelinRecalcControls.
        /// </summary>
        public WellelinControl AddWellelinTaskFormGroup(string newCaption)
        {
            WellelinTaskFormGroup taskFormGroup;
            if (LeftControls.Count != 0)
            {
                return null;
            }

            taskFormGroup = new WellelinTaskFormGroup(ParentWellelinView, this);
            taskFormGroup.Size = new Size(223, this.Height - GetTitleHeight() - 20);
            taskFormGroup.Location = new Point(27, 18 + GetTitleHeight());
            taskFormGroup.Caption = newCaption;
            this.Controls.Add(taskFormGroup);

            LeftControls.Add(taskFormGroup);

            return taskFormGroup;
        }

        /// <summary>
        /// Returns null when the column holds only a task form group; otherwise the group is
        /// appended and the children re-stacked.
        /// </summary>
        public WellelinControl AddWellelinGroup(string newCaption)
        {
            WellelinGroup bg;

            if (LeftControls.Count == 1 && LeftControls[0] is WellelinTaskFormGroup)
            {
                return null;
            }

            bg = new WellelinGroup(ParentWellelinView);
        
            bg.Caption = newCaption;
            LeftControls.Add(bg);
         
            this.Controls.Add(bg);
            WellelinRecalcControls();

            return bg;
        }
        /// <summary>
        /// Follows the same rule as AddWellelinGroup, but for a task group.
        /// </summary>
        public WellelinControl AddWellelinTaskGroup(string newCaption)
        {
            WellelinTaskGroup taskGroup;

            if (LeftControls.Count == 1 && LeftControls[0] is WellelinTaskFormGroup)
            {
                return null;
            }

            taskGroup = new WellelinTaskGroup(ParentWellelinView);
        
            taskGroup.Caption = newCaption;
            LeftControls.Add(taskGroup);
         
            this.Controls.Add(taskGroup);
            WellelinRecalcControls();

            return taskGroup;
        }
    }
    #endregion
}
