/*
 * Renders and sizes a check-box entry on an application-menu designer surface. Its size and
 * styling depend on the parent: isLargeSize and isFontBold inspect the parent
 * RibbonOfficeMenuItems and that list's ParentMenu, and GetHeightFromParent, SetControlMinimumSize
 * and OnPaint all branch on those two answers. SetControlMinimumSize measures the caption and
 * helper text with the shared CurrFormat and fonts, then hands over to SetControlSize, which
 * widens the control to the parent's common child width. OnPaint draws the hover background from
 * embedded bitmaps, then the caption and optional helper text, the gutter for small items, and the
 * check mark when Checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonOfficeMenuCheckBox : WellelinControl
    {
        /// <summary>
        /// Bold caption font created next to ControlFont in the constructor; this control owns it,
        /// releases it in Dispose and sets it to null afterwards.
        /// </summary>
        private Font ControlFontBold;

        /// <summary>
        /// Fills the inherited drag-and-drop type lists: five menu item types go into
        /// DragAndDropShuffles, and RibbonOfficeMenuItems is the only type added to
        /// DragAndDropParents.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuButton));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuSeparator));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuItems));
            DragAndDropShuffles.Add(typeof(RibbonOfficeMenuGallery));
            DragAndDropParents.Add(typeof(RibbonOfficeMenuItems));
        }
        /// <summary>
        /// Only the office menu view is kept as the parent view; the Wellelin and ribbon view
        /// references are cleared. Fonts, string format and capability flags are set before
        /// SetControlMinimumSize runs, because measuring needs ControlFontBold and CurrFormat.
        /// Parent is still null at that point, so the first minimum size is just the width floor
        /// and the scaled 22 height.
        /// </summary>
        public RibbonOfficeMenuCheckBox(RibbonOfficeMenuView ParentView)
        {
            this.ParentWellelinView = null;
            this.ParentRibbonView = null;
            this.ParentOfficeMenuView = ParentView;

            MinimumSize = new Size(0, 0);
            // Caption offset in unscaled units; OnPaint scales it with GetSizeFromDpiInt, while
            // SetControlMinimumSize adds it unscaled.
            this.CaptionLeftInterspace = 35;
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            // CurrFormat is shared by measuring and painting; OnPaint switches LineAlignment to
            // Near for helper text and sets it back to Center at the start of each caption pass.
            CurrFormat.Trimming = StringTrimming.Word;

            ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;
            CheckedStateAllowed = true;
            this.AllowedCloseMenuIfSelected = false;
            this.EnabledStateAllowed = true;
            SetControlMinimumSize();
        }
        #region PROTECTED METHODS
        /// <summary>
        /// Only the bold font is released here, before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ControlFontBold != null)
            {
                ControlFontBold.Dispose();
                ControlFontBold = null;
            }
            base.Dispose(disposing);
        }

        #endregion
        /// <summary>
        /// Bold is the default, also when there is no parent or the parent is not a
        /// RibbonOfficeMenuItems; it is turned off only when the parent item list sits directly
        /// under a RibbonOfficeMenuView.
        /// </summary>
        private bool isFontBold()
        {
            bool currVal = true;
            if (this.Parent != null)
            {
                RibbonOfficeMenuItems currCurrParentRolling = this.Parent as RibbonOfficeMenuItems;
                if (currCurrParentRolling != null)
                    if (currCurrParentRolling.ParentMenu != null && currCurrParentRolling.ParentMenu is RibbonOfficeMenuView)
                    {
                        currVal = false;
                    }
            }
            return currVal;
        }
        /// <summary>
        /// True when the parent item list is Large, when the list's ParentMenu is a Large
        /// RibbonOfficeMenuItems, or when the list hangs directly under a RibbonOfficeMenuView. A
        /// list under the view is therefore large but not bold, so its items show the caption in
        /// the regular font and never use the two-line helper layout.
        /// </summary>
        private bool isLargeSize()
        {
            bool currVal = false;
            if (this.Parent != null)
            {
                RibbonOfficeMenuItems currCurrParentRolling = this.Parent as RibbonOfficeMenuItems;
                if (currCurrParentRolling != null)
                {
                    if (currCurrParentRolling.ItemSize == ItemSizesEnum.Large)
                        currVal = true;
                    else
                    {
                        if (currCurrParentRolling.ParentMenu != null)
                        {
                            if (currCurrParentRolling.ParentMenu is RibbonOfficeMenuItems && (currCurrParentRolling.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large)
                                currVal = true;
                            if (currCurrParentRolling.ParentMenu is RibbonOfficeMenuView)
                                currVal = true;

                        }
                    }
                }
            }
            return currVal;
        }
        /// <summary>
        /// Small items get the scaled 22 and large ones the scaled 44. A large item that is bold
        /// and has non-empty helper text gets a further scaled 8 for the second text line; at a
        /// scale that leaves values unchanged, that gives 44 + 8 = 52.
        /// </summary>
        private int GetHeightFromParent()
        {
            int currVal = Convert.ToInt32(GetSizeFromDpi(22f));
            if (isLargeSize())
            {
                currVal = Convert.ToInt32(GetSizeFromDpi(44f));
                if (HelperText != null && HelperText!="" && isFontBold())
                {
                    currVal += GetSizeFromDpiInt(8f);
                }
            }
            return currVal;
        }
        /// <summary>
        /// Computes MinimumSize from the measured text and then calls SetControlSize, so one call
        /// refreshes both the minimum and the actual size.
        /// </summary>
        internal override void SetControlMinimumSize()
        {

            // This Graphics is used only for measuring and is disposed before SetControlSize runs.
            Graphics g = this.CreateGraphics();
            // DPI-scaled part of the left offset; the width sums below add it to the scaled
            // CaptionLeftInterspace.
            int currCaptionLeftInterspace = GetSizeFromDpiInt(22);
            SizeF captionSize = new SizeF();
            SizeF helperTextSize = new SizeF(0,0);
            if (this.Parent != null)
            {
                if (isLargeSize())
                {
                   
                    // Large items add 10 unscaled units here; OnPaint shifts large captions by a
                    // scaled 10.
                    currCaptionLeftInterspace += 10;


                    if (Caption != null)
                    {
                        // Large captions are always measured in the bold font, within a height of
                        // one line plus a scaled 5.
                        captionSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFontBold, OneLineHeight + GetSizeFromDpiInt(5f), CurrFormat);
                    }
                    // Helper text is measured only for bold items, within two lines plus a scaled
                    // 5, so its width can exceed the caption's in the sums below.
                    if (HelperText != null && isFontBold())
                    {
                        helperTextSize = WellelinService.GetStringSizeByHeight(g, HelperText, ControlFont, OneLineHeight*2+GetSizeFromDpiInt(5f), CurrFormat);
                    }
                }
                else
                {


                    // Small items measure the caption in the regular font; without a parent
                    // nothing is measured and both sizes stay zero.
                    captionSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5f), CurrFormat);

                }
            }
           
            // Width is the wider of caption and helper text plus both left offsets, never below a
            // scaled 82. At a scale that leaves values unchanged, a small item with a 60-wide
            // caption gives 60 + 35 + 22 = 117, above the floor of 82.
            int widthVal = Math.Max(Convert.ToInt32(captionSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + currCaptionLeftInterspace, GetSizeFromDpiInt(82f));
            widthVal = Math.Max(widthVal, Convert.ToInt32(helperTextSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + currCaptionLeftInterspace);
            // Height comes from GetHeightFromParent, not from the measured text.
            MinimumSize = new System.Drawing.Size(widthVal, GetHeightFromParent());
            g.Dispose();
            SetControlSize();
        }

        /// <summary>
        /// Stretches the control to the larger of its own minimum width and the parent's
        /// MinimumChildControlsWidth; with no parent the minimum width alone applies. Height is
        /// always MinimumSize.Height, and the control is repainted afterwards.
        /// </summary>
        internal override void SetControlSize()
        {
            int widthVal = 0;
            if (this.Parent != null)
                widthVal = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            Size currMinimumSize = MinimumSize;
            widthVal = Math.Max(currMinimumSize.Width, widthVal);
            Size = new Size(widthVal, MinimumSize.Height);
            this.Invalidate();
        }
        /// <summary>
        /// Paints in layers: white background, hover bitmaps, caption text or gutter plus caption,
        /// then check box and mark, so each later layer covers the earlier ones.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush currBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(currBrush, DisplayRectangle);
            if (currBrush != null)
            {
                currBrush.Dispose();
            }

            Rectangle currControlRectangle;

            SolidBrush currCaptionBrush;
            Assembly currAssembly = null;
            Stream currStream = null;
            string lastPart;
            // The hover background is drawn only for an enabled item under the mouse, from
            // embedded left, center and right bitmaps whose names end in normal or large according
            // to isLargeSize.
            if (IsMouseOver && EnabledState)
            {
                lastPart = "normal.bmp";
                if (isLargeSize())
                {
                    lastPart = "large.bmp";
                }
                currAssembly = Assembly.GetExecutingAssembly();
                currStream = currAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.left-" + lastPart);
                Bitmap leftButtonParst = new Bitmap(currStream);
                // The left piece keeps its scaled bitmap width and stretches to the full height.
                Rectangle leftButtonRectangle = new Rectangle(DisplayRectangle.Left, DisplayRectangle.Top, GetSizeFromDpiInt(leftButtonParst.Size.Width), DisplayRectangle.Height);
                e.Graphics.DrawImage(leftButtonParst, leftButtonRectangle);
                if (currStream != null)
                {
                    currStream.Dispose();
                }
                leftButtonParst.Dispose();

                currAssembly = Assembly.GetExecutingAssembly();
                currStream = currAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.right-" + lastPart);
                Bitmap rightCaptionParst = new Bitmap(currStream);
                // The right piece is anchored to the right edge with its scaled bitmap width.
                Rectangle rightButtonRectangle = new Rectangle(DisplayRectangle.Right - GetSizeFromDpiInt(rightCaptionParst.Size.Width), DisplayRectangle.Top, GetSizeFromDpiInt(rightCaptionParst.Size.Width), DisplayRectangle.Height);
                e.Graphics.DrawImage(rightCaptionParst, rightButtonRectangle);
                if (currStream != null)
                {
                    currStream.Dispose();
                }
                rightCaptionParst.Dispose();

                currAssembly = Assembly.GetExecutingAssembly();
                currStream = currAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.center-" + lastPart);
                Bitmap centerCaptionParst = new Bitmap(currStream);
                // The center piece fills what is left between the two ends, so the background
                // follows any control width; a 200-wide control with 4-wide ends gets a 192-wide
                // center.
                Rectangle centerButtonRectangle = new Rectangle(leftButtonRectangle.Right, DisplayRectangle.Top, DisplayRectangle.Width - leftButtonRectangle.Width - rightButtonRectangle.Width, DisplayRectangle.Height);
                e.Graphics.DrawImage(centerCaptionParst, centerButtonRectangle);
                if (currStream != null)
                {
                    currStream.Dispose();
                }
                centerCaptionParst.Dispose();
            }
            Rectangle checkBoxRectangle = new Rectangle();

            // These spacings are not DPI-scaled; RightCaptionInterspace is taken twice off the
            // text width, and RightCheckBoxInterspace is the check box's distance from the left
            // edge.
            int RightCaptionInterspace = 0;
            int RightCheckBoxInterspace = 0;
            if (isLargeSize())
            {
                RightCaptionInterspace = 7;
                RightCheckBoxInterspace = 3;
            }
            else
            {
                
                RightCaptionInterspace = 4;
                RightCheckBoxInterspace = 1;
            }
            // Holds only the scaled CaptionLeftInterspace here; large items add a scaled 10 below.
            int currCaptionLeftInterspace = GetSizeFromDpiInt(CaptionLeftInterspace);
            
       
         {
                 // Default text area runs from the caption offset to the right margin, with the
                 // item height from GetHeightFromParent.
                 currControlRectangle = new Rectangle(DisplayRectangle.X + currCaptionLeftInterspace, DisplayRectangle.Y, DisplayRectangle.Width - currCaptionLeftInterspace - RightCaptionInterspace*2, GetHeightFromParent());
                if (!EnabledState)
                {
                    currCaptionBrush = new SolidBrush(WellelinService.NotEnabledColor);
                }
                else
                {
                    currCaptionBrush = new SolidBrush(Color.FromArgb(0, 21, 110));
                }
               
                // Reset to Center because the helper-text branch leaves the shared format at Near
                // after an earlier paint.
                CurrFormat.LineAlignment = StringAlignment.Center;
                // lastPart is reused for the check box bitmap names and holds normal or large
                // without the extension.
                lastPart = "normal";
                if (isLargeSize())
                {
                    lastPart = "large";
                    currCaptionLeftInterspace += GetSizeFromDpiInt(10f);

                    if (HelperText != null && HelperText!="" && isFontBold())
                    {
                        // Two-line layout: the caption sits in a one-line band starting 5 below the
                        // top, drawn in the bold font.
                        currControlRectangle = new Rectangle(DisplayRectangle.X + currCaptionLeftInterspace, DisplayRectangle.Y+5, DisplayRectangle.Width - currCaptionLeftInterspace - RightCaptionInterspace*2, ControlFontBold.Height);

                        e.Graphics.DrawString(Caption, ControlFontBold, currCaptionBrush, currControlRectangle, CurrFormat);

                        // Helper text starts below the caption band and takes the rest of the
                        // control height. It is top-aligned so it can wrap onto more than one
                        // line.
                        Rectangle helperControlRectangle = new Rectangle(DisplayRectangle.X + currCaptionLeftInterspace, DisplayRectangle.Y+currControlRectangle.Bottom+3, DisplayRectangle.Width - currCaptionLeftInterspace - RightCaptionInterspace*2,this.Height-currControlRectangle.Height-3);
                        CurrFormat.LineAlignment = StringAlignment.Near;
                        e.Graphics.DrawString(HelperText, ControlFont, currCaptionBrush, helperControlRectangle, CurrFormat);
                }
                else
                    {
                    // Without helper text the caption fills the full item height, centered
                    // vertically. It is bold unless the list sits directly under a
                    // RibbonOfficeMenuView.
                    currControlRectangle = new Rectangle(DisplayRectangle.X + currCaptionLeftInterspace, DisplayRectangle.Y, DisplayRectangle.Width - currCaptionLeftInterspace - RightCaptionInterspace*2, GetHeightFromParent());
                    if (isFontBold())
                    {
                        e.Graphics.DrawString(Caption, ControlFontBold, currCaptionBrush, currControlRectangle, CurrFormat);
                    }
                    else
                    {
                        e.Graphics.DrawString(Caption, ControlFont, currCaptionBrush, currControlRectangle, CurrFormat);
                    }
                    }
                }
                else
                {
                    // Small items get a gutter only when no hover background is drawn: a gray
                    // vertical line a scaled 12 left of the caption and a light fill up to that
                    // line.
                    if (!IsMouseOver || !EnabledState)
                    {
                        Pen gridPen = new Pen(Color.FromArgb(197, 197, 197), 1);
                        Point[] points ={ new Point(currControlRectangle.Left - GetSizeFromDpiInt(12), DisplayRectangle.Y), new Point(currControlRectangle.Left - GetSizeFromDpiInt(12), DisplayRectangle.Bottom)};
                        e.Graphics.DrawLine(gridPen, points[0], points[1]);
                        if (gridPen != null)
                        {
                            gridPen.Dispose();
                        }

                        
                        // The fill stops just before the line's x position, so the line drawn
                        // above stays visible.
                        Rectangle leftRectangle = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, currControlRectangle.Left - GetSizeFromDpiInt(12), DisplayRectangle.Height);
                        SolidBrush leftBrush=new SolidBrush(Color.FromArgb(233, 238, 238));
                        e.Graphics.FillRectangle(leftBrush, leftRectangle);
                        if (leftBrush != null)
                        {
                            leftBrush.Dispose();
                        }
                    }

                    // Small captions always use the regular font.
                    e.Graphics.DrawString(Caption, ControlFont, currCaptionBrush, currControlRectangle, CurrFormat);
                }
               

                if (currCaptionBrush != null)
                {
                    currCaptionBrush.Dispose();
                }

                // The check box and mark are drawn last, over the hover background or gutter, and
                // only when Checked.
                if (Checked)
                {
                    if (!EnabledState)
                    {
                        // For a disabled item the bitmap names get the -enabled suffix, so
                        // box-normal.bmp becomes box-normal-enabled.bmp.
                        lastPart += "-enabled";
                    }
                    lastPart += ".bmp";

                    currAssembly = Assembly.GetExecutingAssembly();
                    currStream = currAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuCheckBox.box-" + lastPart);
                    Bitmap itemBox = new Bitmap(currStream);
                    // Magenta pixels become transparent, so the background painted earlier shows
                    // around the box.
                    itemBox.MakeTransparent(Color.Magenta);
                    // The box sits RightCheckBoxInterspace from the left edge and is centered
                    // vertically; a 22-high item with a box scaled to 16 gets a top of (22 - 16) /
                    // 2 = 3.
                    checkBoxRectangle = new Rectangle(DisplayRectangle.Left + RightCheckBoxInterspace, Convert.ToInt32((DisplayRectangle.Height - GetSizeFromDpiInt(itemBox.Height)) / 2), GetSizeFromDpiInt(itemBox.Width), GetSizeFromDpiInt(itemBox.Height));
                    e.Graphics.DrawImage(itemBox, checkBoxRectangle);
                    itemBox.Dispose();
                    if (currStream != null)
                    {
                        currStream.Dispose();
                    }

                    currAssembly = Assembly.GetExecutingAssembly();
                    currStream = currAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuCheckBox.checked-" + lastPart);
                    Bitmap itemCheck = new Bitmap(currStream);
                    itemCheck.MakeTransparent(Color.Magenta);
                    // The check mark is centered inside the box the same way, by halving the
                    // difference of the scaled sizes on each axis.
                    Rectangle righCurrectDataRectangle = new Rectangle(checkBoxRectangle.Left + Convert.ToInt32((checkBoxRectangle.Width - GetSizeFromDpiInt(itemCheck.Width)) / 2), checkBoxRectangle.Top + Convert.ToInt32((checkBoxRectangle.Height - GetSizeFromDpiInt(itemCheck.Height)) / 2), GetSizeFromDpiInt(itemCheck.Width), GetSizeFromDpiInt(itemCheck.Height));
                    e.Graphics.DrawImage(itemCheck, righCurrectDataRectangle);
                    itemCheck.Dispose();
                    if (currStream != null)
                    {
                        currStream.Dispose();
                    }
                }



                // base.OnPaint runs after all of the custom drawing.
                base.OnPaint(e);
            }
        }
    }
}
