/*
 * Lays out and paints one ribbon group, a captioned panel that stacks its visible child controls
 * into columns of up to three rows and sizes itself to fit them. WellelinRecalcControls places the
 * children and GetMaxChildControlsWidth measures the same columns, and both ask
 * ShouldMoveToNextColumn where each column ends. SetControlSize turns that measured width into the
 * group's size. When a column closes, its RibbonTabButton controls all get the column's widest
 * minimum width. The group also closes open menus in sibling groups, and reopens its own
 * children's open menus when it moves.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonTabGroup : WellelinControl
    {
        /// <summary>
        /// Spacing and size constants go through GetSizeFromDpiInt where they are used; the three
        /// row top positions below are used as they stand.
        /// </summary>
        internal const int InterspaceInterval = 4;
        /// <summary>
        /// Group height before DPI scaling, 90 px; SetControlMinimumSize uses it for the minimum
        /// height, and SetControlSize copies that into the actual height.
        /// </summary>
        internal const int GroupHeight = 2 * 45;
        internal const int BorderInterspace = InterspaceInterval;
        internal const int CaptionInterspace = 2;
        internal const int HorizontalControlsInterspace = 2;

        /// <summary>
        /// Once a column of small items holds this many, ShouldMoveToNextColumn closes it.
        /// </summary>
        internal const int MaxCountInColumn = 3;

        /// <summary>
        /// Top y of the first, second and third row in a column: 3, 27 and 51, each 24 px below the
        /// one before.
        /// </summary>
        internal const int FirstLineTopPosition = 3;
        internal const int SecondLineTopPosition = FirstLineTopPosition + 24;
        internal const int ThirdLineTopPosition = SecondLineTopPosition + 24;

        /// <summary>
        /// The font is set before sizing runs because SetControlMinimumSize measures the caption
        /// with ControlFont. SetControlSize runs twice here, once inside SetControlMinimumSize and
        /// once directly.
        /// </summary>
        public RibbonTabGroup(RibbonTabView parentView)
            : base()
        {

            this.ParentRibbonTabView = parentView;
            parentView.Controls.Add(this);

            this.MinimumSize = new Size(0, 0);
            this.ControlFont = new Font("Segoe UI, Tahoma", 8.0f);
            this.IsMouseOverInvalidate = false;
            this.IsDragAndDropAllowed = true;
            this.Location = new Point(0, 0);
            this.TopControlsInterspace = CaptionInterspace;

            this.SetControlMinimumSize();
            this.SetControlSize();
        }

        /// <summary>
        /// A group can be reordered among other groups and dropped only onto a RibbonTabView.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonTabGroup));
            DragAndDropParents.Add(typeof(RibbonTabView));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The minimum width is the caption's measured width plus a scaled border on each side. For
        /// example, a caption 50 px wide at a scale where GetSizeFromDpiInt(4) returns 4 gives 58.
        /// The call at the end makes the actual size follow the new minimum.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            Graphics gr = this.CreateGraphics();
            SizeF minSize = gr.MeasureString(this.Caption, this.ControlFont);
            gr.Dispose();

            int modelSiteMinWidth = Convert.ToInt32(minSize.Width) + GetSizeFromDpiInt(BorderInterspace) * 2;

            this.MinimumSize = new Size(modelSiteMinWidth, GetSizeFromDpiInt(GroupHeight));

            this.SetControlSize();
        }

        /// <summary>
        /// The width is the larger of the minimum width and the children's column width plus scaled
        /// HorizontalControlsInterspace on both sides, so either a long caption or wide contents
        /// can set it. For example, a minimum of 58 and columns of 92 give 96. The height always
        /// equals the minimum height.
        /// </summary>
        internal override void SetControlSize()
        {
            int minWidth;

            Size minSize = this.MinimumSize;

            minWidth = Math.Max(minSize.Width, this.GetMaxChildControlsWidth() + GetSizeFromDpiInt(HorizontalControlsInterspace) * 2);

            this.Size = new Size(minWidth, this.MinimumSize.Height);

            // The gradient and the caption position both depend on the size, so the control
            // repaints.
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is a vertical gradient from white at the top to pale gray at the
            // bottom, covering the whole display rectangle.
            LinearGradientBrush bg = new LinearGradientBrush(this.DisplayRectangle, Color.White, Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(bg, this.DisplayRectangle);
            if (bg != null) { bg.Dispose(); }
            bg = null;

            Pen pn = new Pen(Color.FromArgb(231, 231, 232));
            // A one-pixel separator runs down the right edge, starting a scaled BorderInterspace
            // below the top.
            e.Graphics.DrawLine(pn, new Point(this.DisplayRectangle.X + this.DisplayRectangle.Width - 1, this.DisplayRectangle.Y + GetSizeFromDpiInt(BorderInterspace)),
                new Point(this.DisplayRectangle.X + this.DisplayRectangle.Width - 1, this.DisplayRectangle.Y + this.DisplayRectangle.Height - 1));
            if (pn != null) { pn.Dispose(); }
            pn = null;

            // A null or empty caption skips the text entirely.
            if ((this.Caption != null) && (this.Caption != String.Empty))
            {
                // The text rectangle stops a scaled CaptionInterspace above the bottom. With Far
                // line alignment the caption sits on that edge, centered horizontally and never
                // wrapped.
                Rectangle rect = new Rectangle(this.DisplayRectangle.X,
                                                      this.DisplayRectangle.Y,
                                                      this.DisplayRectangle.Width,
                                                      this.DisplayRectangle.Height - GetSizeFromDpiInt(CaptionInterspace));

                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Far;
                sf.Alignment = StringAlignment.Center;
                sf.FormatFlags = StringFormatFlags.NoWrap;

                SolidBrush brush = new SolidBrush(Color.FromArgb(91, 98, 108));
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(this.Caption, this.ControlFont, brush, rect, sf);

                if (brush != null) { brush.Dispose(); }
                brush = null;
                if (sf != null) { sf.Dispose(); }
                sf = null;
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Decides whether the column that CurrControl has just joined ends after it. It returns
        /// true at once for an Image32AndCaption control or a gallery button. It also returns true
        /// when the next list entry is a gallery button or Image32AndCaption, or is a small item
        /// (Image16AndCaption, Image16Only, CaptionOnly) and the column already holds
        /// MaxCountInColumn. For example, with four Image16AndCaption buttons A to D, after C the
        /// count is 3 and D is small, so D starts a new column.
        /// </summary>
        internal bool ShouldMoveToNextColumn(WellelinControl CurrControl, int CountInCurrentColumn)
        {
            if ((CurrControl.DisplayMode == RibbonTabDisplayMode.Image32AndCaption) ||
                (CurrControl is RibbonTabGalleryButton))
            {
                return true;
            }

            // prevCntrl holds the entry after CurrControl in LeftControls, hidden or not. It stays
            // null when CurrControl is last, and then the method returns false; the method also
            // returns false when that entry has any other display mode.
            WellelinControl prevCntrl = null;
            int pos = this.LeftControls.IndexOf(CurrControl);
            if (pos + 1 < this.LeftControls.Count)
            {
                prevCntrl = this.LeftControls[pos + 1];
            }

            if (prevCntrl != null)
            {
                if (prevCntrl is RibbonTabGalleryButton)
                {
                    return true;
                }

                if (prevCntrl.DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    return true;
                }

                if (prevCntrl.DisplayMode == RibbonTabDisplayMode.Image16AndCaption ||
                    prevCntrl.DisplayMode == RibbonTabDisplayMode.Image16Only ||
                    prevCntrl.DisplayMode == RibbonTabDisplayMode.CaptionOnly)
                {
                    if (CountInCurrentColumn == RibbonTabGroup.MaxCountInColumn)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the width to the final column, ending at the last visible control; the search
        /// stops at index 0 even when that control is hidden. The method returns at once for an
        /// empty column, which is the case when the last visible control already closed its column.
        /// </summary>
        internal void ResizeAllMenusInCurrentColumn(int CountInCurrentColumn, int MaxWidthInColumn)
        {
            if (CountInCurrentColumn == 0 || this.LeftControls.Count == 0)
                return;

            int lastVisible = this.LeftControls.Count - 1;
            while (lastVisible > 0 && !this.LeftControls[lastVisible].Visible)
            {
                lastVisible--;
            }

            this.ResizeAllMenusInCurrentColumn(this.LeftControls[lastVisible], CountInCurrentColumn, MaxWidthInColumn);
        }
        /// <summary>
        /// Walks back from CurrControl's index by list position, counting hidden entries among the
        /// CountInCurrentColumn steps. Every RibbonTabButton it passes gets MaxWidthInColumn as
        /// MinimumSizeInColumn. The walk stops early at index 0.
        /// </summary>
        internal void ResizeAllMenusInCurrentColumn(WellelinControl CurrControl, int CountInCurrentColumn, int MaxWidthInColumn)
        {
            int currentControlPosition = this.LeftControls.IndexOf(CurrControl);

            for (int x = 0; x < CountInCurrentColumn; x++)
            {
                int pos = currentControlPosition - x;

                if (pos < 0)
                {
                    return;
                }

                if (this.LeftControls[pos] is RibbonTabButton)
                {
                    (this.LeftControls[pos] as RibbonTabButton).MinimumSizeInColumn = MaxWidthInColumn;
                }
            }
        }

        /// <summary>
        /// Moves every visible child to (0,0) inside one Suspend/ResumeLayout pair; hidden children
        /// keep their locations.
        /// </summary>
        internal void SetControlsLocationsToNull()
        {
            this.SuspendLayout();
            foreach (WellelinControl ctrl in this.LeftControls)
            {
                if (ctrl.Visible)
                {
                    ctrl.Location = new Point(0, 0);
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Places each visible child in a row chosen by its position in its column. At each column
        /// break, the finished column's buttons are widened and x moves past the column's widest
        /// minimum width plus a scaled 2 px gap. The breaks must fall exactly where
        /// GetMaxChildControlsWidth put them, since that method sized the group.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            int x, totalWidth;
            bool NeedToCreateNewColumn;

            int actualTopLineY;
            int countInCurrentColumn;
            int maxWidthInCurrentColumn;

            // The default left edge is a scaled CaptionInterspace plus one pixel in from the
            // display rectangle.
            x = this.DisplayRectangle.X + GetSizeFromDpiInt(CaptionInterspace) + 1;

            totalWidth = this.GetMaxChildControlsWidth();
            // When the columns are narrower than the minimum width, the block is centered instead.
            // For example, a display width of 100 and columns of 60 give x = X + 20, with integer
            // division dropping an odd pixel.
            if (totalWidth < this.MinimumSize.Width)
            {
                x = this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - totalWidth) / 2);
            }

            NeedToCreateNewColumn = false;
            countInCurrentColumn = 0;
            maxWidthInCurrentColumn = 0;
            actualTopLineY = 0;

            foreach (WellelinControl bc in this.LeftControls)
            {
                // Hidden children take no row and add no width.
                if (bc.Visible)
                {

                    // Line Alignment
                    if (countInCurrentColumn == 0)
                    {
                        // No branch handles counts past 2, so a fourth or later control in one
                        // column keeps the third row's y. That happens when ShouldMoveToNextColumn
                        // finds a next entry of some other display mode.
                        actualTopLineY = RibbonTabGroup.FirstLineTopPosition;
                    }
                    else if (countInCurrentColumn == 1)
                    {
                        actualTopLineY = RibbonTabGroup.SecondLineTopPosition;
                    }
                    else if (countInCurrentColumn == 2)
                    {
                        actualTopLineY = RibbonTabGroup.ThirdLineTopPosition;
                    }

                    // A gallery button always sits on the second row. ShouldMoveToNextColumn
                    // closes the column right after a gallery button, and also right before one
                    // that directly follows in the list.
                    if (bc is RibbonTabGalleryButton)
                    {
                        actualTopLineY = RibbonTabGroup.SecondLineTopPosition;
                    }

                    // Location
                    bc.Location = new Point(x, actualTopLineY);

                    // Max Width In Column Calculating
                    maxWidthInCurrentColumn = Math.Max(maxWidthInCurrentColumn, bc.MinimumSize.Width);

                    // Count In Column calculating.
                    countInCurrentColumn++;

                    // Next LeftControl for checking whether I need to move to the next column
                    NeedToCreateNewColumn = this.ShouldMoveToNextColumn(bc, countInCurrentColumn);

                    // At a break, the finished column's buttons are widened, x moves past the
                    // column, and the counters reset for the next column.
                    if (NeedToCreateNewColumn)
                    {
                        // Resize All Menus In Current Column
                        this.ResizeAllMenusInCurrentColumn(bc, countInCurrentColumn, maxWidthInCurrentColumn);

                        // The New Column Left
                        x = x + maxWidthInCurrentColumn + GetSizeFromDpiInt(2);

                        countInCurrentColumn = 0;
                        maxWidthInCurrentColumn = 0;
                        NeedToCreateNewColumn = false;
                    }
                }
            }

            // Last Column Resizing
            if (!NeedToCreateNewColumn)
            {
                // The flag is cleared after every break, so this call always runs. When the last
                // visible control closed its column, the count is zero and the overload returns
                // without change.
                this.ResizeAllMenusInCurrentColumn(countInCurrentColumn, maxWidthInCurrentColumn);
            }
        }

        /// <summary>
        /// Repeats WellelinRecalcControls' column-breaking without placing anything; the two must stay
        /// in step, or the sizing and layout will disagree.
        /// </summary>
        internal int GetMaxChildControlsWidth()
        {
            // Each closed column adds its widest minimum width plus the scaled 2 px gap, and the
            // open column adds its width with no gap. At scale 1, columns of 40 and 50 give 40 + 2
            // + 50 = 92. If the last control closed its column, the trailing gap stays and the
            // open column adds 0. With no visible children the result is 0.
            int res = 0;
            bool NeedToCreateNewColumn = false;
            int CurrentCountInColumn = 0;
            int CurrentColumnMaxWidth = 0;

            foreach (WellelinControl ctrl in this.LeftControls)
            {
                if (ctrl.Visible)
                {
                    CurrentColumnMaxWidth = Math.Max(CurrentColumnMaxWidth, ctrl.MinimumSize.Width);
                    CurrentCountInColumn++;
                    NeedToCreateNewColumn = this.ShouldMoveToNextColumn(ctrl, CurrentCountInColumn);
                    if (NeedToCreateNewColumn)
                    {
                        res += CurrentColumnMaxWidth + GetSizeFromDpiInt(2);
                        CurrentCountInColumn = 0;
                        CurrentColumnMaxWidth = 0;
                        NeedToCreateNewColumn = false;
                    }
                }
            }
            res += CurrentColumnMaxWidth;

            return res;
        }

        /// <summary>
        /// The control invalidates before raising the base event, so the whole gradient is redrawn
        /// at the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Closes open menus in every other group of the parent view, sparing selectedControl; this
        /// group's own children are skipped because the outer loop leaves out this. The type checks
        /// are separate ifs, and each one that matches calls CloseMenu.
        /// </summary>
        internal void CloseAllMenus(WellelinControl selectedControl)
        {
            foreach (WellelinControl wellelin in this.ParentRibbonTabView.LeftControls)
            {
                if (wellelin != this)
                {
                    foreach (WellelinControl ctrl in wellelin.LeftControls)
                    {
                        if (ctrl != selectedControl)
                        {
                            if (ctrl is RibbonTabFlyoutAnchor)
                            {
                                (ctrl as RibbonTabFlyoutAnchor).CloseMenu();
                            }
                            if (ctrl is RibbonTabDropDown)
                            {
                                (ctrl as RibbonTabDropDown).CloseMenu();
                            }
                            if (ctrl is RibbonTabComboBox)
                            {
                                (ctrl as RibbonTabComboBox).CloseMenu();
                            }
                            if (ctrl is RibbonTabSplitButton)
                            {
                                (ctrl as RibbonTabSplitButton).CloseMenu();
                            }
                            if (ctrl is RibbonTabMRUSplitButton)
                            {
                                (ctrl as RibbonTabMRUSplitButton).CloseMenu();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the group moves, each child of the five menu-owning types that has its menu
        /// showing gets ReOpenMenu; children whose menus are closed are left alone. The base event
        /// is raised last.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            foreach (WellelinControl ctrl in this.LeftControls)
            {
                if (ctrl is RibbonTabFlyoutAnchor)
                {
                    if ((ctrl as RibbonTabFlyoutAnchor).IsMenuShown)
                    {
                        (ctrl as RibbonTabFlyoutAnchor).ReOpenMenu();
                    }
                }
                if (ctrl is RibbonTabDropDown)
                {
                    if ((ctrl as RibbonTabDropDown).IsMenuShown)
                    {
                        (ctrl as RibbonTabDropDown).ReOpenMenu();
                    }
                }
                if (ctrl is RibbonTabComboBox)
                {
                    if ((ctrl as RibbonTabComboBox).IsMenuShown)
                    {
                        (ctrl as RibbonTabComboBox).ReOpenMenu();
                    }
                }
                if (ctrl is RibbonTabSplitButton)
                {
                    if ((ctrl as RibbonTabSplitButton).IsMenuShown)
                    {
                        (ctrl as RibbonTabSplitButton).ReOpenMenu();
                    }
                }
                if (ctrl is RibbonTabMRUSplitButton)
                {
                    if ((ctrl as RibbonTabMRUSplitButton).IsMenuShown)
                    {
                        (ctrl as RibbonTabMRUSplitButton).ReOpenMenu();
                    }
                }
            }

            base.OnLocationChanged(e);
        }
    }
}
