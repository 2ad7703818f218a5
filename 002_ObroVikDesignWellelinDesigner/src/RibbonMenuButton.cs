/*
 * Draws and sizes one button row of a ribbon menu, in a normal or a large form. The large form
 * applies when the parent RibbonMenuItems, or the RibbonMenuItems one level above it through
 * ParentMenu, has ItemSize Large, and isLargeSize makes this choice for both sizing and painting.
 * SetControlMinimumSize measures the caption and helper text with the fonts and CurrFormat built
 * in the constructor, then calls SetControlSize, which widens the button to the parent's
 * MinimumChildControlsWidth so the rows line up. OnPaint draws the background, the hover highlight
 * and the caption text, then a check box or the image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Drawing.Drawing2D;

namespace ObroVik.Design.WellelinDesigner
{
    #region RibbonMenuButton

    /// <summary>
    /// Represents the menu button in the RibbonMenu 
    /// </summary> 
    public class RibbonMenuButton : WellelinControl
    {
        #region Font settings

        // Private fields to support properties

        private Font ControlFontBold;

        #endregion

        /// <summary>
        /// Backing field for ToggleButton; OnPaint draws the check box only when this and Checked
        /// are both true.
        /// </summary>
        private bool toggleButton;
        /// <summary>
        /// Adds the menu types in DragAndDropShuffles and adds RibbonMenuItems to
        /// DragAndDropParents, for the base control's drag-and-drop handling.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            this.DragAndDropShuffles.Add(typeof(RibbonMenuButton));
            this.DragAndDropShuffles.Add(typeof(RibbonMenuSeparator));
            this.DragAndDropShuffles.Add(typeof(RibbonMenuCheckBox));
            this.DragAndDropShuffles.Add(typeof(RibbonMenuItems));
            this.DragAndDropShuffles.Add(typeof(RibbonMenuGallery));

            this.DragAndDropParents.Add(typeof(RibbonMenuItems));
        }
        /// <summary>
        /// Whether the checked state of this button is drawn
        /// </summary>
        public bool ToggleButton
        {
            get
            {
                return this.toggleButton;
            }
            set
            {
                // Returns early when the value is unchanged, so no repaint is queued.
                if (this.toggleButton == value)
                    return;
                this.toggleButton = value;
                this.Invalidate();
            }
        }
        #region RibbonMenuButton public methods

        /// <summary>
        /// see the base class for details
        /// </summary>
        /// <param name="ParentView">The view that owns the button</param>
        public RibbonMenuButton(RibbonMenuView ParentView)
        {
            // The button belongs to a ribbon menu view rather than a Wellelin view, so
            // ParentRibbonView is set and ParentWellelinView is cleared.
            this.ParentWellelinView = null;
            this.ParentRibbonView = ParentView;



            this.MinimumSize = new Size(0, 0);
            // Stored unscaled; every use passes it through GetSizeFromDpiInt, so at painting 35
            // becomes the caption's scaled left offset.
            this.CaptionLeftInterspace = 35;

            // Both fonts and CurrFormat must exist before SetControlMinimumSize runs at the end of
            // the constructor, since it measures text with them.
            this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f));

            this.CurrFormat = new System.Drawing.StringFormat();
            this.CurrFormat.Alignment = System.Drawing.StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            // CurrFormat is shared by measuring and painting; OnPaint changes its LineAlignment
            // and sets it back to Center on each paint.
            this.CurrFormat.Trimming = StringTrimming.Word;

            this.ControlFontBold = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;

            this.HelperTextAllowed = true;

            this.AllowedCloseMenuIfSelected = false;

            this.EnabledStateAllowed = true;
            this.CheckedStateAllowed = true;

            // At construction Parent is null, so no text is measured: the width becomes the larger
            // of scaled 35 plus scaled 22 and 82, and the height is the scaled 22 of a normal row.
            this.SetControlMinimumSize();
        }

        #endregion

        #region RibbonMenuButton protected methods



        /// <summary>
        /// see the base class for details
        /// </summary>
        /// <param name="disposing">Whether managed resources are released</param>
        protected override void Dispose(bool disposing)
        {
            // The bold font is created by this class, so it is disposed and set to null here
            // before the base class releases its own resources.
            if (this.ControlFontBold != null)
            {
                this.ControlFontBold.Dispose();
                this.ControlFontBold = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks at most two levels: the direct RibbonMenuItems parent, then its ParentMenu if
        /// that is also a RibbonMenuItems. A Large setting higher up is not seen, and any other
        /// parent type yields false.
        /// </summary>
        private bool isLargeSize()
        {
            bool isLargeSize = false;
            if (this.Parent != null)
            {
                if (this.Parent is RibbonMenuItems)
                {
                    if ((this.Parent as RibbonMenuItems).ItemSize == ItemSizesEnum.Large)
                    {
                        isLargeSize = true;
                    }
                    else if (((this.Parent as RibbonMenuItems).ParentMenu != null) &&
                        ((this.Parent as RibbonMenuItems).ParentMenu is RibbonMenuItems) &&
                        ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuItems).ItemSize == ItemSizesEnum.Large)
                    {
                        isLargeSize = true;
                    }
                }
            }

            return isLargeSize;
        }

        private int GetHeightFromParent()
        {
            // If GetSizeFromDpi returns its input unchanged, this gives 22 for a normal row, 44
            // for a large row and 52 for a large row with non-empty helper text.
            int controlHeight = Convert.ToInt32(this.GetSizeFromDpi(22f));
            if (this.isLargeSize())
            {
                controlHeight = Convert.ToInt32(this.GetSizeFromDpi(44f));
                if (this.HelperText != null && this.HelperText != "")
                    controlHeight += GetSizeFromDpiInt(8);
            }

            return controlHeight;
        }

        internal override void SetControlMinimumSize()
        {
            Graphics g = this.CreateGraphics();

            // Width of the image column; large items add an unscaled 10.
            int imgWidth = this.GetSizeFromDpiInt(22);
            SizeF captionSize = new SizeF();
            SizeF helperSize = new SizeF(0, 0);

            if (this.Parent != null)
            {
                if (this.isLargeSize())
                {
                    imgWidth += 10;

                    if (this.Caption != null)
                    {
                        // Large items measure the bold caption within one line plus 5 scaled
                        // pixels and the helper text within two lines plus 5, using the same fonts
                        // that OnPaint draws with.
                        captionSize = WellelinService.GetStringSizeByHeight(g,
                            this.Caption, ControlFontBold, this.OneLineHeight + this.GetSizeFromDpiInt(5), CurrFormat);
                    }

                    if (this.HelperText != null)
                    {
                        helperSize = WellelinService.GetStringSizeByHeight(g,
                            this.HelperText, ControlFont, (this.OneLineHeight * 2) + this.GetSizeFromDpiInt(5), CurrFormat);
                    }
                }
                else
                {
                    captionSize = WellelinService.GetStringSizeByHeight(g,
                        this.Caption, ControlFont, this.OneLineHeight + this.GetSizeFromDpiInt(5), CurrFormat);
                }
            }

            // Example: a caption 100 wide, a scaled interspace of 35 and an image column of 22
            // give 157, above the floor of 82. The next line compares the helper text the same
            // way, so the wider of caption and helper text sets the width.
            int maxWidth = Math.Max(Convert.ToInt32(captionSize.Width) + this.GetSizeFromDpiInt(CaptionLeftInterspace) + imgWidth, 82);
            maxWidth = Math.Max(maxWidth, Convert.ToInt32(helperSize.Width) + this.GetSizeFromDpiInt(CaptionLeftInterspace) + imgWidth);

            // The height does not depend on the measured text; it comes from GetHeightFromParent.
            this.MinimumSize = new Size(maxWidth, this.GetHeightFromParent());

            g.Dispose();
            // Applies the new minimum at once, so every caption or size change also resizes the
            // control.
            SetControlSize();
        }

        /// <summary>
        /// The width is the larger of the control's own minimum and the parent's
        /// MinimumChildControlsWidth, so sibling rows can share one width while the height stays at
        /// the minimum.
        /// </summary>
        internal override void SetControlSize()
        {
            int selectedWidth = 0;
            if (this.Parent != null)
                selectedWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;

            Size ctlMinimumSize = this.MinimumSize;
            selectedWidth = Math.Max(ctlMinimumSize.Width, selectedWidth);

            this.Size = new Size(selectedWidth, this.MinimumSize.Height);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole button white first; the hover highlight and the text are drawn over
            // it.
            SolidBrush brush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(brush, this.DisplayRectangle);

            if (brush != null)
                brush.Dispose();

            // The highlight is drawn only while the pointer is over an enabled button.
            if (IsMouseOver && EnabledState)
            {
                Color colorInterior = Color.FromArgb(254, 228, 134);
                Color colorBorder = Color.FromArgb(243, 207, 85);
                Color colorWhite = Color.FromArgb(255, 255, 255);

                brush = new SolidBrush(colorInterior);
                Rectangle intRect = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
                e.Graphics.FillRectangle(brush, intRect);

                // Height of each gradient band: a 22 pixel row gives 22 / 3.5 = 6.28, rounded to
                // 6.
                int bheight = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);

                // The brush rectangle starts one pixel above the filled band, and the bottom band
                // fades from the interior color down to white.
                Rectangle gradientRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - bheight - 1, this.DisplayRectangle.Width, bheight + 1);
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientRect, colorInterior, colorWhite, LinearGradientMode.Vertical);

                Rectangle gradientRect2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - bheight, this.DisplayRectangle.Width, bheight);
                e.Graphics.FillRectangle(gradientBrush, gradientRect2);
                gradientBrush.Dispose();

                // The top band runs from a lighter color at the top edge down to the interior
                // color.
                gradientRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, bheight + 1);
                gradientBrush = new LinearGradientBrush(gradientRect, Color.FromArgb(254, 240, 185), colorInterior, LinearGradientMode.Vertical);

                Rectangle gradientRect3 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, bheight);
                e.Graphics.FillRectangle(gradientBrush, gradientRect3);

                Pen borderBrush = new Pen(colorBorder, 1);

                // A closed outline with 2 pixel diagonal corners; the ninth point repeats the
                // first to close the shape.
                Point[] ptsBorder = new Point[9];
                ptsBorder[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                ptsBorder[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                ptsBorder[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                ptsBorder[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                ptsBorder[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                ptsBorder[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                ptsBorder[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                ptsBorder[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                ptsBorder[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);

                e.Graphics.DrawLines(borderBrush, ptsBorder);

                borderBrush.Dispose();
                borderBrush = new Pen(colorWhite, 1);

                // A second, white outline is drawn one pixel inside the first.
                ptsBorder = new Point[9];
                ptsBorder[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                ptsBorder[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                ptsBorder[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                ptsBorder[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                ptsBorder[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                ptsBorder[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                ptsBorder[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                ptsBorder[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                ptsBorder[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);

                e.Graphics.DrawLines(borderBrush, ptsBorder);

                if (brush != null)
                    brush.Dispose();
                if (gradientBrush != null)
                    gradientBrush.Dispose();
                if (borderBrush != null)
                    borderBrush.Dispose();
            }

            Rectangle rect = new Rectangle();
            // ImageLeft is the side of the square image, ImageInterspace is the unscaled gap used
            // to place the image and as the right text margin, and CheckBoxInterspace is the
            // unscaled left offset of the check box; all are larger for large items.
            int ImageLeft = 0;
            int ImageInterspace = 0;
            int CheckBoxInterspace = 0;
            if (this.isLargeSize())
            {
                ImageLeft = this.GetSizeFromDpiInt(32);
                ImageInterspace = 7;
                CheckBoxInterspace = 5;
            }
            else
            {
                ImageLeft = this.GetSizeFromDpiInt(16);
                ImageInterspace = 4;
                CheckBoxInterspace = 2;
            }


            int leftSpace = this.GetSizeFromDpiInt(CaptionLeftInterspace);

            // Default caption box: it starts at the scaled left interspace, leaves twice
            // ImageInterspace free on the right and spans the row height.
            Rectangle captionRect = new Rectangle(this.DisplayRectangle.X + leftSpace, this.DisplayRectangle.Y,
                this.DisplayRectangle.Width - leftSpace - ImageInterspace * 2, this.GetHeightFromParent());

            SolidBrush textBrush;
            if (!this.EnabledState)
            {
                textBrush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else
            {
                textBrush = new SolidBrush(Color.FromArgb(59, 59, 59));
            }

            // The helper text branch below sets Near on the shared CurrFormat, so Center is
            // restored before each paint draws its text.
            this.CurrFormat.LineAlignment = StringAlignment.Center;

            // btnSize becomes part of the check box resource names used further down.
            string btnSize = "normal";
            if (this.isLargeSize())
            {
                btnSize = "large";

                // Large items push the text 10 more (scaled) to the right. With helper text, the
                // bold caption sits in a one-line strip at the top and the helper text fills the
                // area under it.
                leftSpace += this.GetSizeFromDpiInt(10);
                if (this.HelperText != null && this.HelperText != "")
                {
                    Rectangle captionRect2 = new Rectangle(this.DisplayRectangle.X + leftSpace, this.DisplayRectangle.Y + 5,
                        this.DisplayRectangle.Width - leftSpace - ImageInterspace * 2, this.ControlFontBold.Height);

                    e.Graphics.DrawString(this.Caption, this.ControlFontBold, textBrush, captionRect2, CurrFormat);

                    Rectangle helperRect = new Rectangle(this.DisplayRectangle.X + leftSpace, this.DisplayRectangle.Y + captionRect2.Bottom + 3,
                        this.DisplayRectangle.Width - leftSpace - ImageInterspace * 2, this.Height - captionRect2.Height - 3);

                    this.CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(this.HelperText, this.ControlFont, textBrush, helperRect, CurrFormat);
                }
                else
                {
                    captionRect = new Rectangle(this.DisplayRectangle.X + leftSpace, this.DisplayRectangle.Y,
                        this.DisplayRectangle.Width - leftSpace - ImageInterspace * 2, this.GetHeightFromParent());

                    e.Graphics.DrawString(this.Caption, this.ControlFontBold, textBrush, captionRect, CurrFormat);
                }
            }
            else
            {
                // For normal rows that are not highlighted, a thin vertical line is drawn 12
                // scaled pixels left of the caption, between the image column and the text.
                if (!IsMouseOver || !EnabledState)
                {
                    Pen borderPen = new Pen(Color.FromArgb(226, 228, 231), 1);
                    Point[] borderLinePoints = new Point[2];
                    borderLinePoints[0] = new Point(captionRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    borderLinePoints[1] = new Point(captionRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                    e.Graphics.DrawLine(borderPen, borderLinePoints[0], borderLinePoints[1]);

                    if (borderPen != null)
                        borderPen.Dispose();
                }
                e.Graphics.DrawString(this.Caption, this.ControlFont, textBrush, captionRect, CurrFormat);
            }

            textBrush.Dispose();

            // The check box is drawn only when the button is both Checked and a ToggleButton;
            // otherwise only the image is drawn, if one is set.
            if (this.Checked && this.ToggleButton)
            {
                Bitmap imgChecked;
                if (!EnabledState)
                {
                    // The suffix "-enabled" is added when EnabledState is false, so a disabled
                    // normal button loads the resource ending "box-normal-enabled.bmp".
                    btnSize += "-enabled";
                }

                btnSize += ".bmp";

                System.Reflection.Assembly myAssembly = Assembly.GetExecutingAssembly();
                Stream myStream;

                // The bitmap is loaded from embedded resources on every paint and disposed after
                // drawing; its magenta pixels become transparent.
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.box-" + btnSize);
                imgChecked = new Bitmap(myStream);
                imgChecked.MakeTransparent(Color.Magenta);

                // The box sits at the scaled check box interspace from the left and is centered
                // vertically at its scaled bitmap size; for example, a row 22 high with a 16 pixel
                // box gives a top of 3 when scaling leaves values unchanged.
                rect = new Rectangle(this.DisplayRectangle.Left + GetSizeFromDpiInt(CheckBoxInterspace), Convert.ToInt32((this.DisplayRectangle.Height - GetSizeFromDpiInt(imgChecked.Height)) / 2), GetSizeFromDpiInt(imgChecked.Width), GetSizeFromDpiInt(imgChecked.Height));
                e.Graphics.DrawImage(imgChecked, rect);
                imgChecked.Dispose();
                if (myStream != null)
                    myStream.Dispose();

                if (this.image != null)
                {
                    // When an image is set, it is drawn as an ImageLeft square centered inside the
                    // box in place of the check mark.
                    rect = new Rectangle(rect.Left + Convert.ToInt32((rect.Width - ImageLeft) / 2), rect.Top + Convert.ToInt32((rect.Height - ImageLeft) / 2), ImageLeft, ImageLeft);

                    if (EnabledState)
                    {
                        e.Graphics.DrawImage(this.image, rect);
                    }
                    else
                    {
                        // Disabled buttons paint a grayscale copy of the image, which is disposed
                        // right after drawing.
                        using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                            e.Graphics.DrawImage(grayImage, rect);
                    }
                }
                else
                {
                    // Without an image, the check mark bitmap is centered inside the box.
                    myAssembly = Assembly.GetExecutingAssembly();

                    myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.checked-" + btnSize);
                    Bitmap imgCheck = new Bitmap(myStream);
                    imgCheck.MakeTransparent(Color.Magenta);

                    Rectangle rect2 = new Rectangle(rect.Left + Convert.ToInt32((rect.Width - GetSizeFromDpiInt(imgCheck.Width)) / 2), rect.Top + Convert.ToInt32((rect.Height - GetSizeFromDpiInt(imgCheck.Height)) / 2), GetSizeFromDpiInt(imgCheck.Width), GetSizeFromDpiInt(imgCheck.Height));
                    e.Graphics.DrawImage(imgCheck, rect2);
                    imgCheck.Dispose();
                    if (myStream != null)
                        myStream.Dispose();
                }
            }
            else if (this.image != null)
            {
                // An unchecked image sits at the scaled ImageInterspace from the left and is
                // centered vertically; for example, a row 22 high with ImageLeft 16 gives a top of
                // 3.
                rect = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageInterspace), Convert.ToInt32((this.DisplayRectangle.Height - ImageLeft) / 2), ImageLeft, ImageLeft);

                if (EnabledState)
                {
                    e.Graphics.DrawImage(this.image, rect);
                }
                else
                {
                    using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                        e.Graphics.DrawImage(grayImage, rect);
                }
            }

            // Base painting runs last, on top of what was drawn here.
            base.OnPaint(e);
        }
        #endregion
    }

    #endregion
}
