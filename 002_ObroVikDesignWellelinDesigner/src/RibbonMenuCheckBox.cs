/*
 * Builds a ribbon menu entry with a check box for the designer and draws it. The constructor sets
 * the fonts, the shared `CurrFormat` and the state flags, then calls `SetControlMinimumSize`. That
 * method measures the caption and helper text into `MinimumSize` and then calls `SetControlSize`,
 * which stretches the item to its parent's widest child width. `isLargeSize` picks normal or large
 * layout from the parent menu's `ItemSize`; sizing and `OnPaint` both depend on it. `OnPaint`
 * draws the hover highlight and the text, and when `Checked` it draws the box and check bitmaps
 * from embedded resources.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonMenuCheckBox : WellelinControl {

        #region designer fields
        /// <summary>
        /// Bold caption font for large layout. This class creates it in the constructor and
        /// releases it in `Dispose`.
        /// </summary>
        private Font ControlFontBold;
        #endregion

        /// <summary>
        /// The item can be shuffled among menu buttons, separators, check boxes, item groups and
        /// galleries, and only `RibbonMenuItems` is listed as a drop parent.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
            DragAndDropShuffles.Add(typeof(RibbonMenuButton));
            DragAndDropShuffles.Add(typeof(RibbonMenuSeparator));           
            DragAndDropShuffles.Add(typeof(RibbonMenuCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonMenuItems));
            DragAndDropShuffles.Add(typeof(RibbonMenuGallery));

            DragAndDropParents.Add(typeof(RibbonMenuItems));            
        }

        /// <summary>
        /// Fonts and `CurrFormat` must be assigned before the final `SetControlMinimumSize` call,
        /// because measuring uses them. With no parent yet, caption size stays zero. At scale 1 the
        /// width is then max(0+35+22, 82) = 82.
        /// </summary>
        public RibbonMenuCheckBox(RibbonMenuView ParentView) {
            ParentWellelinView = null;
            ParentRibbonView = ParentView;
            MinimumSize = new Size(0, 0);
            #region designer props
            CaptionLeftInterspace = 35;
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
             
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;

            ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            #endregion
            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;
            CheckedStateAllowed = true;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = true;

            SetControlMinimumSize();
        }

        /// <summary>
        /// Nulling the bold font after disposing it stops a second `Dispose` call from disposing it
        /// again.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (ControlFontBold != null) {
                ControlFontBold.Dispose();
                ControlFontBold = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Large when the direct parent is a Large `RibbonMenuItems`, or when that parent's
        /// `ParentMenu` is a Large `RibbonMenuItems`, so a nested group follows its outer menu.
        /// With no parent or any other parent type the result is false.
        /// </summary>
        private bool isLargeSize() {
            bool isLarge = false;

            if (Parent != null) {
                RibbonMenuItems itms = (Parent as RibbonMenuItems);
                if (itms != null) {
                    if (itms.ItemSize == ItemSizesEnum.Large) {
                        isLarge = true;
                    }
                    else if ((itms.ParentMenu != null) && (itms.ParentMenu is RibbonMenuItems) && ((itms.ParentMenu as RibbonMenuItems).ItemSize == ItemSizesEnum.Large)) {
                        isLarge = true;
                    }
                }
            }
            return isLarge;
        }

        /// <summary>
        /// Height is 22 scaled in normal layout and 44 scaled in large layout, plus 8 more when
        /// large and the helper text is non-empty. At scale 1, large with helper text gives 52.
        /// </summary>
        private int GetHeightFromParent() {
            int height = Convert.ToInt32(GetSizeFromDpi(22));
            if (isLargeSize()) {
                height = Convert.ToInt32(GetSizeFromDpi(44));
                if ((HelperText != null) && (HelperText != "")) {
                    height += GetSizeFromDpiInt(8);
                }
            }

            return height;
        }

        /// <summary>
        /// Width is the widest of caption width + interspace + constant, helper width + interspace
        /// + constant, and a scaled floor of 82. Height comes from `GetHeightFromParent`.
        /// </summary>
        internal override void SetControlMinimumSize() {
            Graphics grf = CreateGraphics();

            int constant = this.GetSizeFromDpiInt(22);
            SizeF captionSize = new SizeF();
            SizeF helperTextSize = new SizeF(0, 0);

            if (this.Parent != null) {
                if (isLargeSize()) {
                    // The extra 10 is added after scaling, so it stays 10 pixels at every DPI.
                    constant = constant + 10;
                    if (this.Caption != null) {
                        // Large layout measures the caption in bold and lets the helper text span
                        // two lines of height.
                        captionSize = WellelinService.GetStringSizeByHeight(grf, this.Caption, ControlFontBold, this.OneLineHeight + this.GetSizeFromDpiInt(5), CurrFormat);
                    }
                    if (this.HelperText != null) {
                        helperTextSize = WellelinService.GetStringSizeByHeight(grf, this.HelperText, ControlFont, this.OneLineHeight * 2 + this.GetSizeFromDpiInt(5), CurrFormat);
                    }
                }
                else {
                    // Normal layout measures only the caption in the regular font, so
                    // `helperTextSize` stays 0 and cannot widen the item.
                    captionSize = WellelinService.GetStringSizeByHeight(grf, this.Caption, ControlFont, this.OneLineHeight + this.GetSizeFromDpiInt(5), CurrFormat);
                }
            }

            // Example at scale 1, normal layout: a caption 60 wide gives 60+35+22 = 117, which
            // beats 82.
            int maxPossibleWidth = Math.Max(Convert.ToInt32(captionSize.Width) + this.GetSizeFromDpiInt(CaptionLeftInterspace) + constant, this.GetSizeFromDpiInt(82));
            maxPossibleWidth = Math.Max(maxPossibleWidth, Convert.ToInt32(helperTextSize.Width) + this.GetSizeFromDpiInt(CaptionLeftInterspace) + constant);
            MinimumSize = new Size(maxPossibleWidth, GetHeightFromParent());
            
            grf.Dispose();

            // Resizing follows immediately, so every change to `MinimumSize` is pushed to the
            // actual `Size`.
            SetControlSize();
        }

        internal override void SetControlSize() {
            int parentW = 0;
            if (this.Parent != null) {
                // The item stretches to the parent's widest child width, so every entry in the
                // menu shares one width; the cast assumes the parent is a WellelinControl.
                parentW = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }

            Size miniSize = MinimumSize;

            // The item never shrinks below its own minimum width, even if the parent's shared
            // width is smaller.
            parentW = Math.Max(miniSize.Width, parentW);

            Size = new Size(parentW, MinimumSize.Height);

            // Repaints because the size, and with it the text and highlight rectangles, may have
            // changed.
            Invalidate();
        }
                
        protected override void OnPaint(PaintEventArgs e) {
            SolidBrush bgBrush = new SolidBrush(Color.White);
            // The whole area is cleared to white first, so both the hover and the plain state draw
            // on a fresh background.
            e.Graphics.FillRectangle(bgBrush, DisplayRectangle);
            if(bgBrush != null) { 
                bgBrush.Dispose();
            }

            // The hover highlight is drawn only when the item is enabled; a disabled item under
            // the mouse looks plain.
            if (IsMouseOver && EnabledState) {
                Color bgColor = Color.FromArgb(254, 228, 134);
                Color bColor = Color.FromArgb(243, 207, 85);
                Color bgGrandientColor = Color.FromArgb(255, 255, 255);

                SolidBrush currBrush = new SolidBrush(bgColor);

                //background
                Rectangle bgRect = new Rectangle(DisplayRectangle.X + 2, DisplayRectangle.Y + 2, DisplayRectangle.Width - 4, DisplayRectangle.Height - 4);
                e.Graphics.FillRectangle(currBrush, bgRect);

                //gradient fill bottom
                int Heigt1Percent = Convert.ToInt32(DisplayRectangle.Height / 3.5);
                // The gradient band is about height/3.5. Height 22 gives 6 and height 44 gives 13.
                // The brush rectangle is one pixel taller than the filled rectangle, so the fill
                // stays inside the brush's range.
                Rectangle gradRect = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Bottom - Heigt1Percent - 1, DisplayRectangle.Width, Heigt1Percent + 1);
                System.Drawing.Drawing2D.LinearGradientBrush gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gradRect, bgColor, bgGrandientColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                Rectangle currRect = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Bottom - Heigt1Percent, DisplayRectangle.Width, Heigt1Percent);
                e.Graphics.FillRectangle(gradBrush, currRect);

                //gradient fill top
                gradRect = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Top, DisplayRectangle.Width, Heigt1Percent + 1);
                gradBrush.Dispose();
                gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gradRect, Color.FromArgb(254, 240, 185), bgColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                currRect = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Top, DisplayRectangle.Width, Heigt1Percent);
                e.Graphics.FillRectangle(gradBrush, currRect);

                //drawing border lines
                Pen p = new Pen(bColor, 1);
                // Nine points trace an outline with 2-pixel clipped corners. The last point
                // repeats the first, so `DrawLines` closes the shape.
                Point[] ps = new Point[9];
                ps[0] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Y);
                ps[1] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Y);
                ps[2] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Y + 2);
                ps[3] = new Point(DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 3);
                ps[4] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Bottom - 1);
                ps[5] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Bottom - 1);
                ps[6] = new Point(DisplayRectangle.X, DisplayRectangle.Bottom - 3);
                ps[7] = new Point(DisplayRectangle.X, DisplayRectangle.Y + 2);
                ps[8] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Y);

                e.Graphics.DrawLines(p, ps);

                p.Dispose();
                // A second white outline sits one pixel inside the first, giving a double edge.
                p = new Pen(bgGrandientColor, 1);
                ps = new Point[9];
                ps[0] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Y + 1);
                ps[1] = new Point(DisplayRectangle.Right - 4, DisplayRectangle.Y + 1);
                ps[2] = new Point(DisplayRectangle.Right - 2, DisplayRectangle.Y + 3);
                ps[3] = new Point(DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 4);
                ps[4] = new Point(DisplayRectangle.Right - 4, DisplayRectangle.Bottom - 2);
                ps[5] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Bottom - 2);
                ps[6] = new Point(DisplayRectangle.X + 1, DisplayRectangle.Bottom - 4);
                ps[7] = new Point(DisplayRectangle.X + 1, DisplayRectangle.Y + 3);
                ps[8] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Y + 1);

                e.Graphics.DrawLines(p, ps);

                if (currBrush != null) {
                    currBrush.Dispose();
                }
                if (gradBrush != null) {
                    gradBrush.Dispose();
                }
                if (p != null)
                {
                    p.Dispose();
                }
            }

            // `imgRightInterspace` is the check box image's left offset. `imgSpace * 2` is trimmed
            // from the right of the text width. Both are larger in large layout.
            Rectangle imgRect = new Rectangle(0, 0, 0, 0);
            int imgSpace = 0;
            int imgRightInterspace = 0;
            if (isLargeSize()) {
                imgSpace = 7;
                imgRightInterspace = 3;
            }
            else {
                imgSpace = 4;
                imgRightInterspace = 1;
            }

            int captionLeft = GetSizeFromDpiInt(CaptionLeftInterspace);
            Rectangle captionRect = new Rectangle(DisplayRectangle.X + captionLeft, DisplayRectangle.Y, DisplayRectangle.Width - captionLeft - imgSpace * 2, GetHeightFromParent());            

            SolidBrush capBrush;
            if (!EnabledState) {
                capBrush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else {
                capBrush = new SolidBrush(Color.FromArgb(59, 59, 59));
            }
            
            // `CurrFormat` is shared and the helper-text branch sets it to `Near`. Resetting it
            // here keeps captions vertically centered on the next paint.
            CurrFormat.LineAlignment = StringAlignment.Center;

            string suffix = "normal";
            if (isLargeSize()) {
                suffix = "large";
                // Large layout moves the text a further 10 scaled pixels to the right.
                captionLeft = captionLeft + GetSizeFromDpiInt(10);

                if ((HelperText != null) && (HelperText != "")) {
                    // With helper text, the bold caption takes one font-height row 5 pixels from
                    // the top, and the helper text fills the space below it, top-aligned.
                    captionRect = new Rectangle(DisplayRectangle.X + captionLeft, DisplayRectangle.Y + 5, DisplayRectangle.Width - captionLeft - imgSpace * 2, ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, capBrush, captionRect, CurrFormat);

                    Rectangle helperRect = new Rectangle(DisplayRectangle.X + captionLeft, DisplayRectangle.Y + captionRect.Bottom + 3, DisplayRectangle.Width - captionLeft - imgSpace * 2, this.Height - captionRect.Height - 3);
                    CurrFormat.LineAlignment = StringAlignment.Near;

                    e.Graphics.DrawString(HelperText, ControlFont, capBrush, helperRect, CurrFormat);
                }
                else {
                    // Without helper text, the bold caption is centered over the full item height.
                    captionRect = new Rectangle(DisplayRectangle.X + captionLeft, DisplayRectangle.Y, DisplayRectangle.Width - captionLeft - imgSpace * 2, GetHeightFromParent());
                    e.Graphics.DrawString(Caption, ControlFontBold, capBrush, captionRect, CurrFormat);
                }
            }
            else {
                // In normal layout a light vertical line is drawn 12 scaled pixels left of the
                // caption, but only when the hover highlight is not showing.
                if ((!IsMouseOver) || (!EnabledState)) {
                    Pen lPen = new Pen(Color.FromArgb(226, 228, 231), 1);
                    Point[] lPs = new Point[2];
                    lPs[0] = new Point(captionRect.Left - GetSizeFromDpiInt(12), DisplayRectangle.Y);
                    lPs[1] = new Point(captionRect.Left - GetSizeFromDpiInt(12), DisplayRectangle.Bottom);

                    e.Graphics.DrawLine(lPen, lPs[0], lPs[1]);
                    if (lPen != null) {
                        lPen.Dispose();
                    }
                }
                e.Graphics.DrawString(Caption, ControlFont, capBrush, captionRect, CurrFormat);
            }

            if (capBrush != null) {
                capBrush.Dispose();
            }

            // Resource names are built from the suffix. Large plus not enabled gives
            // "large-enabled.bmp", and enabled normal gives "normal.bmp". Magenta pixels become
            // transparent.
            if (this.Checked == true) {
                if (!EnabledState) {
                    suffix = suffix + "-enabled";
                }

                suffix = suffix + ".bmp";

                var imgStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.box-" + suffix);
                Bitmap img = new Bitmap(imgStream);
                img.MakeTransparent(Color.Magenta);
                // The box is scaled by DPI and centered vertically. With height 22 and a 16-pixel
                // image at scale 1, the top is (22-16)/2 = 3.
                imgRect = new Rectangle(DisplayRectangle.Left + imgRightInterspace, Convert.ToInt32((DisplayRectangle.Height - this.GetSizeFromDpiInt(img.Height)) / 2), this.GetSizeFromDpiInt(img.Width), this.GetSizeFromDpiInt(img.Height));
                e.Graphics.DrawImage(img, imgRect);
                img.Dispose();
                imgStream.Dispose();

                imgStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.checked-" + suffix);
                img = new Bitmap(imgStream);

                img.MakeTransparent(Color.Magenta);
                // The check mark is centered inside the box rectangle, both horizontally and
                // vertically.
                Rectangle destRect = new Rectangle(imgRect.Left + Convert.ToInt32((imgRect.Width - this.GetSizeFromDpiInt(img.Width)) / 2), imgRect.Top + Convert.ToInt32((imgRect.Height - this.GetSizeFromDpiInt(img.Height)) / 2), this.GetSizeFromDpiInt(img.Width), this.GetSizeFromDpiInt(img.Height));
                e.Graphics.DrawImage(img, destRect);
                img.Dispose();
                imgStream.Dispose();
            }

            // `base.OnPaint` runs last, so base drawing and any `Paint` handlers appear on top of
            // this item's drawing.
            base.OnPaint(e);
        }
                
    }
}
