/*
 * A check-box item for a menu group, showing caption text, an optional helper line, and a box
 * image with a check mark when Checked. Its height and fonts depend on the parent
 * WellelinMenuGroup's ItemSize: a Large group shows a bold caption with the helper text below, and
 * other sizes show one regular caption line. SetControlMinimumSize measures the text, and
 * SetControlSize stretches the width to the parent's MinimumChildControlsWidth. OnPaint draws the
 * hover highlight, the text and the embedded check-box bitmaps.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinMenuCheckBox : WellelinControl
    {
        /// <summary>
        /// The group whose ItemSize picks the layout. The constructor sets it, and
        /// SetControlMinimumSize replaces it from Parent whenever a parent exists.
        /// </summary>
        internal WellelinMenuGroup ParentGroup;
        /// <summary>
        /// The bold caption font used in Large groups; it belongs to this control and is released
        /// in Dispose.
        /// </summary>
        private Font ControlFontBold;

        /// <summary>
        /// The item can be reordered among menu buttons, submenus, check boxes and toggle buttons,
        /// and dropped only into a WellelinMenuGroup.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(WellelinMenuButton));
            DragAndDropShuffles.Add(typeof(WellelinSubMenu));
            DragAndDropShuffles.Add(typeof(WellelinMenuCheckBox));
            DragAndDropShuffles.Add(typeof(WellelinMenuToggleButton));
            DragAndDropParents.Add(typeof(WellelinMenuGroup));
        }

        /// <summary>
        /// CaptionLeftInterspace, 35, is the raw text indent and is scaled wherever it is used.
        /// CurrFormat is shared by measuring and painting. Sizing runs at the end; with no Parent
        /// yet, both text sizes are zero and the width falls back to its floor.
        /// </summary>
        public WellelinMenuCheckBox(WellelinView ParentView, WellelinMenuGroup parentGroup)
            : base()
        {
            this.ParentWellelinView = ParentView;
            this.ParentGroup = parentGroup;
            this.MinimumSize = new Size(0, 0);
            this.CaptionLeftInterspace = 35;
            this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            this.CurrFormat.Trimming = StringTrimming.Word;
            this.ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);
            this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;
            this.HelperTextAllowed = true;
            this.CheckedStateAllowed = true;
            this.AllowedCloseMenuIfSelected = false;
            this.EnabledStateAllowed = true;

            this.SetControlMinimumSize();
        }

        protected override void Dispose(bool disposing)
        {
            // The bold font is set to null after disposal, so a second Dispose call skips it.
            if (ControlFontBold != null)
            {
                ControlFontBold.Dispose();
                ControlFontBold = null;
            }

            base.Dispose(disposing);
        }

        private int GetHeightFromParent()
        {
            // The item is a scaled 22 px high, or a scaled 44 px in a Large group, which also adds
            // a scaled 8 px when the helper text is non-empty.
            int res = Convert.ToInt32(base.GetSizeFromDpi(22));
            if (this.ParentGroup != null && this.ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                res = Convert.ToInt32(base.GetSizeFromDpi(44));
                if (this.HelperText != null && this.HelperText != "")
                {
                    res += base.GetSizeFromDpiInt(8);
                }
            }
            return res;
        }

        internal override void SetControlMinimumSize()
        {
            Graphics gr = this.CreateGraphics();

            // The width must fit the text, the scaled indent and iHeightInt, with a floor of a
            // scaled 82 px, and the helper text is checked the same way. At scale 1 in a non-Large
            // group, a 60 px caption gives 60 + 35 + 22 = 117. Large adds 10 unscaled px to
            // iHeightInt, so 100 px of helper text gives 100 + 35 + 32 = 167.
            int iHeightInt = base.GetSizeFromDpiInt(22);
            SizeF szCap = new SizeF();
            SizeF szHelp = new SizeF(0, 0);

            if (this.Parent != null)
            {
                this.ParentGroup = this.Parent as WellelinMenuGroup;
                if (this.ParentGroup.ItemSize == ItemSizesEnum.Large)
                {
                    // In a Large group the caption is measured in the bold font over one line plus
                    // 5 px, and the helper text in the regular font over two lines plus 5 px.
                    iHeightInt += 10;
                    if (this.Caption != null)
                    {
                        szCap = WellelinService.GetStringSizeByHeight(gr, this.Caption, this.ControlFontBold, this.OneLineHeight + base.GetSizeFromDpiInt(5), this.CurrFormat);
                    }

                    if (HelperText != null)
                    {
                        szHelp = WellelinService.GetStringSizeByHeight(gr, this.HelperText, this.ControlFont, this.OneLineHeight * 2 + base.GetSizeFromDpiInt(5), this.CurrFormat);
                    }
                }
                else
                {
                    // Other item sizes measure only the caption, in the regular font, so helper
                    // text never widens them.
                    szCap = WellelinService.GetStringSizeByHeight(gr, this.Caption, this.ControlFont, this.OneLineHeight + base.GetSizeFromDpiInt(5), this.CurrFormat);
                }
            }

            int w = Math.Max(Convert.ToInt32(szCap.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace) + iHeightInt, GetSizeFromDpiInt(82));
            w = Math.Max(w, Convert.ToInt32(szHelp.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace) + iHeightInt);

            // The height comes from GetHeightFromParent, so helper text in a Large group adds a
            // scaled 8 px.
            this.MinimumSize = new Size(w, this.GetHeightFromParent());

            gr.Dispose();

            this.SetControlSize();
        }

        /// <summary>
        /// The width grows to the parent's MinimumChildControlsWidth when that is larger, so items
        /// in one menu group share one width; the height stays at the minimum.
        /// </summary>
        internal override void SetControlSize()
        {
            int maxWidthOfChildControls = 0;
            if (this.Parent != null)
            {
                maxWidthOfChildControls = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }

            Size minSize = this.MinimumSize;
            maxWidthOfChildControls = Math.Max(minSize.Width, maxWidthOfChildControls);

            this.Size = new Size(maxWidthOfChildControls, this.MinimumSize.Height);

            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is always filled white; the hover highlight is drawn only when the
            // pointer is over an enabled item.
            SolidBrush brush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(brush, this.DisplayRectangle);
            if (brush != null) { brush.Dispose(); }

            if (this.IsMouseOver && EnabledState)
            {
                Color c1 = Color.FromArgb(254, 228, 134);
                Color c2 = Color.FromArgb(243, 207, 85);
                Color c3 = Color.FromArgb(255, 255, 255);

                SolidBrush sbg = new SolidBrush(c1);
                // A gold body is filled, inset 2 px on every side.
                Rectangle r1 = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
                e.Graphics.FillRectangle(sbg, r1);

                // The top and bottom gradient bands are each Height / 3.5 tall, rounded: a height
                // of 22 gives 6.29, so 6 px. Each brush rectangle is one pixel taller than the
                // band it fills.
                int l = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);
                Rectangle LowRectangle = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - l - 1, this.DisplayRectangle.Width, l + 1);
                LinearGradientBrush lgb = new LinearGradientBrush(LowRectangle, c1, c3, LinearGradientMode.Vertical);
                Rectangle r2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - l, this.DisplayRectangle.Width, l);
                // The bottom band fades from gold to white, and the top band from pale gold to
                // gold.
                e.Graphics.FillRectangle(lgb, r2);

                LowRectangle = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, l + 1);
                lgb.Dispose();
                lgb = new LinearGradientBrush(LowRectangle, Color.FromArgb(254, 240, 185), c1, LinearGradientMode.Vertical);
                r2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, l);
                e.Graphics.FillRectangle(lgb, r2);

                Pen pp = new Pen(c2, 1);
                // The gold outline is a closed nine-point polyline with each corner cut diagonally
                // by 2 px.
                Point[] pnts = new Point[9];
                pnts[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                pnts[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                pnts[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                pnts[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                pnts[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                pnts[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                pnts[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                pnts[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                pnts[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);

                e.Graphics.DrawLines(pp, pnts);

                // An inner white outline one pixel inside the gold one gives the hover a bevel.
                // The gold pen made earlier is disposed here.
                pp.Dispose();
                pp = new Pen(c3, 1);
                pnts = new Point[9];
                pnts[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                pnts[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                pnts[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                pnts[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                pnts[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                pnts[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                pnts[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                pnts[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                pnts[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);

                e.Graphics.DrawLines(pp, pnts);

                if (sbg != null) { sbg.Dispose(); }
                if (lgb != null) { lgb.Dispose(); }
                if (pp != null) { pp.Dispose(); }
            }

            // iSize * 2 is trimmed from the right of the text rectangle, and iCap is the check
            // box's left offset. They are 7 and 3 px in Large groups and 4 and 1 px otherwise,
            // unscaled.
            int iSize = 0; int iCap = 0;
            if (this.ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                iSize = 7;
                iCap = 3;
            }
            else
            {
                iSize = 4;
                iCap = 1;
            }

            // CaptionLeftInterspace is DPI-scaled here, as when the minimum width is worked out.
            int iTextRectX = this.GetSizeFromDpiInt(this.CaptionLeftInterspace);
            // The default text rectangle runs from the indent to the right margin and is one item
            // height tall.
            Rectangle rr = new Rectangle(this.DisplayRectangle.X + iTextRectX, this.DisplayRectangle.Y, this.DisplayRectangle.Width - iTextRectX - iSize * 2, this.GetHeightFromParent());
            if (!EnabledState)
            {
                brush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else
            {
                brush = new SolidBrush(Color.FromArgb(59, 59, 59));
            }
            // The Large helper-text path leaves the shared CurrFormat at Near, so it is reset to
            // Center on every paint.
            CurrFormat.LineAlignment = StringAlignment.Center;
            // sSize starts the resource-name suffix used for the check-box bitmaps.
            String sSize = "normal";
            if (this.ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                sSize = "large";
                // Large items indent the text a further scaled 10 px.
                iTextRectX += GetSizeFromDpiInt(10);
                if (this.HelperText != null && this.HelperText != "")
                {
                    // The caption takes a band one bold line high at the top; the helper text starts
                    // 3 px below it and fills the rest of the height.
                    rr = new Rectangle(this.DisplayRectangle.X + iTextRectX, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - iTextRectX - iSize * 2, this.ControlFontBold.Height);
                    // The bold caption fills a band one bold line high, 5 px below the top.
                    e.Graphics.DrawString(this.Caption, this.ControlFontBold, brush, rr, CurrFormat);

                    rr = new Rectangle(this.DisplayRectangle.X + iTextRectX, this.DisplayRectangle.Y + rr.Bottom + 3, this.DisplayRectangle.Width - iTextRectX - iSize * 2, this.Height - rr.Height - 3);
                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(this.HelperText, this.ControlFont, brush, rr, CurrFormat);
                }
                else
                {
                    // A Large item without helper text centers its bold caption vertically in the
                    // full item height.
                    rr = new Rectangle(this.DisplayRectangle.X + iTextRectX, this.DisplayRectangle.Y, this.DisplayRectangle.Width - iTextRectX - iSize * 2, GetHeightFromParent());
                    e.Graphics.DrawString(this.Caption, this.ControlFontBold, brush, rr, CurrFormat);
                }
            }
            else
            {
                // Non-Large items draw a thin vertical divider a scaled 12 px left of the text,
                // except while the hover highlight is showing.
                if (!IsMouseOver || !EnabledState)
                {
                    Pen p1 = new Pen(Color.FromArgb(226, 228, 231), 1);
                    Point[] p = new Point[2];
                    p[0] = new Point(rr.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    p[1] = new Point(rr.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                    e.Graphics.DrawLine(p1, p[0], p[1]);
                    if (p1 != null) { p1.Dispose(); }
                }
                e.Graphics.DrawString(this.Caption, this.ControlFont, brush, rr, CurrFormat);
            }
            if (brush != null) { brush.Dispose(); }

            // A checked item draws two embedded bitmaps: the box, then the check mark centered in
            // it. Each name is "box-" or "checked-", then "normal" or "large", then "-enabled"
            // when EnabledState is false, then ".bmp". Magenta pixels become transparent.
            if (this.Checked)
            {
                if (!EnabledState)
                {
                    sSize += "-enabled";
                }
                sSize += ".bmp";

                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream resFilestream = assembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.box-" + sSize);
                Bitmap bm = new Bitmap(resFilestream);
                bm.MakeTransparent(Color.Magenta);

                // The box sits iCap px from the left at its scaled bitmap size, centered
                // vertically. For example, a height of 22 and a scaled box height of 16 give a top
                // of (22 - 16) / 2 = 3.
                Rectangle rb = new Rectangle(this.DisplayRectangle.Left + iCap, Convert.ToInt32((this.DisplayRectangle.Height - GetSizeFromDpiInt(bm.Height)) / 2), GetSizeFromDpiInt(bm.Width), GetSizeFromDpiInt(bm.Height));
                e.Graphics.DrawImage(bm, rb);
                bm.Dispose();
                resFilestream.Dispose();

                assembly = Assembly.GetExecutingAssembly();
                resFilestream = assembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.checked-" + sSize);
                Bitmap bm2 = new Bitmap(resFilestream);
                bm2.MakeTransparent(Color.Magenta);

                // The check mark is centered inside the box rectangle on both axes, using the same
                // integer halving.
                Rectangle rb1 = new Rectangle(rb.Left + Convert.ToInt32((rb.Width - GetSizeFromDpiInt(bm2.Width)) / 2), rb.Top + Convert.ToInt32((rb.Height - GetSizeFromDpiInt(bm2.Height)) / 2), GetSizeFromDpiInt(bm2.Width), GetSizeFromDpiInt(bm2.Height));
                e.Graphics.DrawImage(bm2, rb1);
                bm2.Dispose();
                resFilestream.Dispose();
            }

            base.OnPaint(e);
        }
    }
}
