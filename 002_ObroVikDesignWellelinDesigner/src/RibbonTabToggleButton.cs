/*
 * Sizes and paints a ribbon toggle button in either of two layouts, chosen by whether its parent
 * is a RibbonTabMenuSection (popup menu row) or not (ribbon group button). SetControlMinimumSize
 * measures the caption, and in one case the helper text, for the current DisplayMode and stores
 * the result in MinimumSize. It then always calls SetControlSize, which copies that minimum or,
 * inside a menu, takes the width from the parent's MinimumChildControlsWidth. OnPaint uses the
 * same mode and popup split to draw a hover or checked highlight, then the image, caption and
 * helper text. Layout numbers are unscaled pixels that pass through GetSizeFromDpiInt where they
 * are read.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Represents the RibbonTabToggle Button.
    /// </summary>
    public class RibbonTabToggleButton: WellelinControl
    {
        /// <summary>
        /// Base layout values in unscaled pixels; the sizing and painting code below passes each
        /// one it reads through GetSizeFromDpiInt, so changing one shifts both measurement and
        /// drawing together.
        /// </summary>
        internal const int ImageSizeMedium = 16;
        internal const int ImageInterspaceMedium = 3;
        internal const int CaptionRightIndentMedium = 6;
        internal const int HeightMedium = 20;
        internal const int WidthSmall = 22;
        internal const int HeightSmall = 20;
        internal const int ImageSizeLarge = 32;
        internal const int HeightLarge = 69;
        internal const int CaptionIndentLarge = 2;
        internal const int TopImageInterspaceLarge = 5;
        internal const int TopCaptionInterspaceLarge = 38;
        internal const int CaptionIndentMenu = 3;
        internal const int CaptionRightIndentMenu = 10;
        internal const int HeightMenu = 23;
        internal const int ImageSizeMenu16 = 22;
        internal const int ImageSizeMenu32 = 38;
        internal const int ImageTopIndent32 = 6;
        internal const int CaptionIndentMenu32 = 23;
        internal const int CaptionIndentPopupMenu32 = 4;
        internal const int HelperTextIndent = 2;
        internal const int HeightMenu32 = 24;
        internal const int HeightPopupMenu32 = 43;

        /// <summary>
        /// Bold copy of ControlFont, created in the constructor and disposed in Dispose; used only
        /// for the caption in the popup Image32AndCaption layout.
        /// </summary>
        private Font ControlFontBold;

        /// <summary>
        /// Fills the two type lists the base class exposes: the sibling control types in
        /// DragAndDropShuffles, and the two containers in DragAndDropParents, RibbonTabGroup and
        /// RibbonTabMenuSection, whose types IsPopup and OnPaint also test.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonTabButton));
            DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
            DragAndDropShuffles.Add(typeof(RibbonTabGalleryButton));
            DragAndDropShuffles.Add(typeof(RibbonTabTextBox));
            DragAndDropShuffles.Add(typeof(RibbonTabCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonTabLabel));
            DragAndDropShuffles.Add(typeof(RibbonTabSpinner));
            DragAndDropShuffles.Add(typeof(RibbonTabColorPicker));
            DragAndDropShuffles.Add(typeof(RibbonTabInsertTable));
            DragAndDropShuffles.Add(typeof(RibbonTabSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabMRUSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            DragAndDropShuffles.Add(typeof(RibbonTabDropDown));
            DragAndDropShuffles.Add(typeof(RibbonTabComboBox));
            DragAndDropShuffles.Add(typeof(RibbonTabGallery));

            DragAndDropParents.Add(typeof(RibbonTabGroup));
            DragAndDropParents.Add(typeof(RibbonTabMenuSection));
        }

        /// <summary>
        /// True only when the direct parent is a RibbonTabMenuSection; a null parent or any other
        /// container selects the ribbon-group layout in sizing and painting.
        /// </summary>
        private bool IsPopup()
        {
            if (Parent != null && Parent is RibbonTabMenuSection)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonTabToggleButton"/> class with the specified configuration instance. 
        /// </summary>
        /// <param name="ParentView">RibbonTabView instance. </param>
        public RibbonTabToggleButton(RibbonTabView ParentView)
        {
            // The view must be set before painting, because OnPaint maps the view's
            // BottomRectangle into this control's coordinates for the gradient background.
            this.ParentRibbonTabView = ParentView;
            this.MinimumSize = new Size(0, 0);
            this.ControlFont = new Font("Segoe UI", 8);
            // The bold font is derived from ControlFont, so it has to be created after ControlFont
            // is assigned.
            this.ControlFontBold = new Font(ControlFont, FontStyle.Bold);
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Near;
            // CurrFormat is near-aligned with word trimming; it is shared by the two-line label
            // measurement and the popup caption and helper text measurement and drawing.
            this.CurrFormat.Trimming = StringTrimming.Word;
            // One text line is taken as 15 pixels; the large ribbon layout allows two of these, so
            // 30 pixels, for the caption.
            this.OneLineHeight = 15;
            this.AllowedCloseMenuIfSelected = false;
            this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;
            this.HelperTextAllowed = true;
            this.CheckedStateAllowed = true;
            // Measures the defaults set above and, through SetControlSize, gives the control its
            // first size.
            this.SetControlMinimumSize();
            if (this.Parent != null)
                ((WellelinControl)this.Parent).WellelinRecalcControls();
        }

        /// <summary>
        /// Releases the bold font this class owns, then lets the base class dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ControlFontBold != null)
                ControlFontBold.Dispose();
            // Nulling the field makes a second Dispose call skip the font instead of disposing it
            // again.
            ControlFontBold = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Popup row height: HeightMenu (23 unscaled) normally, or HeightPopupMenu32 (43) when the
        /// parent menu section, not this control, is in Image32AndCaption mode.
        /// </summary>
        private int GetHeightFromParent()
        {
            var Height = GetSizeFromDpiInt(HeightMenu);
            if (IsPopup() && Parent != null && ((WellelinControl)Parent).DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                Height = GetSizeFromDpiInt(HeightPopupMenu32);
            return Height;
        }

        /// <summary>
        /// Computes MinimumSize from the caption and current mode, then calls SetControlSize; a
        /// DisplayMode with no branch below leaves MinimumSize as it was.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            Graphics g = CreateGraphics();
            if (!IsPopup())
            {
                if (DisplayMode == RibbonTabDisplayMode.Image16Only)
                {
                    // Icon-only button has a fixed size, 22 by 20 unscaled, with no text measured.
                    this.MinimumSize = new Size(GetSizeFromDpiInt(WidthSmall), GetSizeFromDpiInt(HeightMedium));
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                {
                    int ImageSize = GetSizeFromDpiInt(ImageSizeMedium);

                    // Measured without a width limit, so the result is the single-line width,
                    // matching the NoWrap drawing in OnPaint.
                    SizeF size = g.MeasureString(this.Caption, this.ControlFont);
                    // Width is caption + 1 + image 16 + gap 3 + right margin 6; if scaling returns
                    // its input, a caption measuring 40.4 rounds to 40 and gives 66.
                    int Width = Convert.ToInt32(size.Width) + 1 + ImageSize + GetSizeFromDpiInt(ImageInterspaceMedium) + GetSizeFromDpiInt(CaptionRightIndentMedium);
                    this.MinimumSize = new Size(Width, GetSizeFromDpiInt(HeightMedium));
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    int Height = OneLineHeight * 2;
                    // GetStringSizeByHeight is given a height of two lines, 30 pixels, and returns
                    // the size the caption needs within that height.
                    SizeF LabelSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFont, Height, CurrFormat);
                    int Width = Convert.ToInt32(LabelSize.Width) + 1 + GetSizeFromDpiInt(CaptionIndentLarge) * 2;
                    // Floor of four caption indents plus the 32 pixel image, 40 unscaled, so a
                    // short caption still leaves room for the centred image; a label 25 wide gives
                    // 25 + 1 + 4 = 30, raised to 40.
                    Width = Math.Max(Width, GetSizeFromDpiInt(CaptionIndentLarge) * 4 + GetSizeFromDpiInt(ImageSizeLarge));
                    this.MinimumSize = new Size(Width, GetSizeFromDpiInt(HeightLarge));
                }
            }
            else
            {
                if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
                {
                    // Menu caption-only row: caption + 1 + left indent 3 + right indent 10, with
                    // the row height taken from the parent's mode.
                    SizeF size = g.MeasureString(this.Caption, this.ControlFont);
                    int Width = Convert.ToInt32(size.Width) + 1 + GetSizeFromDpiInt(CaptionIndentMenu) + GetSizeFromDpiInt(CaptionRightIndentMenu);
                    this.MinimumSize = new Size(Width, GetHeightFromParent());
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                {
                    SizeF size = g.MeasureString(this.Caption, this.ControlFont);
                    // Same as the caption-only row plus the 22 pixel icon column that OnPaint
                    // draws the image and separator in.
                    int Width = Convert.ToInt32(size.Width) + 1 + GetSizeFromDpiInt(CaptionIndentMenu) + GetSizeFromDpiInt(CaptionRightIndentMenu) + GetSizeFromDpiInt(ImageSizeMenu16);
                    this.MinimumSize = new Size(Width, GetHeightFromParent());
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    // Stays zero-sized when there is no helper text, so it adds nothing to the
                    // width or height below.
                    SizeF HelperTextSize = new SizeF(0, 0);
                    if (HelperText != null && HelperText != string.Empty)
                        HelperTextSize = g.MeasureString(this.HelperText, this.ControlFont, WellelinService.GetMaxWordLength(HelperText, g, ControlFont), CurrFormat);
                    SizeF TextSize = g.MeasureString(this.Caption, this.ControlFontBold, WellelinService.GetMaxWordLength(Caption, g, ControlFontBold), this.CurrFormat);
                    // The wider of the two first-pass results becomes the shared text width, and
                    // each text is measured again at that width so its height reflects the
                    // wrapping it will actually get.
                    int MinWidth = Math.Max(Convert.ToInt32(TextSize.Width) + 1, Convert.ToInt32(HelperTextSize.Width) + 1);
                    if (HelperText != null && HelperText != string.Empty)
                        HelperTextSize = g.MeasureString(this.HelperText, this.ControlFont, MinWidth, this.CurrFormat);
                    TextSize = g.MeasureString(this.Caption, this.ControlFontBold, MinWidth, this.CurrFormat);
                    // Height is helper + caption + 2, plus scaled 6 and 4 as top and bottom
                    // padding.
                    int Height = Convert.ToInt32(HelperTextSize.Height + TextSize.Height + 2) + GetSizeFromDpiInt(6) + GetSizeFromDpiInt(4);
                    // The floor here is the DPI-scaled HeightPopupMenu32 value, the same one
                    // SetControlSize uses, so the minimum matches the height the control is
                    // later given.
                    int MinHeight = Math.Max(GetSizeFromDpiInt(HeightPopupMenu32), Height);
                    // Width adds 1, the left indent 4, the right indent 10 and the 38 pixel image
                    // column to the text width.
                    int width = MinWidth + 1 + GetSizeFromDpiInt(CaptionIndentPopupMenu32) + GetSizeFromDpiInt(CaptionRightIndentMenu) + GetSizeFromDpiInt(ImageSizeMenu32); ;

                    this.MinimumSize = new Size(width, MinHeight);
                }
            }

            // The Graphics from CreateGraphics is released before resizing, since SetControlSize
            // creates its own.
            g.Dispose();
            this.SetControlSize();
        }

        /// <summary>
        /// Applies the size: a ribbon-group button takes exactly its MinimumSize, while a menu row
        /// stretches to the width its parent reports so rows in a section line up; repaints
        /// afterwards.
        /// </summary>
        internal override void SetControlSize()
        {
            if (!IsPopup())
            {
                this.Size = new Size(MinimumSize.Width, MinimumSize.Height);
            }
            else
            {
                int width = 0;
                // Without a parent the popup width stays 0.
                if (Parent != null)
                    width = ((WellelinControl)Parent).MinimumChildControlsWidth;
                int height = MinimumSize.Height;
                // The row width can differ from the width used for the minimum, so the texts are
                // measured again at the real width less the 38 pixel image column to get the
                // wrapped height.
                if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    Graphics g = CreateGraphics();
                    SizeF HelperTextSize = new SizeF(0, 0);
                    int TextWidth = width - GetSizeFromDpiInt(ImageSizeMenu32);
                    if (HelperText != null && HelperText != string.Empty)
                        HelperTextSize = g.MeasureString(this.HelperText, this.ControlFont, TextWidth, this.CurrFormat);
                    SizeF TextSize = g.MeasureString(this.Caption, this.ControlFontBold, TextWidth, this.CurrFormat);
                    g.Dispose();

                    int TotalHeight = Convert.ToInt32(HelperTextSize.Height + TextSize.Height + 2) + GetSizeFromDpiInt(6) + GetSizeFromDpiInt(4);
                    // Uses the same padding as SetControlMinimumSize and the same floor, so a row
                    // never gets shorter than HeightPopupMenu32.
                    height = Math.Max(GetSizeFromDpiInt(HeightPopupMenu32), TotalHeight);
                }
                this.Size = new Size(width, height);
            }

            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The highlight is drawn only while enabled, for hover, checked, or both; each of
            // these three cases has its own colour pair below.
            if ((IsMouseOver || Checked) && EnabledState)
            {
                Color BorderColor = Color.FromArgb(253, 238, 179);
                Color MainColor = Color.FromArgb(241, 196, 63);
                if (Checked && IsMouseOver)
                {
                    MainColor = Color.FromArgb(194, 138, 48);
                    BorderColor = Color.FromArgb(255, 237, 149);
                }
                else if (Checked)
                {
                    MainColor = Color.FromArgb(194, 130, 27);
                    BorderColor = Color.FromArgb(255, 216, 108);
                }

                SolidBrush br = new SolidBrush(BorderColor);
                // The whole client area is filled with BorderColor, and MainColor is used only for
                // the one-pixel outline.
                e.Graphics.FillRectangle(br, this.DisplayRectangle);
                br.Dispose();
                br = null;

                Pen p = new Pen(MainColor);
                // Width and height are reduced by 1 because DrawRectangle covers one pixel more
                // than the rectangle's size, so the right and bottom edges stay inside the
                // control.
                Rectangle r = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.Width - 1, this.Height - 1);
                e.Graphics.DrawRectangle(p, r);
                p.Dispose();
                p = null;
            }
            else
            {
                if (!IsPopup())
                {
                    if (Parent != null && Parent is RibbonTabGroup)
                    {
                        // The view's BottomRectangle is converted from view to screen to this
                        // control's coordinates, so the gradient is laid out over the view's area
                        // and each control shows its own slice of the same background.
                        Point PaintPoint = PointToClient(ParentRibbonTabView.PointToScreen(new Point(ParentRibbonTabView.BottomRectangle.X, ParentRibbonTabView.BottomRectangle.Y)));
                        Rectangle PaintRec = new Rectangle(PaintPoint.X, PaintPoint.Y, ParentRibbonTabView.BottomRectangle.Width, ParentRibbonTabView.BottomRectangle.Height);
                        LinearGradientBrush lb = new LinearGradientBrush(PaintRec, Color.White, Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);
                        e.Graphics.FillRectangle(lb, this.DisplayRectangle);
                        lb.Dispose();
                        lb = null;
                    }
                }
                else
                {
                    // Unhighlighted menu rows get a plain white background.
                    SolidBrush br = new SolidBrush(Color.White);
                    e.Graphics.FillRectangle(br, this.DisplayRectangle);
                    br.Dispose();
                    br = null;

                    if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                    {
                        Pen p = new Pen(Color.FromArgb(226, 228, 231));
                        // Vertical separator at the right edge of the 22 pixel icon column, drawn
                        // only in the 16 pixel popup mode.
                        e.Graphics.DrawLine(p, new Point(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu16), this.DisplayRectangle.Y), new Point(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu16), this.DisplayRectangle.Bottom));
                        p.Dispose();
                        p = null;
                    }
                }
            }

            if (DisplayMode == RibbonTabDisplayMode.Image16Only)
            {
                int ImageSize = GetSizeFromDpiInt(ImageSizeMedium);
                // Centres the 16 pixel image; in a 22 by 20 button the offsets are (22 - 16) / 2 =
                // 3 and (20 - 16) / 2 = 2.
                Rectangle ImExpRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((DisplayRectangle.Width - ImageSize) / 2), this.DisplayRectangle.Y + Convert.ToInt32((DisplayRectangle.Height - ImageSize) / 2), ImageSize, ImageSize);

                if (image != null)
                    e.Graphics.DrawImageUnscaledAndClipped(image, ImExpRect);
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                if (!IsPopup())
                {
                    int ImageSize = GetSizeFromDpiInt(ImageSizeMedium);
                    int Indent = GetSizeFromDpiInt(ImageInterspaceMedium);
                    // The image sits 3 pixels from the left edge and is vertically centred.
                    Rectangle ImExpRect = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageInterspaceMedium), this.DisplayRectangle.Y + Convert.ToInt32((DisplayRectangle.Height - ImageSize) / 2), ImageSize, ImageSize);
                    if (image != null)
                        e.Graphics.DrawImageUnscaledAndClipped(image, ImExpRect);
                    // Caption starts 3 pixels right of the image and is drawn on one line,
                    // vertically centred.
                    Rectangle CaptionRec = new Rectangle(ImExpRect.Right + GetSizeFromDpiInt(ImageInterspaceMedium), this.DisplayRectangle.Y + 1, this.DisplayRectangle.Width - ImExpRect.Width - GetSizeFromDpiInt(ImageInterspaceMedium), this.DisplayRectangle.Height);

                    StringFormat labelformat = new StringFormat();
                    labelformat.LineAlignment = StringAlignment.Center;
                    labelformat.Alignment = StringAlignment.Near;
                    labelformat.FormatFlags = StringFormatFlags.NoWrap;
                    SolidBrush b = new SolidBrush(Color.FromArgb(35, 39, 44));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(this.Caption, this.ControlFont, b, CaptionRec, labelformat);
                    b.Dispose();
                    b = null;
                    labelformat.Dispose();
                    labelformat = null;
                }
                else
                {
                    int ImageSize = GetSizeFromDpiInt(ImageSizeMedium);

                    // The draw rectangle is clamped to the image's own size when it is smaller
                    // than 16, so DrawImageUnscaledAndClipped neither scales nor clips a small
                    // image.
                    int ImWidth = ImageSize; int ImHeight = ImageSize;
                    if (image != null)
                    {
                        ImWidth = Math.Min(ImWidth, image.Size.Width);
                        ImHeight = Math.Min(ImHeight, image.Size.Height);
                    }

                    // The position still uses the full 16, so the image is centred in the 22 pixel
                    // column at offset (22 - 16) / 2 = 3, and one pixel below vertical centre.
                    Rectangle ImExpRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((GetSizeFromDpiInt(ImageSizeMenu16) - ImageSize) / 2), this.DisplayRectangle.Y + Convert.ToInt32((DisplayRectangle.Height - ImageSize) / 2) + 1, ImWidth, ImHeight);
                    if (image != null)
                        e.Graphics.DrawImageUnscaledAndClipped(image, ImExpRect);
                    // Caption begins after the icon column plus the 3 pixel indent; its right
                    // margin uses CaptionRightIndentMedium (6), not the 10 used for the minimum
                    // width.
                    Rectangle CaptionRec = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu16) + GetSizeFromDpiInt(CaptionIndentMenu), this.DisplayRectangle.Y + 1, this.DisplayRectangle.Width - GetSizeFromDpiInt(ImageSizeMenu16) - GetSizeFromDpiInt(CaptionRightIndentMedium) - GetSizeFromDpiInt(CaptionIndentMenu), this.DisplayRectangle.Height);

                    StringFormat labelformat = new StringFormat();
                    labelformat.LineAlignment = StringAlignment.Center;
                    labelformat.Alignment = StringAlignment.Near;
                    labelformat.FormatFlags = StringFormatFlags.NoWrap;
                    SolidBrush b = new SolidBrush(Color.FromArgb(35, 39, 44));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(this.Caption, this.ControlFont, b, CaptionRec, labelformat);
                    b.Dispose();
                    b = null;
                    labelformat.Dispose();
                    labelformat = null;
                }
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
            {
                if (!IsPopup())
                {
                    int ImageSize = GetSizeFromDpiInt(ImageSizeLarge);

                    int ImWidth = ImageSize; int ImHeight = ImageSize;
                    if (image != null)
                    {
                        ImWidth = Math.Min(ImWidth, image.Size.Width);
                        ImHeight = Math.Min(ImHeight, image.Size.Height);
                    }

                    // Horizontal centring uses the full 32 pixel size even when the image is
                    // smaller, so a small image starts at the same left position and is not
                    // centred.
                    Rectangle ImExpRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((DisplayRectangle.Width - ImageSize) / 2), this.DisplayRectangle.Y + GetSizeFromDpiInt(TopImageInterspaceLarge), ImWidth, ImHeight);
                    if (image != null)
                        e.Graphics.DrawImageUnscaledAndClipped(image, ImExpRect);
                    // Caption box begins 38 pixels down, below the image, and is inset 2 pixels on
                    // each side; text is centred both ways and trimmed at word boundaries.
                    Rectangle CaptionRec = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(CaptionIndentLarge), this.DisplayRectangle.Y + GetSizeFromDpiInt(TopCaptionInterspaceLarge), this.DisplayRectangle.Width - GetSizeFromDpiInt(CaptionIndentLarge) * 2, this.DisplayRectangle.Height - GetSizeFromDpiInt(TopCaptionInterspaceLarge));

                    StringFormat labelformat = new StringFormat();
                    labelformat.LineAlignment = StringAlignment.Center;
                    labelformat.Alignment = StringAlignment.Center;
                    labelformat.Trimming = StringTrimming.Word;
                    SolidBrush b = new SolidBrush(Color.FromArgb(35, 39, 44));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(Caption, ControlFont, b, CaptionRec, labelformat);
                    b.Dispose();
                    b = null;
                    labelformat.Dispose();
                    labelformat = null;
                }
                else
                {
                    int ImageSize = GetSizeFromDpiInt(ImageSizeLarge);

                    int ImWidth = ImageSize; int ImHeight = ImageSize;
                    if (image != null)
                    {
                        ImWidth = Math.Min(ImWidth, image.Size.Width);
                        ImHeight = Math.Min(ImHeight, image.Size.Height);
                    }

                    // Image sits in the 38 pixel column at offset (38 - 32) / 2 = 3 and 6 pixels
                    // down; the caption starts at the same top.
                    Rectangle ImExpRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((GetSizeFromDpiInt(ImageSizeMenu32) - ImageSize) / 2), this.DisplayRectangle.Y + GetSizeFromDpiInt(ImageTopIndent32), ImWidth, ImHeight);
                    if (image != null)
                        e.Graphics.DrawImageUnscaledAndClipped(image, ImExpRect);
                    Rectangle CaptionRec = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu32), this.DisplayRectangle.Y + GetSizeFromDpiInt(ImageTopIndent32), this.DisplayRectangle.Width - GetSizeFromDpiInt(ImageSizeMenu32), this.DisplayRectangle.Height);

                    SolidBrush b = new SolidBrush(Color.FromArgb(76, 83, 92));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    // Bold caption drawn with CurrFormat, so it wraps within the text column as it
                    // did when measured for the size.
                    e.Graphics.DrawString(this.Caption, this.ControlFontBold, b, CaptionRec, this.CurrFormat);
                    if (HelperText != null && HelperText != string.Empty)
                    {
                        // The caption is measured again at the drawn width to find where the
                        // helper text starts: caption height + 1 + the 2 pixel helper indent.
                        SizeF TextSize = e.Graphics.MeasureString(Caption, ControlFontBold, CaptionRec.Width, this.CurrFormat);
                        Rectangle HelpRec = new Rectangle(CaptionRec.X, CaptionRec.Y + Convert.ToInt32(TextSize.Height) + 1 + GetSizeFromDpiInt(HelperTextIndent), CaptionRec.Width, this.DisplayRectangle.Height - Convert.ToInt32(TextSize.Height) - GetSizeFromDpiInt(HelperTextIndent));
                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        // Helper text uses the regular font but the same brush as the caption.
                        e.Graphics.DrawString(HelperText, this.ControlFont, b, HelpRec, this.CurrFormat);
                    }
                    b.Dispose();
                    b = null;
                }
            }
            else if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
            {
                // Caption-only rows have no image; the caption is indented 3 pixels with a right
                // margin of 6 and drawn on one line.
                Rectangle CaptionRec = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(CaptionIndentMenu), this.DisplayRectangle.Y + 1, this.DisplayRectangle.Width - GetSizeFromDpiInt(CaptionIndentMenu) - GetSizeFromDpiInt(CaptionRightIndentMedium), this.DisplayRectangle.Height);

                StringFormat labelformat = new StringFormat();
                labelformat.LineAlignment = StringAlignment.Center;
                labelformat.Alignment = StringAlignment.Near;
                labelformat.FormatFlags = StringFormatFlags.NoWrap;
                SolidBrush b = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                e.Graphics.DrawString(this.Caption, this.ControlFont, b, CaptionRec, labelformat);
                b.Dispose();
                b = null;
                labelformat.Dispose();
                labelformat = null;
            }

            // Called last, so handlers of the Paint event draw on top of this control's own
            // painting.
            base.OnPaint(e);
        }

    }

}
