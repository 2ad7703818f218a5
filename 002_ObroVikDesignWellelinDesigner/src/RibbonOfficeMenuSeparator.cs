/*
 * Draws a separator for an office menu, either a thin divider line or a captioned header band, and
 * sizes itself to fit. The constructor sets fonts and flags and then calls SetControlMinimumSize.
 * That method measures the caption, or uses a fixed icon column width when there is none, and
 * passes the result to SetControlSize, which widens the control to the parent's child width.
 * OnPaint uses GetHeightFromParent and isLargeSize to choose the layout, so the same caption test
 * decides both the size and the look.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonOfficeMenuSeparator : WellelinControl {
        #region FillDragAndDropDefaultsLists
        /// <summary>
        /// Lets the separator be reordered among the other office menu item types. It can only be
        /// dropped into a RibbonOfficeMenuItems container.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuButton));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuSeparator));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuItems));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuGallery));

            DragAndDropParents.Add(typeof(RibbonOfficeMenuItems));
        }
        #endregion

        #region RibbonOfficeMenuSeparator constructor
        /// <summary>
        /// Only the office menu parent view is kept. The other two parent views are cleared, so
        /// this control belongs to an office menu and not to a ribbon.
        /// </summary>
        public RibbonOfficeMenuSeparator(RibbonOfficeMenuView ParentView) {
            this.ParentWellelinView = null;
            this.ParentRibbonView = null;
            this.ParentOfficeMenuView = ParentView;

            // The bold font is used only for the caption. Its size goes through
            // GetFontSizeFromDpi, so the measured width in SetControlMinimumSize follows the DPI
            // scale.
            this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;

            this.MinimumSize = new Size(0, 0);
            this.CaptionLeftInterspace = 35;
            // The separator has no hover look, so mouse movement does not need to repaint it.
            this.IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;

            // Helper text, closing the menu when selected and the enabled-state option are all
            // turned off for this item. SetControlMinimumSize runs last so that it sees these
            // settings and the font.
            HelperTextAllowed = false;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = false;
            SetControlMinimumSize();
        }
        #endregion

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The result depends only on Caption, not on the parent. It is 5 scaled pixels for a plain
        /// divider and 24 scaled pixels for a captioned header.
        /// </summary>
        private int GetHeightFromParent() {
            int result = GetSizeFromDpiInt(5);
            if (Caption != null && Caption != "") {
                result = GetSizeFromDpiInt(24);
            }
            return result;
        }

        internal override void SetControlMinimumSize() {
            // The Graphics is needed only to measure the caption and is disposed before
            // SetControlSize runs.
            Graphics g = this.CreateGraphics();
            int iconAreaWidht = GetSizeFromDpiInt(22);

            // Without a caption the width is CaptionLeftInterspace plus 22 for the icon column,
            // both scaled.
            int wight = GetSizeFromDpiInt(this.CaptionLeftInterspace) + iconAreaWidht;
            // With a caption, the width comes from the text instead of the icon column: measured
            // width plus 7 plus 10 scaled. At a scale where GetSizeFromDpiInt returns its
            // argument, a caption measuring 80 gives 97, while no caption gives 35 + 22 = 57.
            if (Caption != null && Caption != "") {
                SizeF captionSize = new SizeF(0, 0);
                int captionInterspace = GetSizeFromDpiInt(7);
                captionSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                wight = Convert.ToInt32(captionSize.Width) + captionInterspace + GetSizeFromDpiInt(10);
            }
            MinimumSize = new Size(wight, GetHeightFromParent());
            g.Dispose();
            SetControlSize();
        }
        /// <summary>
        /// The width is the larger of the own minimum and the parent's MinimumChildControlsWidth,
        /// so a separator stretches across the menu instead of staying at its text width. The
        /// height is always the minimum height.
        /// </summary>
        internal override void SetControlSize() {
            int minWidth = 0;
            if (this.Parent != null) {
                minWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }
            Size size = this.MinimumSize;
            minWidth = Math.Max(size.Width, minWidth);
            this.Size = new Size(minWidth, this.MinimumSize.Height);
            this.Invalidate();
        }

        /// <summary>
        /// Returns true when the containing items list uses large items, when that list's
        /// ParentMenu is a large items list, or when it sits directly in the office menu view. With
        /// no parent, or a parent that is not a RibbonOfficeMenuItems, it returns false.
        /// </summary>
        private bool isLargeSize() {
            bool result = false;
            if (this.Parent != null) {
                RibbonOfficeMenuItems p = this.Parent as RibbonOfficeMenuItems;
                if (p != null) {
                    if (p.ItemSize == ItemSizesEnum.Large) {
                        result = true;
                    } else {
                        if (p.ParentMenu != null) {
                            if (p.ParentMenu is RibbonOfficeMenuItems && (p.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large) {
                                result = true;
                            }
                            if (p.ParentMenu is RibbonOfficeMenuView) {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }

        protected override void OnPaint(PaintEventArgs e) {
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(whiteBrush, this.DisplayRectangle);
            whiteBrush.Dispose();
            SolidBrush textBrush = null;
            // The plain divider starts after the icon column, which is 10 scaled pixels wider in
            // large layout. At scale 1 this puts the line at 35 normally and at 45 when large. The
            // text rectangle keeps 4 pixels free twice on the right.
            int iconAreaWidth = GetSizeFromDpiInt(this.CaptionLeftInterspace);
            int rightInterspace = 4;
            if (isLargeSize()) {
                iconAreaWidth += GetSizeFromDpiInt(10);
            }
            Rectangle textRectangle = new Rectangle(this.DisplayRectangle.X + iconAreaWidth, this.DisplayRectangle.Y, this.DisplayRectangle.Width - iconAreaWidth - rightInterspace * 2, GetHeightFromParent());
            if (!EnabledState) {
                textBrush = new SolidBrush(WellelinService.NotEnabledColor);
            } else {
                textBrush = new SolidBrush(Color.FromArgb(59, 59, 59));
            }

            Pen linePen = new Pen(Color.FromArgb(197, 197, 197), 1.0f);
            // Captioned header: a tinted band with grey top and bottom borders, a white highlight,
            // and text starting 7 scaled pixels from the left edge instead of after the icon
            // column.
            if (Caption != null && Caption != "") {
                SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(221, 231, 238));
                e.Graphics.FillRectangle(backgroundBrush, this.DisplayRectangle);
                backgroundBrush.Dispose();

                e.Graphics.DrawLine(linePen,
                    new Point(this.DisplayRectangle.Left, this.DisplayRectangle.Top), 
                    new Point(this.DisplayRectangle.Right, this.DisplayRectangle.Top));

                e.Graphics.DrawLine(linePen,
                    new Point(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - 1), 
                    new Point(this.DisplayRectangle.Right, this.DisplayRectangle.Bottom - 1));

                // Replaces the grey pen after both grey borders are drawn. The white line sits one
                // pixel below the top border as a highlight. The grey pen is disposed here; the
                // white pen reaches the final Dispose.
                linePen.Dispose();
                linePen = new Pen(Color.White, 1.0f);
                e.Graphics.DrawLine(linePen,
                    new Point(this.DisplayRectangle.Left, this.DisplayRectangle.Top + 1), 
                    new Point(this.DisplayRectangle.Right, this.DisplayRectangle.Top + 1));

                textRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(7), this.DisplayRectangle.Y, this.DisplayRectangle.Width - GetSizeFromDpiInt(7), GetHeightFromParent());
                // The brush chosen before the branch is replaced with the header's blue text
                // colour, or the disabled colour.
                textBrush.Dispose();
                if (!EnabledState) {
                    textBrush = new SolidBrush(WellelinService.NotEnabledColor);
                }
                else {
                    textBrush = new SolidBrush(Color.FromArgb(0, 21, 110));
                }
                e.Graphics.DrawString(Caption, ControlFont, textBrush, textRectangle, CurrFormat);
            } else {
                // Plain divider: a horizontal line at half the control height, running from the
                // start of the text area to the right edge.
                e.Graphics.DrawLine(linePen,
                    new Point(textRectangle.Left, Convert.ToInt32(this.DisplayRectangle.Height / 2)), 
                    new Point(this.DisplayRectangle.Right, Convert.ToInt32(this.DisplayRectangle.Height / 2)));

                // Only in normal (not large) layout, the icon column is drawn. A vertical line
                // sits 12 scaled pixels left of the text start, and the column left of it is
                // filled. At scale 1 that is a line at x 23 and a fill 23 pixels wide.
                if (!isLargeSize()) {
                    e.Graphics.DrawLine(linePen,
                    new Point(textRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y), 
                    new Point(textRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom));

                    Rectangle columnRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, textRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Height);
                    SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(233, 238, 238));
                    e.Graphics.FillRectangle(backgroundBrush, columnRectangle);
                    backgroundBrush.Dispose();
                }
            }

            if (linePen != null) {
                linePen.Dispose();
            }
            if (textBrush != null) {
                textBrush.Dispose();
            }
            base.OnPaint(e);
        }
    }
}
