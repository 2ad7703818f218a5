/*
 * A menu button for an office-menu designer surface that sizes itself from its caption, helper
 * text and container, and paints its own hover background, caption, image and toggle check box.
 * The private isLargeSize and isFontBold checks look at the parent RibbonOfficeMenuItems and its
 * ParentMenu, and their answers drive sizing, font choice and layout alike. SetControlMinimumSize
 * measures the text and ends by calling SetControlSize, which widens the button to the parent's
 * MinimumChildControlsWidth, so the minimum is always settled before the final size. OnPaint
 * reruns the same parent checks on every paint, so the drawing follows the container without
 * cached layout state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Both fonts and the shared CurrFormat are created in the constructor. The bold font is held
    /// only by this class and released in Dispose.
    /// </summary>
    public class RibbonOfficeMenuButton : WellelinControl
    {
        #region Control Specific Common Methods

        /// <summary>
        /// Fills the two type lists the base class declares. Five menu control types, this one
        /// included, go into DragAndDropShuffles. RibbonOfficeMenuItems is the only entry in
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

        #endregion

        /// <summary>
        /// Bold variant of the caption font. It is used for large captions and for measuring them,
        /// and isFontBold decides when it is drawn.
        /// </summary>
        private Font ControlFontBold;
        /// <summary>
        /// Backing field for ToggleButton. The check box is painted only when this and Checked are
        /// both true.
        /// </summary>
        private bool toggleButton;

        #region Control's Properties

        public bool ToggleButton
        {
            get { return toggleButton; }
            set
            {
                // Assigning the current value returns without invalidating, so a redundant set
                // causes no repaint.
                if (toggleButton == value)
                {
                    return;
                }
                toggleButton = value;
                this.Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// The button hangs off an office menu view rather than a ribbon, so both other parent
        /// views are cleared and only ParentOfficeMenuView is kept.
        /// </summary>
        public RibbonOfficeMenuButton(RibbonOfficeMenuView ParentView)
        {
            ParentWellelinView = null;
            ParentRibbonView = null;
            ParentOfficeMenuView = ParentView;
            
            MinimumSize = new Size(0, 0);
            // Left gutter for the image or check box, in unscaled units. SetControlMinimumSize and
            // OnPaint both pass it through GetSizeFromDpiInt before using it.
            CaptionLeftInterspace = 35;
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;
            ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);
     
            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = true;
            CheckedStateAllowed = true;
            // If Parent is not yet set, no text is measured. The width is then the larger of 82
            // and the scaled gutter plus 22 scaled, and the height is the normal 22 scaled.
            SetControlMinimumSize();
        }

        protected override void Dispose(bool disposing)
        {
            // The field is nulled after disposal, so a repeated Dispose call skips it.
            if (ControlFontBold != null)
            {
                ControlFontBold.Dispose();
                ControlFontBold = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true except when the parent is a RibbonOfficeMenuItems whose ParentMenu is a
        /// RibbonOfficeMenuView. Items in that container get the regular font, while buttons in any
        /// other container, or with no parent, are treated as bold.
        /// </summary>
        private bool isFontBold()
        {
            bool res = true;
            if (Parent != null)
            {
                RibbonOfficeMenuItems MyItem = Parent as RibbonOfficeMenuItems;
                if (MyItem != null && MyItem.ParentMenu != null && MyItem.ParentMenu as RibbonOfficeMenuView != null)
                {
                    res = false;
                }
            }
            return (res);
        }

        /// <summary>
        /// The button is large when the parent RibbonOfficeMenuItems has ItemSize Large. It is also
        /// large when that container's ParentMenu is a Large RibbonOfficeMenuItems or any
        /// RibbonOfficeMenuView. A button whose parent is missing or is not a RibbonOfficeMenuItems
        /// is never large. For example, a Small container nested under another Small container
        /// gives false.
        /// </summary>
        private bool isLargeSize()
        {
            bool res = false;
            if (Parent != null)
            {
                RibbonOfficeMenuItems MyItem = Parent as RibbonOfficeMenuItems;
                if (MyItem != null)
                {
                    if (MyItem.ItemSize == ItemSizesEnum.Large)
                    {
                        res = true;
                    }
                    else
                    {
                        if (MyItem.ParentMenu != null)
                        {
                            if (MyItem.ParentMenu as RibbonOfficeMenuItems != null && (MyItem.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large)
                            {
                                res = true;
                            }
                            if ((MyItem.ParentMenu as RibbonOfficeMenuView) != null)
                            {
                                res = true;
                            }
                        }
                    }
                }
            }
            return (res);
        }

        /// <summary>
        /// Height is 22 scaled for normal buttons and 44 scaled for large ones. Another 8 scaled
        /// are added when a large button shows non-empty helper text under a bold caption, matching
        /// the two-part layout OnPaint uses in that case.
        /// </summary>
        private int GetHeightFromParent()
        {
            int MyHeight = Convert.ToInt32(GetSizeFromDpi(22));
            if (isLargeSize())
            {
                MyHeight = Convert.ToInt32(GetSizeFromDpi(44));
                if (HelperText != null && HelperText != "" && isFontBold())
                {
                    MyHeight += GetSizeFromDpiInt(8);
                }
            }
            return (MyHeight);
        }

        /// <summary>
        /// In large mode the caption is measured with the bold font, and otherwise with the regular
        /// font, each fitted to one line plus 5 scaled pixels. Helper text is measured over two
        /// lines, only for large bold buttons. The local height gains an unscaled 10 in large mode
        /// and is used only in the width sum.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            Graphics MyGraphics = this.CreateGraphics();
            int height = GetSizeFromDpiInt(22);
            SizeF r;
            r = new SizeF();
            SizeF helpR = new SizeF(0, 0);
            if (Parent != null)
            {
                if (isLargeSize())
                {
                    height += 10;
                    if (Caption != null)
                    {
                        r = WellelinService.GetStringSizeByHeight(MyGraphics, Caption, ControlFontBold, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    }
                    if ((HelperText != null)&& isFontBold())
                    {
                        helpR = WellelinService.GetStringSizeByHeight(MyGraphics, HelperText, ControlFont, OneLineHeight * 2 + GetSizeFromDpiInt(5), CurrFormat);
                    }
                }
                else
                {
                    r = WellelinService.GetStringSizeByHeight(MyGraphics, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                }
            }
            // Example: with a scaled gutter of 35, a height of 22 and a 20-pixel caption, max(20 +
            // 35 + 22, 82) gives 82. A 60-pixel caption gives 117. Wider helper text can raise
            // this on the next line.
            int width = Math.Max(Convert.ToInt32(r.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + height, 82);
            width = Math.Max(width, Convert.ToInt32(helpR.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + height);
            // The height comes from GetHeightFromParent, not from the local height used in the
            // width sum.
            MinimumSize = new Size(width, GetHeightFromParent());
            MyGraphics.Dispose();
            // Applies the new minimum at once, so the actual size never lags behind the minimum
            // computed here.
            this.SetControlSize();
        }

        /// <summary>
        /// The final width is the larger of this button's own minimum and the parent's
        /// MinimumChildControlsWidth. The height is always the minimum height. For example, a
        /// minimum of 90 under a parent reporting 140 gives a button 140 wide.
        /// </summary>
        internal override void SetControlSize()
        {
            int width = 0;
            if (this.Parent != null)
            {
                // Takes the parent's widest-child width so all buttons in one menu line up to the
                // same width. The cast assumes the parent is a WellelinControl.
                width = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }
            Size s = MinimumSize;
            width = Math.Max(s.Width, width);
            this.Size = new Size(width, MinimumSize.Height);
            this.Invalidate();
        }

        /// <summary>
        /// Layers are painted in order, each over the one before it: a white fill, the hover
        /// background, the text, and then the check box or image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush myBrush = new SolidBrush(System.Drawing.Color.White);
            e.Graphics.FillRectangle(myBrush, this.DisplayRectangle);
            if (myBrush != null)
            {
                myBrush.Dispose();
            }
            SolidBrush MyBrush;
            System.Reflection.Assembly myAssembly = null;
            System.IO.Stream myStream = null;
            string BackGroundType;

            // The hover background is drawn only when the mouse is over an enabled button.
            // isLargeSize picks between the normal and large bitmap sets.
            if (IsMouseOver && EnabledState)
            {
                BackGroundType = "normal.bmp";
                if (isLargeSize())
                {
                    BackGroundType = "large.bmp";
                }
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.left-" + BackGroundType);
                Bitmap myBitmap = new Bitmap(myStream);
                // The left and right edge bitmaps keep their scaled natural width and stretch to
                // full height. The centre bitmap fills the width left between them, so only the
                // centre stretches as the button widens.
                Rectangle LeftRectangle = new Rectangle(DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(myBitmap.Size.Width), this.DisplayRectangle.Height);
                e.Graphics.DrawImage(myBitmap, LeftRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap.Dispose();
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.right-" + BackGroundType);
                Bitmap myBitmap2 = new Bitmap(myStream);
                Rectangle RightRectangle = new Rectangle(DisplayRectangle.Right - GetSizeFromDpiInt(myBitmap2.Size.Width), this.DisplayRectangle.Top, GetSizeFromDpiInt(myBitmap2.Size.Width), this.DisplayRectangle.Height);
                e.Graphics.DrawImage(myBitmap2, RightRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap2.Dispose();
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.center-" + BackGroundType);
                Bitmap myBitmap3 = new Bitmap(myStream);
                Rectangle CentreRectangle = new Rectangle(LeftRectangle.Right, this.DisplayRectangle.Top, this.DisplayRectangle.Width - LeftRectangle.Width - RightRectangle.Width, this.DisplayRectangle.Height);
                e.Graphics.DrawImage(myBitmap3, CentreRectangle);
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                myBitmap3.Dispose();
            }
            Rectangle ImageRectangle = new Rectangle();
            int ImageSize = 0;
            int offsetImageR = 0;
            int offsetImageL = 0;
            // Large buttons use a 32-scaled image with offsets 7 and 5, and normal buttons a
            // 16-scaled image with offsets 4 and 2. offsetImageR also trims twice its value from
            // the caption width.
            if (isLargeSize())
            {
                ImageSize = GetSizeFromDpiInt(32);
                offsetImageR = 7;
                offsetImageL = 5;
            }
            else
            {
                ImageSize = GetSizeFromDpiInt(16);
                offsetImageR = 4;
                offsetImageL = 2;
            }
            // The gutter is DPI-scaled here, as it is in SetControlMinimumSize.
            int CaptionOffset = GetSizeFromDpiInt(CaptionLeftInterspace);
            // This is the default caption box, starting after the gutter and spanning the row
            // height. The large branch below replaces it.
            Rectangle CaptionRectangle = new Rectangle(DisplayRectangle.X + CaptionOffset, this.DisplayRectangle.Y, this.DisplayRectangle.Width - CaptionOffset - offsetImageR * 2, GetHeightFromParent());
            if (!EnabledState)
            {
                MyBrush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else
            {
                MyBrush = new SolidBrush(Color.FromArgb(0, 21, 110));
            }
            CurrFormat.LineAlignment = StringAlignment.Center;
            // From here BackGroundType is reused as the resource suffix for the check-box bitmaps
            // painted further down.
            BackGroundType = "normal";
            if (isLargeSize())
            {
                BackGroundType = "large";
                // Large buttons push the caption 10 scaled pixels further right than the gutter
                // alone.
                CaptionOffset += GetSizeFromDpiInt(10);
                if (HelperText != null && HelperText != "" && isFontBold())
                {
                    // Bold caption in a one-line strip near the top, with the helper text
                    // beneath it top-aligned. This changes the shared CurrFormat, which is reset
                    // to Center on the next paint.
                    CaptionRectangle = new Rectangle(DisplayRectangle.X + CaptionOffset, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - CaptionOffset - offsetImageR * 2, ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, MyBrush, CaptionRectangle, CurrFormat);
                    // The helper text box starts 3 pixels below the caption strip and takes the
                    // rest of the control's height.
                    Rectangle CaptionRectangle2 = new Rectangle(DisplayRectangle.X + CaptionOffset, this.DisplayRectangle.Y + CaptionRectangle.Bottom + 3, this.DisplayRectangle.Width - CaptionOffset - offsetImageR * 2, this.Height - CaptionRectangle.Height - 3);
                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(HelperText, ControlFont, MyBrush, CaptionRectangle2, CurrFormat);
                }
                else
                {
                    CaptionRectangle = new Rectangle(DisplayRectangle.X + CaptionOffset, this.DisplayRectangle.Y, this.DisplayRectangle.Width - CaptionOffset - offsetImageR * 2, GetHeightFromParent());
                    // Without helper text, a large caption is centred vertically over the full row
                    // height, in bold or regular as isFontBold decides.
                    if (isFontBold())
                    {
                        e.Graphics.DrawString(Caption, ControlFontBold, MyBrush, CaptionRectangle, CurrFormat);
                    }
                    else
                    {
                        e.Graphics.DrawString(Caption, ControlFont, MyBrush, CaptionRectangle, CurrFormat);
                    }
                }
            }
            else
            {
                // Normal buttons that are not hovered, or are disabled, show a grey vertical
                // separator 12 scaled pixels left of the caption, with a shaded gutter to its
                // left. A hovered enabled button skips this and keeps the hover bitmaps.
                if (!IsMouseOver || !EnabledState)
                {
                    Pen MyPen2 = new Pen(System.Drawing.Color.FromArgb(197, 197, 197), 1);
                    Point[] p = new Point[2];
                    p[0] = new Point(CaptionRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    p[1] = new Point(CaptionRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                    e.Graphics.DrawLine(MyPen2, p[0], p[1]);
                    if (MyPen2 != null)
                    {
                        MyPen2.Dispose();
                    }
                    Rectangle CaptionRectangle2 = new Rectangle(DisplayRectangle.X, this.DisplayRectangle.Y, CaptionRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Height);
                    SolidBrush myBrush2 = new SolidBrush(System.Drawing.Color.FromArgb(233, 238, 238));
                    e.Graphics.FillRectangle(myBrush2, CaptionRectangle2);
                    if (myBrush2 != null) 
                    {
                        myBrush2.Dispose();
                    }
                }
                e.Graphics.DrawString(Caption, ControlFont, MyBrush, CaptionRectangle, CurrFormat);
            }
            if (MyBrush != null)
            {
                MyBrush.Dispose();
            }
            // The check box is drawn only for a checked toggle button. A checked button that is
            // not a toggle falls through to the plain image branch. When disabled, the "-enabled"
            // resource variant is used, giving box-large-enabled.bmp for a large disabled button.
            if (Checked && ToggleButton)
            {
                if (!EnabledState) 
                {
                    BackGroundType += "-enabled";
                }
                BackGroundType += ".bmp";
                myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuCheckBox.box-" + BackGroundType);
                Bitmap CheckMas = new Bitmap(myStream);
                // Magenta pixels become transparent, so the background shows through the box
                // bitmap.
                CheckMas.MakeTransparent(System.Drawing.Color.Magenta);
                // The box sits offsetImageL scaled pixels from the left and is centred vertically.
                // For a 44-pixel row and a 20-pixel box, the top is 12.
                ImageRectangle = new Rectangle(DisplayRectangle.Left + GetSizeFromDpiInt(offsetImageL), System.Convert.ToInt32((this.DisplayRectangle.Height - GetSizeFromDpiInt(CheckMas.Height)) / 2), GetSizeFromDpiInt(CheckMas.Width), GetSizeFromDpiInt(CheckMas.Height));
                e.Graphics.DrawImage(CheckMas, ImageRectangle);
                CheckMas.Dispose();
                if (myStream != null)
                {
                    myStream.Dispose();
                }
                // With an image, the image is centred inside the box in place of the check mark.
                // Without one, the checked bitmap is centred there instead.
                if (image != null)
                {
                    ImageRectangle = new Rectangle(ImageRectangle.Left + Convert.ToInt32((ImageRectangle.Width - ImageSize) / 2), ImageRectangle.Top + Convert.ToInt32((ImageRectangle.Height - ImageSize) / 2), ImageSize, ImageSize);
                    if (EnabledState)
                    {
                        e.Graphics.DrawImage(image, ImageRectangle);
                    }
                    else
                    {
                        using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        {
                            e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                }
                else
                {
                    myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    myStream = myAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuCheckBox.checked-" + BackGroundType);
                    Bitmap CheckBoxChecked = new Bitmap(myStream);
                    CheckBoxChecked.MakeTransparent(System.Drawing.Color.Magenta);
                    Rectangle chRectangle = new Rectangle(ImageRectangle.Left + Convert.ToInt32((ImageRectangle.Width - GetSizeFromDpiInt(CheckBoxChecked.Width)) / 2), ImageRectangle.Top + Convert.ToInt32((ImageRectangle.Height - GetSizeFromDpiInt(CheckBoxChecked.Height)) / 2),  GetSizeFromDpiInt(CheckBoxChecked.Width), GetSizeFromDpiInt(CheckBoxChecked.Height));
                    e.Graphics.DrawImage(CheckBoxChecked, chRectangle);
                    CheckBoxChecked.Dispose();
                    if (myStream != null)
                    {
                        myStream.Dispose();
                    }
                }
            }
            else
                if (image != null)
                {
                    // The image is placed offsetImageR scaled pixels from the left and centred
                    // vertically. A 44-pixel row and a 32-pixel image give a top of 6.
                    ImageRectangle = new Rectangle(DisplayRectangle.X + GetSizeFromDpiInt(offsetImageR), (this.DisplayRectangle.Height - ImageSize) / 2, ImageSize, ImageSize);
                    if (EnabledState)
                    {
                        e.Graphics.DrawImage(image, ImageRectangle);
                    }
                    else
                    {
                        // Disabled buttons draw a greyscale copy, which is disposed right after
                        // drawing.
                        using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        {
                            e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                }
            base.OnPaint(e);
        }
    }
}
