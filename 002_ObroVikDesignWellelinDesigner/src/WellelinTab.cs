/*
 * Implements a selectable tab in the left panel of a WellelinView that owns two column panels
 * shown in the view's right area. The constructor creates both columns and adds them to the parent
 * view's Controls, so they sit beside the tab rather than inside it, and SetVisibleChildControls
 * shows or hides them together. Sizing runs in two steps: SetControlMinimumSize measures the
 * caption, then SetControlSize sets this tab's width to the widest minimum width among visible
 * tabs and fast command buttons. ResizeColums splits the right panel's width between the columns
 * and gives both one height that covers the tallest content. Painting uses per-application colours
 * from GetCheckedColor for the checked state, and a theme fill with a mouse-over highlight
 * otherwise.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.Design.WellelinDesigner
{
    #region WellelinTab

    /// <summary>
    /// Left-panel tab control, hidden from the toolbox and from COM. Its two columns are created
    /// with it and laid out by ResizeColums, which the ColumnWidthPercent setter and
    /// ResizeHeightChildControls call.
    /// </summary>
    [ToolboxItem(false), ComVisible(false)]
    public class WellelinTab : WellelinControl
    {
        /// <summary>
        /// Left column panel in the right area. It is a sibling of this tab in the parent view's
        /// Controls, not a child, and stays hidden until SetVisibleChildControls(true). Dispose
        /// sets it to null.
        /// </summary>
        internal WellelinFirstColumn FirstColumn;
        /// <summary>
        /// Right column panel, placed just right of FirstColumn. It has the same ownership and
        /// visibility rules as FirstColumn.
        /// </summary>
        internal WellelinSecondColumn SecondColumn;
        /// <summary>
        /// Share of the working right-panel width, in percent, that goes to FirstColumn; 0 means an
        /// even half split. It is written only through ColumnWidthPercent, so the columns are laid
        /// out again on every change.
        /// </summary>
        private int columnWidthPercent;
        private string title;
        /// <summary>
        /// When true, ResizeColums reserves the 17-pixel scroll allowance no matter what the parent
        /// view reports about its own scroll bar.
        /// </summary>
        internal bool ScrollVisible;

        /// <summary>
        /// Height the tab starts with. SetControlMinimumSize replaces it with a DPI-derived value
        /// and uses that value as the minimum height.
        /// </summary>
        private int MinimumBaseHeight = 37;

        /// <summary>
        /// Order matters here: both columns must exist before ColumnWidthPercent is set, because
        /// its setter calls ResizeColums, which reads their sizes and control counts. The columns
        /// are added to the parent view's Controls rather than to this tab's, so the view lays them
        /// out in its right area.
        /// </summary>
        public WellelinTab(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;
            // The font size is scaled for the screen DPI through GetFontSizeFromDpi.
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(10f));
            FirstColumn = new WellelinFirstColumn(ParentView, this);
            SecondColumn = new WellelinSecondColumn(ParentView, this);
            FirstColumn.Visible = false;
            SecondColumn.Visible = false;
            // Goes through the setter, so ResizeColums runs here. With 0 percent, the columns get
            // an even split whenever layout is allowed.
            ColumnWidthPercent = 0;
            IsMouseOverInvalidate = true;
            base.EnabledStateAllowed = true;
            // Starts at 37 pixels; SetControlSize later replaces the height with the measured
            // caption height.
            Height = MinimumBaseHeight;
            CheckedStateAllowed = true;
            // Space, before DPI scaling, kept beside the caption. It is added to the minimum width
            // and taken from the width available for the text when measuring and drawing.
            CaptionLeftInterspace = 40;
            ParentWellelinView.Controls.Add(FirstColumn);
            ParentWellelinView.Controls.Add(SecondColumn);
        }

        /// <summary>
        /// Sets the minimum size from the caption. The width is what
        /// WellelinService.GetMaxWordLength returns for the caption in ControlFont, plus the scaled
        /// caption interspace. This must run before SetControlSize, which starts from
        /// MinimumSize.Width.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            // Text measurement needs a Graphics for this control; the one created here is disposed
            // at the end of the method.
            Graphics Gr = this.CreateGraphics();
            int Max = WellelinService.GetMaxWordLength(Caption, Gr, ControlFont);
            // Example: if GetSizeFromDpi(27f) returns 27, the minimum height is 37, the same as
            // the field's starting value.
            MinimumBaseHeight = Convert.ToInt32(10f + GetSizeFromDpi(27f));
            MinimumSize = new Size(Convert.ToInt32(Max + GetSizeFromDpi(CaptionLeftInterspace)), MinimumBaseHeight);
            Gr.Dispose();
        }

        /// <summary>
        /// The width is the largest MinimumSize.Width among this tab and the visible tabs and fast
        /// command buttons in the parent's LeftControls, so tabs sized this way share one width.
        /// The height is the caption height, measured with wrapping at the width left for text,
        /// plus 8 pixels.
        /// </summary>
        internal override void SetControlSize()
        {
            int w = MinimumSize.Width;
            // Without a parent view, only this tab's own minimum width is used.
            if (ParentWellelinView != null)
            {
                foreach (WellelinControl c in ParentWellelinView.LeftControls)
                {
                    if (c.Visible)
                    {
                        // Other kinds of left-panel controls do not widen the tab, even when they
                        // are visible.
                        if (c is WellelinTab || c is WellelinFastCommandButton)
                        {
                            w = Math.Max(w, c.MinimumSize.Width);
                        }
                    }
                }
            }
            Graphics Gr = this.CreateGraphics();
            int h = 0;
            // Example: with w at 150 and a scaled interspace of 40, the caption wraps within 110
            // pixels. A caption that measures two lines of 17 pixels gives a height of 34 + 8 =
            // 42.
            h = Convert.ToInt32(Gr.MeasureString(Caption, ControlFont, w - GetSizeFromDpiInt(CaptionLeftInterspace)).Height) + 8;
            Gr.Dispose();
            Gr = null;
            this.Size = new Size(w, h);
        }

        /// <summary>
        /// Shows or hides both columns together. Fields that Dispose has set to null are skipped.
        /// </summary>
        internal void SetVisibleChildControls(bool NewState)
        {
            if (FirstColumn != null)
            {
                FirstColumn.Visible = NewState;
            }
            if (SecondColumn != null)
            {
                SecondColumn.Visible = NewState;
            }
        }

        /// <summary>
        /// Setting the value always runs ResizeColums again, even when the value is unchanged. No
        /// range check is made on the value.
        /// </summary>
        public int ColumnWidthPercent
        {
            get
            {
                return columnWidthPercent;
            }
            set
            {
                columnWidthPercent = value;
                ResizeColums();
            }
        }

        /// <summary>
        /// Stores the title first, then has FirstColumn recalculate its controls and repaint, so
        /// that work runs against the new value. This step is skipped once Dispose has cleared
        /// FirstColumn.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                if (FirstColumn != null)
                {
                    FirstColumn.WellelinRecalcControls();
                    FirstColumn.Invalidate();
                }
            }
        }

        /// <summary>
        /// Lays out the two columns in the parent's right panel. It picks FirstColumn's width from
        /// ColumnWidthPercent or a half split, reserves room for a vertical scroll bar when one is
        /// or may be present, and gives SecondColumn the rest. It then places both columns just
        /// right of the left panel and gives them one height that covers the left controls, the
        /// columns' content and the client area. It relies on ParentWellelinView and both columns
        /// being non-null, and on LeftControls holding at least one control.
        /// </summary>
        internal void ResizeColums()
        {
            // The parent can switch layout off through UpdateControlsSizes; nothing is moved or
            // resized while it is false.
            if (!ParentWellelinView.UpdateControlsSizes)
            {
                return;
            }

            Rectangle RecParenteView = ParentWellelinView.LeftPanelRectangle;
            // Layout is skipped while the left panel has zero width.
            if (RecParenteView.Width == 0)
            {
                return;
            }

            Rectangle RecRParenteView = ParentWellelinView.RightPanelRectangle;
            // Working copy of the right panel, 8 pixels narrower than the panel itself. Every
            // column width below is derived from this width.
            Rectangle RecParenteViewCln = new Rectangle(RecRParenteView.Left, ParentWellelinView.RightPanelRectangle.Top, ParentWellelinView.RightPanelRectangle.Width - 8, ParentWellelinView.RightPanelRectangle.Height);
            Size ClientSize = ParentWellelinView.ClientSize;

            // Default split is half the width by integer division; for example, 401 gives 200.
            int w = Convert.ToInt32(RecParenteViewCln.Width / 2);
            if (ColumnWidthPercent != 0)
            {
                // The 100f keeps the division in floating point; integer division would give 0 for
                // every percent under 100. Example: a width of 400 at 30 percent gives 120.
                w = Convert.ToInt32(RecParenteViewCln.Width * (ColumnWidthPercent / 100f));
            }
            this.SuspendLayout();

            int VerticalScrollWidth = 0;
            // Fixed allowance, in pixels, taken off the column widths whenever a vertical scroll
            // bar is counted.
            int VerticalScrollWidthTreshold = 17;

            // Difference between the parent's scrollable display width and its client width.
            int scrollWidth = ParentWellelinView.DisplayRectangle.Width - ParentWellelinView.ClientRectangle.Width;
            // The three checks are tried in order and each one reserves the same 17 pixels. They
            // are: the ScrollVisible flag; a visible parent vertical scroll bar with a nonzero
            // width difference of at most 17; or either column being taller than the parent's
            // display rectangle.
            if (this.ScrollVisible)
            {
                VerticalScrollWidth = VerticalScrollWidthTreshold;
            }
            else if (ParentWellelinView.VerticalScroll.Visible && scrollWidth <= VerticalScrollWidthTreshold && scrollWidth != 0)
            {
                VerticalScrollWidth = VerticalScrollWidthTreshold;
            }
            else if (ParentWellelinView.DisplayRectangle.Height < FirstColumn.Height || ParentWellelinView.DisplayRectangle.Height < SecondColumn.Height)
            {
                VerticalScrollWidth = VerticalScrollWidthTreshold;
            }

            // When only FirstColumn holds controls, it takes the whole width less 2 pixels and the
            // scroll allowance; for example, 400 - 2 - 17 = 381. When only SecondColumn holds
            // controls, FirstColumn shrinks to 2 pixels.
            if (FirstColumn.ControlsCount != 0 && SecondColumn.ControlsCount == 0)
            {
                w = RecParenteViewCln.Width - 2 - VerticalScrollWidth;
            }
            if (FirstColumn.ControlsCount == 0 && SecondColumn.ControlsCount != 0)
            {
                w = 2;
            }

            // FirstColumn never gets narrower than w. In the normal case it is also no narrower
            // than its children's minimum width plus its left interspace; the 2-pixel case skips
            // that child check.
            FirstColumn.MinimumSize = new Size(w, 0);
            if (FirstColumn.ControlsCount == 0 && SecondColumn.ControlsCount != 0)
            {
                FirstColumn.Width = w;
            }
            else
            {
                FirstColumn.Width = Math.Max(w, FirstColumn.MinimumChildControlsWidth + FirstColumn.LeftControlsInterspace);
            }
            // Children are fitted again only after the column width is final.
            FirstColumn.WellelinResetControlsWidth();

            // SecondColumn gets the width FirstColumn left. That is the full remainder when
            // neither column has controls, and a 2-pixel strip when only FirstColumn has them.
            // Otherwise it is the remainder or the children's minimum width, whichever is larger;
            // for example, 400 - 200 - 17 = 183.
            if (SecondColumn.ControlsCount == 0)
            {
                if (FirstColumn.ControlsCount == 0)
                {
                    SecondColumn.Width = RecParenteViewCln.Width - FirstColumn.Width - VerticalScrollWidth;
                }
                else
                {
                    SecondColumn.Width = 2;
                }
                SecondColumn.MinimumSize = new Size(2, 0);
            }
            else
            {
                SecondColumn.Width = Math.Max(RecParenteViewCln.Width - FirstColumn.Width - VerticalScrollWidth, SecondColumn.MinimumChildControlsWidth);
                // The minimum is the plain remainder, even when the width was raised to fit the
                // children.
                SecondColumn.MinimumSize = new Size(RecParenteViewCln.Width - FirstColumn.Width - VerticalScrollWidth, 0);
            }
            SecondColumn.WellelinResetControlsWidth();
            // Suspend and resume are called on this tab, while the columns are children of the
            // parent view.
            this.ResumeLayout();

            // The position comes from the parent's DisplayRectangle, whose origin moves with
            // auto-scrolling, so the columns stay in step with the scrolled content. They start 1
            // pixel right of the left panel and 2 pixels down.
            FirstColumn.Location = new Point(ParentWellelinView.DisplayRectangle.X + ParentWellelinView.LeftPanelRectangle.Width + 1, ParentWellelinView.DisplayRectangle.Top + 2);
            // A 3-pixel gap is left before an empty SecondColumn, and 1 pixel otherwise.
            if (SecondColumn.ControlsCount == 0)
            {
                SecondColumn.Location = new Point(FirstColumn.Right + 3, FirstColumn.Top);
            }
            else
            {
                SecondColumn.Location = new Point(FirstColumn.Right + 1, FirstColumn.Top);
            }

            int h = 0;

            // Bottom of the last left-panel control in content coordinates. AutoScrollPosition.Y
            // is zero or negative when scrolled, so subtracting it adds the scrolled distance.
            // Example: a bottom of 300 while scrolled by 50 gives 300 + 50 - 1 = 349.
            int calculatedHeightLeft = ParentWellelinView.LeftControls[ParentWellelinView.LeftControls.Count - 1].Bottom - ParentWellelinView.AutoScrollPosition.Y - 1;
            int calculatedHeightRight = Math.Max(WellelinService.GetLatestBottomPosition(FirstColumn),
                WellelinService.GetLatestBottomPosition(SecondColumn));
            // When FirstColumn starts with a WellelinTaskFormGroup, its bottom is measured only
            // over the named control kinds, and the group's own content bottom is counted too. The
            // group is made taller to reach that bottom when it is shorter, but never made
            // shorter.
            if (FirstColumn.LeftControls.Count > 0 && FirstColumn.LeftControls[0] is WellelinTaskFormGroup)
            {
                calculatedHeightRight = Math.Max(
                    WellelinService.GetLatestBottomPosition(FirstColumn, "WellelinGroup", "WellelinTaskGroup", "WellelinTaskFormGroupTaskControls"),
                    WellelinService.GetLatestBottomPosition(SecondColumn)
                   );
                int groupBottomPosition = WellelinService.GetLatestBottomPosition(FirstColumn.LeftControls[0]);
                calculatedHeightRight = Math.Max(groupBottomPosition, calculatedHeightRight);
                if (groupBottomPosition > FirstColumn.LeftControls[0].Height)
                {
                    FirstColumn.LeftControls[0].Height = groupBottomPosition;
                }
            }
            // The final height covers the taller of the two sides. If the client area is taller
            // still, the columns fill it less 5 pixels. Example: client height 600 with content
            // 349 gives 595; client height 300 with content 349 gives 349.
            calculatedHeightRight = Math.Max(calculatedHeightRight, calculatedHeightLeft);
            if (ClientSize.Height > calculatedHeightRight)
            {
                h = ClientSize.Height - 5;
            }
            else
            {
                h = calculatedHeightRight;
            }
            // A zero height falls back to the working right-panel height.
            if (h == 0)
            {
                FirstColumn.Height = RecParenteViewCln.Height;
                SecondColumn.Height = RecParenteViewCln.Height;
            }
            else
            {
                // Both columns always end up with the same height.
                FirstColumn.Height = h;
                SecondColumn.Height = h;
            }
        }

        /// <summary>
        /// Disposes both columns this tab created and clears the fields, so the null checks in
        /// SetVisibleChildControls and Title skip them; base disposal runs last. The columns are
        /// disposed whatever the disposing argument is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (FirstColumn != null)
            {
                FirstColumn.Dispose();
                FirstColumn = null;
            }
            if (SecondColumn != null)
            {
                SecondColumn.Dispose();
                SecondColumn = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps a part name and the parent's OfficeApplication to a fixed colour for the checked
        /// background. TopBorder-1 to -4 and BottomBorder-1 to -4 colour the four lines at each
        /// edge, MainBrush-1 and -2 are the fill gradient's ends, and Shadow colours the side
        /// shades. The names must match the strings in OnPaintBackground exactly. An unknown name,
        /// or an application without an entry, reaches the final return and gets white.
        /// </summary>
        private Color GetCheckedColor(string ColorType)
        {
            switch (ColorType)
            {
                case "TopBorder-1":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(135, 74, 14);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(13, 92, 49);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(158, 35, 41);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(138, 0, 55);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(0, 88, 88);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(59, 3, 119);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(97, 24, 120);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(44, 90, 20);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(7, 63, 151);
                        }
                        // Leaving a case with no matching application leads to the white returned
                        // at the end.
                        break;
                    }
                case "TopBorder-2":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(228, 155, 29);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(29, 123, 21);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(223, 80, 41);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(186, 34, 88);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(6, 138, 133);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(123, 53, 177);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(154, 50, 154);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(74, 142, 23);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(28, 90, 186);
                        }
                        break;
                    }
                case "TopBorder-3":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(238, 171, 36);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(38, 142, 18);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(231, 89, 44);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(196, 41, 95);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(8, 146, 141);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(133, 61, 185);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(165, 53, 160);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(82, 152, 27);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(33, 100, 198);
                        }
                        break;
                    }
                case "TopBorder-4":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(249, 188, 44);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(47, 157, 19);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(239, 103, 51);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(206, 47, 102);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(9, 154, 148);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(143, 69, 195);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(175, 57, 167);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(90, 162, 30);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(43, 112, 212);
                        }
                        break;
                    }
                case "BottomBorder-1":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(125, 57, 0);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(33, 107, 63);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(158, 28, 34);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(148, 10, 63);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(0, 88, 88);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(59, 3, 119);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(97, 24, 120);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(61, 108, 38);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(51, 86, 177);
                        }
                        break;
                    }
                case "BottomBorder-2":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(229, 180, 62);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(88, 170, 55);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(229, 133, 69);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(217, 80, 112);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(48, 178, 168);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(169, 99, 212);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(191, 90, 187);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(116, 178, 53);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(60, 117, 208);
                        }
                        break;
                    }
                case "BottomBorder-3":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(239, 199, 74);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(94, 183, 55);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(239, 156, 79);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(228, 94, 131);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(48, 187, 176);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(183, 111, 225);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(202, 94, 194);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(126, 188, 55);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(74, 135, 224);
                        }
                        break;
                    }
                case "BottomBorder-4":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(250, 219, 87);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(103, 197, 59);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(247, 171, 86);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(235, 101, 142);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(52, 197, 185);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(195, 121, 235);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(214, 101, 202);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(139, 202, 64);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(87, 154, 238);
                        }

                        break;
                    }
                case "MainBrush-1":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(254, 196, 47);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(52, 167, 20);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(244, 110, 53);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(212, 54, 107);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(9, 159, 153);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(149, 73, 200);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(179, 58, 169);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(96, 167, 33);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(52, 121, 222);
                        }
                        break;
                    }
                case "MainBrush-2":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(255, 226, 88);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(113, 206, 66);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(252, 175, 87);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(239, 104, 148);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(51, 201, 188);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(199, 123, 239);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(220, 104, 206);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(144, 208, 66);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(98, 169, 248);
                        }
                        break;
                    }
                // Shadow colours carry an alpha of 125, so the side shades stay partly
                // see-through.
                case "Shadow":
                    {
                        if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                        {
                            return Color.FromArgb(125, 228, 137, 25);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                        {
                            return Color.FromArgb(125, 13, 92, 49);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                        {
                            return Color.FromArgb(125, 158, 35, 41);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                        {
                            return Color.FromArgb(125, 139, 0, 56);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                        {
                            return Color.FromArgb(125, 0, 88, 88);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                        {
                            return Color.FromArgb(125, 59, 3, 119);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                        {
                            return Color.FromArgb(125, 97, 24, 120);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                        {
                            return Color.FromArgb(125, 44, 90, 20);
                        }
                        else if (ParentWellelinView.OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                        {
                            return Color.FromArgb(125, 10, 50, 107);
                        }
                        break;
                    }
            }

            // Default for any unmatched part name or application.
            return Color.White;
        }

        /// <summary>
        /// Caption colour for a checked tab: white over the coloured checked background, except for
        /// Outlook, which uses black. Unchecked tabs also get black here, though OnPaint takes
        /// their colour from the parent view instead.
        /// </summary>
        internal Color GetFontColorFromCurrentOfficeStyle()
        {
            if (Checked && ParentWellelinView.OfficeApplication != WellelinOfficeApplicationStyleEnum.Outlook)
            {
                return Color.White;
            }
            return Color.Black;
        }

        /// <summary>
        /// A checked and enabled tab gets the coloured style: a vertical gradient fill, four
        /// 1-pixel lines at the top and at the bottom, see-through side shades and a white arrow at
        /// the right edge. Any other tab, including a checked but disabled one, gets the theme
        /// fill, a faint right-edge shade and a border line, plus a highlight while the mouse is
        /// over it. Pens and brushes still held in the three locals are disposed at the end.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            LinearGradientBrush lgb = null;
            Pen pen = null;
            SolidBrush sb = null;

            if (Checked && EnabledState)
            {
                // The gradient is defined on a rectangle starting 2 pixels down, while the fill
                // starts 4 pixels down, below the top lines.
                Rectangle rectangle = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top + 2, this.Width, this.DisplayRectangle.Bottom - 2);
                Rectangle newRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top + 4, this.Width, this.DisplayRectangle.Bottom - 4);
                lgb = new LinearGradientBrush(rectangle, GetCheckedColor("MainBrush-1"), GetCheckedColor("MainBrush-2"), LinearGradientMode.Vertical);
                g.FillRectangle(lgb, newRect);
                lgb.Dispose();

                // Rows 0 to 3 are drawn in TopBorder-1 to -4, so the outermost row uses the first
                // colour. The bottom rows mirror this, going up from Height - 1.
                pen = new Pen(this.GetCheckedColor("TopBorder-1"));
                g.DrawLine(pen, 0, 0, this.Width, 0);
                pen.Dispose();
                pen = new Pen(this.GetCheckedColor("TopBorder-2"));
                g.DrawLine(pen, 0, 1, this.Width, 1);
                pen.Dispose();
                pen = new Pen(this.GetCheckedColor("TopBorder-3"));
                g.DrawLine(pen, 0, 2, this.Width, 2);
                pen.Dispose();
                pen = new Pen(this.GetCheckedColor("TopBorder-4"));
                g.DrawLine(pen, 0, 3, this.Width, 3);
                pen.Dispose();

                pen = new Pen(this.GetCheckedColor("BottomBorder-1"));
                g.DrawLine(pen, 0, this.Height - 1, this.Width, this.Height - 1);
                pen.Dispose();
                pen = new Pen(this.GetCheckedColor("BottomBorder-2"));
                g.DrawLine(pen, 0, this.Height - 2, this.Width, this.Height - 2);
                pen.Dispose();
                pen = new Pen(this.GetCheckedColor("BottomBorder-3"));
                g.DrawLine(pen, 0, this.Height - 3, this.Width, this.Height - 3);
                pen.Dispose();
                pen = new Pen(this.GetCheckedColor("BottomBorder-4"));
                g.DrawLine(pen, 0, this.Height - 4, this.Width, this.Height - 4);

                pen.Dispose();

                // Each side shade spans a third of the width; for example, 30 pixels of a 90-pixel
                // tab.
                int desWidth = Convert.ToInt32(this.Width / 3);
                Rectangle shadowRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, desWidth, this.DisplayRectangle.Height);
                // The left shade fades from the Shadow colour to fully transparent white.
                lgb = new LinearGradientBrush(shadowRect, this.GetCheckedColor("Shadow"), Color.FromArgb(0, 255, 255, 255), LinearGradientMode.Horizontal);
                g.FillRectangle(lgb, shadowRect);
                lgb.Dispose();

                Rectangle borderRect = new Rectangle(this.DisplayRectangle.Right - desWidth, this.DisplayRectangle.Top, desWidth, this.DisplayRectangle.Height);
                // The right shade's gradient rectangle starts 5 pixels further left than the area
                // filled, so the fill begins partway into the gradient rather than at full
                // transparency.
                Rectangle borderGradRect = new Rectangle(this.DisplayRectangle.Right - desWidth - 5, this.DisplayRectangle.Top, desWidth + 5, this.DisplayRectangle.Height);
                lgb = new LinearGradientBrush(borderGradRect, Color.Transparent, this.GetCheckedColor("Shadow"), LinearGradientMode.Horizontal);
                g.FillRectangle(lgb, borderRect);

                // White triangle whose tip points left from the right edge, centred vertically,
                // with a half-height of half the minimum height less 10. Example:
                // MinimumSize.Height 37 gives 37 / 2 - 10 = 8, so the corners sit at Right with
                // middle ± 8 and the tip at Right - 8. The last point repeats the first to close
                // the shape.
                Point[] public_focus = new Point[4];
                int middleControl = Convert.ToInt32(this.DisplayRectangle.Top + this.DisplayRectangle.Height / 2);
                public_focus[0] = new Point(this.DisplayRectangle.Right, middleControl - this.MinimumSize.Height / 2 + 10);
                public_focus[1] = new Point(this.DisplayRectangle.Right - (this.MinimumSize.Height / 2 - 10), middleControl);
                public_focus[2] = new Point(this.DisplayRectangle.Right, middleControl + this.MinimumSize.Height / 2 - 10);
                public_focus[3] = public_focus[0];
                sb = new SolidBrush(Color.FromArgb(255, 255, 255));
                g.FillPolygon(sb, public_focus);
            }
            else
            {
                // An unchecked or disabled tab is filled with the view's theme colour.
                using (SolidBrush fillBrush = new SolidBrush(ParentWellelinView.GetMainColorFromCurrentOfficeStyle()))
                {
                    g.FillRectangle(fillBrush, ClientRectangle);
                }
                Rectangle borderRect = new Rectangle(this.DisplayRectangle.Right - 10, this.DisplayRectangle.Top, 10, this.DisplayRectangle.Height);
                // A 10-pixel strip at the right edge darkens from transparent to black at alpha
                // 15.
                lgb = new LinearGradientBrush(borderRect, Color.FromArgb(0, 255, 255, 255), Color.FromArgb(15, 0, 0, 0), LinearGradientMode.Horizontal);
                g.FillRectangle(lgb, borderRect);

                pen = new Pen(ParentWellelinView.GetBorderColorFromCurrentOfficeStyle(), 1);
                g.DrawLine(pen, ClientRectangle.Right - 1, 0, DisplayRectangle.Right - 1, DisplayRectangle.Bottom);

                // The mouse-over highlight is a tinted overlay using the view's opacity value,
                // skipped only for the Black theme together with Word. It adds top and bottom
                // lines in the mouse-over colour and, except in the Black theme, see-through white
                // lines just inside them.
                if (IsMouseOver)
                {
                    if (ParentWellelinView.OfficeStyle != WellelinOfficeThemeStyleEnum.Black || ParentWellelinView.OfficeApplication != WellelinOfficeApplicationStyleEnum.Word)
                    {
                        sb = new SolidBrush(Color.FromArgb(ParentWellelinView.GetApacityValueForMouseOver(),
                            ParentWellelinView.GetMouseOverBorederColorFromCurrentOfficeStyle()));
                        g.FillRectangle(sb, DisplayRectangle);
                    }

                    // The border pen is disposed before each new pen is assigned, so only the last
                    // pen is left for the cleanup below.
                    pen.Dispose();
                    pen = new Pen(ParentWellelinView.GetMouseOverBorederColorFromCurrentOfficeStyle());
                    g.DrawLine(pen, 0, 0, Width, 0);
                    g.DrawLine(pen, 0, this.Height - 1, Width, this.Height - 1);
                    if (ParentWellelinView.OfficeStyle != WellelinOfficeThemeStyleEnum.Black)
                    {
                        pen.Dispose();
                        pen = new Pen(Color.FromArgb(67, 255, 255, 255));
                        g.DrawLine(pen, 0, 1, Width, 1);
                        g.DrawLine(pen, 0, this.Height - 2, Width, this.Height - 2);
                    }
                }
            }

            // Final cleanup of whichever pen, brush and gradient brush are still held; earlier
            // ones were disposed when they were replaced.
            if (pen != null)
            {
                pen.Dispose();
            }
            if (lgb != null)
            {
                lgb.Dispose();
            }
            if (sb != null)
            {
                sb.Dispose();
            }
        }

        /// <summary>
        /// Draws the caption over the background after the base paint. A disabled tab uses
        /// WellelinService.NotEnabledColor, a checked tab uses this tab's
        /// GetFontColorFromCurrentOfficeStyle, and any other tab uses the parent view's font
        /// colour. The text box starts 18 pixels in and is narrowed by the scaled caption
        /// interspace, the same width SetControlSize measured against.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            Brush brush = null;

            if (!EnabledState)
            {
                brush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else if (Checked)
            {
                brush = new SolidBrush(GetFontColorFromCurrentOfficeStyle());
            }
            else
            {
                brush = new SolidBrush(ParentWellelinView.GetFontColorFromCurrentOfficeStyle());
            }

            g.DrawString(Caption, ControlFont, brush, new Rectangle(18, 0, this.Width - GetSizeFromDpiInt(CaptionLeftInterspace), this.Height), CurrFormat);
            brush.Dispose();
        }

        /// <summary>
        /// ResizeColums runs first, so both columns have their final width and height before their
        /// own children are resized.
        /// </summary>
        internal void ResizeHeightChildControls()
        {
            ResizeColums();
            FirstColumn.ResizeHeightChildControls();
            SecondColumn.ResizeHeightChildControls();
        }

        /// <summary>
        /// Registers WellelinTab and WellelinFastCommandButton in DragAndDropShuffles. WellelinView
        /// is the only entry this method adds to DragAndDropParents.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(WellelinTab));
            DragAndDropShuffles.Add(typeof(WellelinFastCommandButton));
            DragAndDropParents.Add(typeof(WellelinView));
        }
    }
    #endregion
}
