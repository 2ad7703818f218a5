/*
 * A toggle item for a menu group in the designer that paints a caption, optional helper text, an
 * image and a checked box, with a highlight on hover. Sizing takes two steps.
 * SetControlMinimumSize measures the text against the group's ItemSize and stores a minimum, then
 * SetControlSize widens the control to the parent's MinimumChildControlsWidth. GetHeightFromParent
 * gives the height for both sizing and painting. OnPaint reads ParentGroup.ItemSize, so
 * ParentGroup must be set before the first paint, either by the constructor argument or from
 * Parent in SetControlMinimumSize. The control owns its bold font and frees it in Dispose.
 */
using System;
using System.Drawing;
using System.IO;

namespace ObroVik.Design.WellelinDesigner
{
	/// <summary>
	/// Summary description for WellelinMenuToggleButton.
	/// </summary>
	public class WellelinMenuToggleButton : WellelinControl
	{
		/// <summary>
		/// The group whose ItemSize picks the normal or large layout. It is set in the constructor
		/// and replaced from Parent whenever SetControlMinimumSize runs with a parent.
		/// </summary>
		internal WellelinMenuGroup ParentGroup;
        /// <summary>
        /// Bold variant of ControlFont, used for captions in the large layout.
        /// </summary>
        private Font ControlFontBold;

		/// <summary>
		/// Adds the four menu item types to DragAndDropShuffles and WellelinMenuGroup as the only
		/// type in DragAndDropParents.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists()
		{
			this.DragAndDropShuffles.Add(typeof(WellelinMenuButton));			
			this.DragAndDropShuffles.Add(typeof(WellelinSubMenu));	
			this.DragAndDropShuffles.Add(typeof(WellelinMenuCheckBox));
			this.DragAndDropShuffles.Add(typeof(WellelinMenuToggleButton));
			this.DragAndDropParents.Add(typeof(WellelinMenuGroup));
		}
        public WellelinMenuToggleButton(WellelinView ParentView, WellelinMenuGroup parentGroup)
        {
            this.ParentWellelinView = ParentView;
            this.ParentGroup = parentGroup;
            this.MinimumSize = new Size(0, 0);
            // Stored unscaled and passed through GetSizeFromDpiInt wherever it is used, which
            // leaves room at the left for the box or image.
            this.CaptionLeftInterspace = 35;
            this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f));
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            this.CurrFormat.Trimming = StringTrimming.Word;
            this.ControlFontBold = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f), FontStyle.Bold);
            this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;
            this.HelperTextAllowed = true;
            this.CheckedStateAllowed = true;
            this.AllowedCloseMenuIfSelected = false;
            this.EnabledStateAllowed = true;
            // Parent is still null here, so nothing is measured. If the DPI helpers return their
            // argument unchanged, the width comes out as max(35 + 22, 82) = 82 and the height
            // comes from the passed group.
            this.SetControlMinimumSize();
        }
        /// <summary>
        /// The font is nulled after disposal so that a second Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.ControlFontBold != null)
            {
                this.ControlFontBold.Dispose();
                this.ControlFontBold = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The height is a scaled 22, or a scaled 44 when the group is large. In the large case, 8
        /// more pixels are added when helper text is non-empty, for example 44 + 8 = 52 with
        /// unchanged scaling.
        /// </summary>
        private int GetHeightFromParent()
        {
            int result = Convert.ToInt32(this.GetSizeFromDpi(22));
            if ((this.ParentGroup != null) && (this.ParentGroup.ItemSize == ItemSizesEnum.Large))
            {
                result = Convert.ToInt32(this.GetSizeFromDpi(44));
                if ((this.HelperText != null) && (this.HelperText != ""))
                {
                    // Added after scaling, so these 8 pixels do not follow DPI.
                    result += 8;
                }
            }
            return result;
        }
		internal override void SetControlMinimumSize()
		{
			Graphics currGr = this.CreateGraphics();
			int intervalW = this.GetSizeFromDpiInt(22);
			SizeF size1 = new SizeF();
			SizeF size2 = new SizeF(0, 0);

			if (this.Parent != null)
			{
                // The cast result is dereferenced right away, so this path expects the parent to
                // be a WellelinMenuGroup.
                this.ParentGroup = this.Parent as WellelinMenuGroup;
                // In the large layout the caption is measured in bold within one line plus 5
                // pixels, and the helper text within two lines plus 5. The extra 10 on the
                // interval is unscaled.
                if (this.ParentGroup.ItemSize == ItemSizesEnum.Large)
                {
                    intervalW += 10;
                    if (this.Caption != null)
                    {
                        size1 = WellelinService.GetStringSizeByHeight(currGr, this.Caption, this.ControlFontBold, this.OneLineHeight + this.GetSizeFromDpiInt(5), this.CurrFormat);
                    }
                    if (this.HelperText != null)
                    {
                        size2 = WellelinService.GetStringSizeByHeight(currGr, this.HelperText, this.ControlFont, (this.OneLineHeight * 2) + this.GetSizeFromDpiInt(5), this.CurrFormat);
                    }
                }
                else
                {
                    // In the normal layout only the caption is measured, in the regular font, and
                    // the helper text has no effect on width.
                    size1 = WellelinService.GetStringSizeByHeight(currGr, this.Caption, this.ControlFont, this.OneLineHeight + this.GetSizeFromDpiInt(5), this.CurrFormat);
                }
            }
            // The width is the larger of the caption-based width and a scaled 82, then widened
            // again if the helper text needs more. For a large item with caption 60 and helper 120
            // at unchanged scaling: max(60 + 35 + 32, 82) = 127, then max(127, 120 + 35 + 32) =
            // 187. Without a parent both sizes are zero.
            int currW = Math.Max(Convert.ToInt32(size1.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace) + intervalW, this.GetSizeFromDpiInt(82));
            currW = Math.Max(currW, Convert.ToInt32(size2.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace) + intervalW);
            
			this.MinimumSize = new Size(currW, this.GetHeightFromParent());
			currGr.Dispose();

			// Chains into SetControlSize so the actual size follows the new minimum at once.
			this.SetControlSize();
		}
		/// <summary>
		/// The width is the larger of the own minimum and the parent's MinimumChildControlsWidth,
		/// for example 127 and 150 give 150. The height is always the minimum height.
		/// </summary>
		internal override void SetControlSize()
		{
			int currW = 0;
			if (this.Parent != null)
			{
				// The cast result is dereferenced, so a parent that is not a WellelinControl fails
				// here.
				currW = (this.Parent as WellelinControl).MinimumChildControlsWidth;
			}
			Size szMin = this.MinimumSize;
			currW = Math.Max(szMin.Width, currW);
			this.Size = new Size(currW, this.MinimumSize.Height);
			// Repaints at the new size.
			this.Invalidate();
		}

		/// <summary>
		/// Painting goes in order: white background, the hover highlight when the mouse is over an
		/// enabled control, the text, then the box and image.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			SolidBrush bgr = new SolidBrush(Color.White);
			e.Graphics.FillRectangle(bgr, this.DisplayRectangle);
			if (bgr != null) bgr.Dispose();
            
            if (this.IsMouseOver && this.EnabledState)
			{
				Color col1 = Color.FromArgb(254, 228, 134);
				Color colBorder1 = Color.FromArgb(243, 207, 85);
				Color colBorder2 = Color.FromArgb(255, 255, 255);

				SolidBrush bg = new SolidBrush(col1);
				// The solid fill is inset 2 pixels on every side, inside the outlines drawn below.
				Rectangle recBg = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
				e.Graphics.FillRectangle(bg, recBg);

				// The gradient bands are a 3.5th of the height, for example 22 / 3.5 = 6.29, which
				// rounds to 6. The brush rectangle is one pixel taller than the rectangle it
				// fills.
				int gradHeight = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);
                Rectangle recBorder = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - gradHeight - 1, this.DisplayRectangle.Width, gradHeight + 1);
                System.Drawing.Drawing2D.LinearGradientBrush borderBrush = new System.Drawing.Drawing2D.LinearGradientBrush(recBorder, col1, colBorder2, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                Rectangle recBorder2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - gradHeight, this.DisplayRectangle.Width, gradHeight);
                e.Graphics.FillRectangle(borderBrush, recBorder2);

                // The top band blends from a separate top colour into the fill colour, mirroring
                // the bottom band.
                recBorder = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, gradHeight + 1);
                borderBrush.Dispose();
                borderBrush = new System.Drawing.Drawing2D.LinearGradientBrush(recBorder, Color.FromArgb(254, 240, 185), col1, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                Rectangle recBorder3 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, gradHeight);
                e.Graphics.FillRectangle(borderBrush, recBorder3);

                Pen colPenStyle = new Pen(colBorder1, 1);
                // The nine points trace an outline with 2-pixel cut corners, and the last point
                // repeats the first to close the shape.
                Point[] pointsBackgroundBorder1 = new Point[9];
                pointsBackgroundBorder1[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                pointsBackgroundBorder1[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                pointsBackgroundBorder1[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                pointsBackgroundBorder1[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                pointsBackgroundBorder1[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                pointsBackgroundBorder1[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                pointsBackgroundBorder1[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                pointsBackgroundBorder1[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                pointsBackgroundBorder1[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                e.Graphics.DrawLines(colPenStyle, pointsBackgroundBorder1);

                colPenStyle.Dispose();
                colPenStyle = new Pen(colBorder2, 1);
                // A second outline in colBorder2, one pixel inside the first.
                Point[] pointsBackgroundBorder2 = new Point[9];
                pointsBackgroundBorder2[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                pointsBackgroundBorder2[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                pointsBackgroundBorder2[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                pointsBackgroundBorder2[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                pointsBackgroundBorder2[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                pointsBackgroundBorder2[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                pointsBackgroundBorder2[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                pointsBackgroundBorder2[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                pointsBackgroundBorder2[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                e.Graphics.DrawLines(colPenStyle, pointsBackgroundBorder2);

                if (bg != null) bg.Dispose();
                if (borderBrush != null) borderBrush.Dispose();
                if (colPenStyle != null) colPenStyle.Dispose();
			}

			Rectangle recText = new Rectangle();
			Rectangle recImageBorder = new Rectangle();
			int intervalW;
			int currImageW2, currImageH, imageBorderW;
			// Large items use a 32-pixel scaled image and normal items a 16-pixel one. currImageH
			// is used unscaled as the image's left offset and, doubled, as the text's right
			// margin. imageBorderW is scaled and offsets the checked box from the left.
			if (ParentGroup.ItemSize == ItemSizesEnum.Large)
			{
				currImageW2 = this.GetSizeFromDpiInt(32);
				currImageH = 7;
				imageBorderW = 3;
			}
			else
			{
				currImageW2 = this.GetSizeFromDpiInt(16);
				currImageH = 4;
				imageBorderW = 1;
			}

            // CaptionLeftInterspace is stored unscaled and scaled here, as in
            // SetControlMinimumSize.
            intervalW = this.GetSizeFromDpiInt(this.CaptionLeftInterspace);

            // Default text band for a normal item: at width 120 with unchanged scaling it starts
            // at 35 and is 120 - 35 - 8 = 77 wide.
            recText = new Rectangle(this.DisplayRectangle.X + intervalW, this.DisplayRectangle.Y, this.DisplayRectangle.Width - intervalW - (currImageH * 2), this.GetHeightFromParent());
            SolidBrush colText;
				
			if (!this.EnabledState)
			{
				colText = new SolidBrush(WellelinService.NotEnabledColor);
			}
			else
			{
				colText = new SolidBrush(Color.FromArgb(59, 59, 59));
			}
			
			// CurrFormat is shared and the helper-text branch switches it to Near, so it is reset
			// to Center on every paint.
			this.CurrFormat.LineAlignment = StringAlignment.Center;
			// Builds the resource suffix: "normal" or "large", then "-enabled" when the control is
			// disabled, then ".bmp".
			string currExt = "normal";

			if (ParentGroup.ItemSize == ItemSizesEnum.Large)
			{
				currExt = "large";
				// Large items shift their text a further scaled 10 pixels right.
				intervalW += this.GetSizeFromDpiInt(10);

				if ((this.HelperText != null) && (this.HelperText != ""))
				{
					// The caption goes in a band one bold line high starting 5 pixels down. The
					// helper text begins 3 pixels below that band and fills the rest of the
					// height.
					recText = new Rectangle(this.DisplayRectangle.X + intervalW, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - intervalW - (currImageH * 2), this.ControlFontBold.Height);
					e.Graphics.DrawString(this.Caption, this.ControlFontBold, colText, recText, this.CurrFormat);

					recText = new Rectangle(this.DisplayRectangle.X + intervalW, this.DisplayRectangle.Y + recText.Bottom + 3, this.DisplayRectangle.Width - intervalW - (currImageH * 2), this.Height - recText.Height - 3);
					this.CurrFormat.LineAlignment = StringAlignment.Near;
					e.Graphics.DrawString(this.HelperText, this.ControlFont, colText, recText, this.CurrFormat);
				}
				else
				{
					recText = new Rectangle(this.DisplayRectangle.X + intervalW, this.DisplayRectangle.Y, this.DisplayRectangle.Width - intervalW - (currImageH * 2), this.GetHeightFromParent());
					e.Graphics.DrawString(this.Caption, this.ControlFontBold, colText, recText, this.CurrFormat);
				}
			}
			else
			{
				// The separator line sits a scaled 12 pixels left of the text, at 35 - 12 = 23
				// with unchanged scaling, and is hidden while the hover highlight is shown.
				if (!IsMouseOver || !EnabledState)
				{
					// Draw border
					Pen colPenStyle = new Pen(Color.FromArgb(226, 228, 231), 1);
					Point[] pointsBackgroundBorder1 = new Point[2];
					pointsBackgroundBorder1[0] = new Point(recText.Left - this.GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
					pointsBackgroundBorder1[1] = new Point(recText.Left - this.GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
					e.Graphics.DrawLine(colPenStyle, pointsBackgroundBorder1[0], pointsBackgroundBorder1[1]);
					if (colPenStyle != null) colPenStyle.Dispose();
				}
				e.Graphics.DrawString(this.Caption, this.ControlFont, colText, recText, this.CurrFormat);
			}

			// The same brush serves every DrawString call above, so it is released only after all
			// text is drawn.
			if (colText != null) colText.Dispose();

			// When checked, a box bitmap is loaded from the embedded resources, magenta is made
			// transparent, and the box is drawn a scaled imageBorderW from the left and centred
			// vertically. Inside it goes either the control's image or a check-mark bitmap.
			if (this.Checked)
			{
				if (!EnabledState) currExt += "-enabled";
				currExt += ".bmp";
				System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

                Stream resStreamImgBack;
                // For example, a large disabled item loads
                // "…WellelinMenuCheckBox.box-large-enabled.bmp".
                resStreamImgBack = asm.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.box-" + currExt);
                Bitmap backImg = new Bitmap(resStreamImgBack);
                backImg.MakeTransparent(Color.Magenta);
                recImageBorder = new Rectangle(this.DisplayRectangle.Left + this.GetSizeFromDpiInt(imageBorderW), Convert.ToInt32((this.DisplayRectangle.Height - this.GetSizeFromDpiInt(backImg.Height)) / 2), this.GetSizeFromDpiInt(backImg.Width), this.GetSizeFromDpiInt(backImg.Height));
                e.Graphics.DrawImage(backImg, recImageBorder);
                backImg.Dispose();
                resStreamImgBack.Dispose();

                if (image != null)
                {
                    if (this.ParentGroup.ItemSize == ItemSizesEnum.Large)
                    {
                        imageBorderW++;
                    }
                    // Centres the image in the box with integer division, for example a 40-wide
                    // box and a 32-wide image give an offset of 4.
                    recImageBorder = new Rectangle(recImageBorder.Left + Convert.ToInt32((recImageBorder.Width - currImageW2) / 2), recImageBorder.Top + Convert.ToInt32((recImageBorder.Height - currImageW2) / 2), currImageW2, currImageW2);
                    if (this.EnabledState)
                    {
                        e.Graphics.DrawImage(image, recImageBorder);
                    }
                    else
                    {
                        // A disabled item draws a grayscale copy, which the using block disposes
                        // once it is drawn.
                        using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                            e.Graphics.DrawImage(grayImage, recImageBorder);
                    }
                }
                else
                {
                    // With no image, a check-mark bitmap with the same suffix is centred in the
                    // box.
                    resStreamImgBack = asm.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.checked-" + currExt);
                    Bitmap checkImg = new Bitmap(resStreamImgBack);
                    checkImg.MakeTransparent(Color.Magenta);
                    Rectangle recImageChecked = new Rectangle(recImageBorder.Left + Convert.ToInt32((recImageBorder.Width - this.GetSizeFromDpiInt(checkImg.Width)) / 2), recImageBorder.Top + Convert.ToInt32((recImageBorder.Height - this.GetSizeFromDpiInt(checkImg.Height)) / 2), this.GetSizeFromDpiInt(checkImg.Width), this.GetSizeFromDpiInt(checkImg.Height));
                    e.Graphics.DrawImage(checkImg, recImageChecked);
                    if (checkImg != null) checkImg.Dispose();
                    resStreamImgBack.Dispose();
                }
			}
			else
			{
                // When unchecked, only the image is drawn, currImageH pixels from the left and
                // centred vertically. With no image nothing is drawn here.
                if (image != null)
                {
                    recImageBorder = new Rectangle(this.DisplayRectangle.X + currImageH, (this.DisplayRectangle.Height - currImageW2) / 2, currImageW2, currImageW2);

                    if (EnabledState)
                    {
                        e.Graphics.DrawImage(image, recImageBorder);
                    }
                    else
                    {
                        using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                            e.Graphics.DrawImage(grayImage, recImageBorder);
                    }
                }
			}

			base.OnPaint (e);
		}
	}
}
