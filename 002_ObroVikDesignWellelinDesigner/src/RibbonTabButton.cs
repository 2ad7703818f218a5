/*
 * Implements a ribbon button for a designer surface that sizes and paints itself from its
 * DisplayMode and from whether its parent is a RibbonTabMenuSection, which the code calls a popup.
 * The constructor prepares fonts, a shared StringFormat and a line height, then calls
 * SetControlMinimumSize. SetControlMinimumSize measures the caption, and the helper text for large
 * popup items, into MinimumSize and then calls SetControlSize. SetControlSize turns MinimumSize
 * into Size, taking the width from the parent section for popup items and from MinimumSizeInColumn
 * for regular caption-only buttons. OnPaint draws a background, then the image and text laid out
 * for the mode, and most pixel constants pass through GetSizeFromDpiInt before use.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.Win32;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonTabButton : WellelinControl
    {
        #region Constants
        /// <summary>
        /// Base-DPI pixel values: each use below scales them with GetSizeFromDpiInt, except
        /// HelperTextIndent, which the height sums add unscaled.
        /// </summary>
        internal const int ImageSizeMedium = 16;
        internal const int ImageInterspaceMedium = 3;
        internal const int CaptionRightIndentMedium = 6;
        internal const int HeightMedium = 20;

        /// <summary>
        /// Image16Only mode uses a fixed 22 by 20 box with the 16 pixel image centered in it.
        /// </summary>
        internal const int WidthSmall = 22;
        internal const int HeightSmall = 20;

        /// <summary>
        /// Large mode puts the 32 pixel image 5 pixels from the top and starts the caption area 38
        /// pixels down, in a button 69 pixels high.
        /// </summary>
        internal const int ImageSizeLarge = 32;
        internal const int HeightLarge = 69;
        internal const int CaptionIndentLarge = 2;
        internal const int TopImageInterspaceLarge = 5;
        internal const int TopCaptionInterspaceLarge = 38;

        /// <summary>
        /// ImageSizeMenu16 and ImageSizeMenu32 are the widths of the image column on the left of
        /// popup items, not image sizes; images are centered in that column and the Image16 divider
        /// is drawn at its edge.
        /// </summary>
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
        #endregion

        /// <summary>
        /// Bold variant of ControlFont, made in the constructor, used for large popup captions and
        /// disposed in Dispose.
        /// </summary>
        private Font ControlFontBold;
        /// <summary>
        /// Backing field for MinimumSizeInColumn; SetControlSize reads it directly as a width
        /// floor.
        /// </summary>
        private int minimumSizeInColumn;
        
        /// <summary>
        /// Fills the base class's two drag-and-drop lists: the ribbon control types placed in
        /// DragAndDropShuffles, and RibbonTabGroup and RibbonTabMenuSection placed in
        /// DragAndDropParents.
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
        /// Evaluated on every call, so sizing and painting follow the current parent; a null or any
        /// other parent gives false.
        /// </summary>
        private bool IsPopup()
        {
            if (Parent != null && Parent is RibbonTabMenuSection)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Order matters: ControlFont, ControlFontBold, CurrFormat and OneLineHeight must exist
        /// before SetControlMinimumSize runs, because every measuring branch uses them.
        /// </summary>
        public RibbonTabButton(RibbonTabView ParentView)
        {
            this.ParentRibbonTabView = ParentView;
            this.MinimumSize = new Size(0, 0);

            this.ControlFont = new Font("Segoe UI", 8f);
            this.ControlFontBold = new Font(ControlFont, FontStyle.Bold);
            // CurrFormat (near alignment, word trimming) is shared: the large-mode and popup
            // measurements use it, and so does the large popup caption drawing, so wrapping while
            // painting matches wrapping while measuring.
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Near;
            this.CurrFormat.Trimming = StringTrimming.Word;

            // One caption line is 15 scaled pixels; large mode allows the caption two of these.
            this.OneLineHeight = GetSizeFromDpiInt(15);

            this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;
            this.AllowedCloseMenuIfSelected = false;
            this.HelperTextAllowed = true;

            // Gives the new control a MinimumSize and Size for its DisplayMode at once;
            // SetControlMinimumSize ends by calling SetControlSize.
            SetControlMinimumSize();

            if (this.Parent != null)
            {
                ((Parent as WellelinControl)).WellelinRecalcControls();
            }
        }

        /// <summary>
        /// Releases the bold font owned by this control before the base dispose; nulling the field
        /// makes a repeated call skip the dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ControlFontBold != null)
            { ControlFontBold.Dispose(); }
            ControlFontBold = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Width floor applied only to regular caption-only buttons. The setter returns when the
        /// value is unchanged and re-sizes only in CaptionOnly mode, since SetControlSize reads the
        /// floor nowhere else. Example: MinimumSize.Width 40 and a value of 60 give a width of 60,
        /// while a value of 30 keeps 40.
        /// </summary>
        internal int MinimumSizeInColumn
        {
            get { return minimumSizeInColumn; }
            set
            {
                if (minimumSizeInColumn == value)
                {
                    return;
                }

                minimumSizeInColumn = value;
                if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
                {
                    SetControlSize();
                }
            }
        }

        /// <summary>
        /// Popup row height: 23 scaled pixels by default, or 43 when the parent section is in
        /// Image32AndCaption mode, so smaller items in a large-image section share the taller row.
        /// </summary>
        private int GetHeightFromParent()
        {
            int height = GetSizeFromDpiInt(HeightMenu);

            if (IsPopup() && Parent != null && (Parent as WellelinControl).DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
            {
                height = GetSizeFromDpiInt(HeightPopupMenu32);
            }

            return height;
        }

        /// <summary>
        /// Picks a branch first by IsPopup, then by DisplayMode, and writes MinimumSize from text
        /// measured with a Graphics from CreateGraphics. A mode with no branch leaves MinimumSize
        /// as it was; Image16Only inside a popup is one such case. The trailing +1 after each
        /// Convert.ToInt32 covers a measured fraction that conversion rounds down.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            Graphics g = this.CreateGraphics();

            if (!IsPopup())
            {
                #region Regular Control

                if (DisplayMode == RibbonTabDisplayMode.Image16Only)                
                {
                    MinimumSize = new Size(GetSizeFromDpiInt(WidthSmall), GetSizeFromDpiInt(HeightMedium));
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                {
                    int imageSize = GetSizeFromDpiInt(ImageSizeMedium);
                    SizeF stringSize = g.MeasureString(Caption, ControlFont);

                    // Example with unscaled values: a caption measured at 50.4 gives 50 + 1 + 16 +
                    // 3 + 6 = 76 pixels wide and 20 high.
                    int width = Convert.ToInt32(stringSize.Width) + 1 + imageSize + GetSizeFromDpiInt(ImageInterspaceMedium) + GetSizeFromDpiInt(CaptionRightIndentMedium);

                    MinimumSize = new Size(width, GetSizeFromDpiInt(HeightMedium));
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    // The caption is measured against a height of two lines, so long captions are
                    // sized to wrap onto a second line rather than widen the button.
                    int lineHeight = (OneLineHeight) * 2;
                    SizeF stringSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFont, lineHeight, CurrFormat);

                    // Width is the larger of the caption plus 2 pixels on each side and the 32
                    // pixel image plus 4 pixels on each side (40). Example: a caption of 60 gives
                    // max(61 + 4, 40) = 65.
                    int width = Math.Max(Convert.ToInt32(stringSize.Width) + 1 + GetSizeFromDpiInt(CaptionIndentLarge) * 2, GetSizeFromDpiInt(CaptionIndentLarge) * 4 + GetSizeFromDpiInt(ImageSizeLarge));

                    MinimumSize = new Size(width, GetSizeFromDpiInt(HeightLarge));
                }
                else if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
                {
                    SizeF stringSize = g.MeasureString(Caption, ControlFont);
                    // Caption only: 3 pixels left indent and 10 pixels right indent around the
                    // single-line caption.
                    int width = Convert.ToInt32(stringSize.Width) + 1 + GetSizeFromDpiInt(CaptionIndentMenu) + GetSizeFromDpiInt(CaptionRightIndentMenu);

                    MinimumSize = new Size(width, GetSizeFromDpiInt(HeightMenu));
                }
                #endregion
            }
            else
            {
                if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
                {
                    #region Caption Only Popup

                    SizeF stringSize = g.MeasureString(Caption, ControlFont);
                    int width = Convert.ToInt32(stringSize.Width) + 1 + GetSizeFromDpiInt(CaptionIndentMenu) + GetSizeFromDpiInt(CaptionRightIndentMenu);

                    // Popup items take their height from the parent section rather than from the
                    // text.
                    MinimumSize = new Size(width, GetHeightFromParent());
                    #endregion
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                {
                    #region Image16 and Caption Popup

                    SizeF stringSize = g.MeasureString(Caption, ControlFont);

                    // Same as the caption-only popup width plus the 22 pixel image column.
                    int width = Convert.ToInt32(stringSize.Width) + 1 + GetSizeFromDpiInt(CaptionIndentMenu) + GetSizeFromDpiInt(CaptionRightIndentMenu) + GetSizeFromDpiInt(ImageSizeMenu16);
                    MinimumSize = new Size(width, GetHeightFromParent());
                    #endregion
                }
                else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    #region Image32 and Caption Popup

                    // Each text is first measured at the width GetMaxWordLength returns for it.
                    // The larger result becomes maxWidth, and both texts are measured again at
                    // that width, so neither text sets a width narrower than the other's.
                    SizeF stringHelperTextSize = new SizeF(0f, 0f);
                    // An empty or null helper text keeps a zero size, so only the caption counts.
                    if (HelperText != null && HelperText != string.Empty)
                    {
                        stringHelperTextSize = g.MeasureString(HelperText, ControlFont, WellelinService.GetMaxWordLength(HelperText, g, ControlFont), CurrFormat);
                    }
                    SizeF stringCaptionSize = g.MeasureString(Caption, ControlFontBold, WellelinService.GetMaxWordLength(Caption, g, ControlFontBold), CurrFormat);

                    int maxWidth = Math.Max(Convert.ToInt32(stringCaptionSize.Width) + 1, Convert.ToInt32(stringHelperTextSize.Width) + 1);

                    if (HelperText != null && HelperText != string.Empty)
                    {
                        stringHelperTextSize = g.MeasureString(HelperText, ControlFont, maxWidth, CurrFormat);
                    }

                    stringCaptionSize = g.MeasureString(Caption, ControlFontBold, maxWidth, CurrFormat);

                    // Text block height is helper height, caption height and HelperTextIndent,
                    // plus the 6 pixel top indent and the 4 pixel bottom indent.
                    int maxControlHeight = Convert.ToInt32(stringHelperTextSize.Height + stringCaptionSize.Height + HelperTextIndent) + GetSizeFromDpiInt(ImageTopIndent32) + GetSizeFromDpiInt(CaptionIndentPopupMenu32);

                    Math.Max(GetSizeFromDpiInt(HeightPopupMenu32), maxControlHeight);

                    // Example with unscaled values: maxWidth 80 gives 80 + 1 + 4 + 10 + 38 = 133
                    // pixels.
                    int width = maxWidth + 1 + GetSizeFromDpiInt(CaptionIndentPopupMenu32) + GetSizeFromDpiInt(CaptionRightIndentMenu) + GetSizeFromDpiInt(ImageSizeMenu32);

                    // The minimum height here is the fixed popup row height; SetControlSize works
                    // out the taller height from the wrapped text at the item's real width.
                    MinimumSize = new Size(width, GetSizeFromDpiInt(HeightPopupMenu32));

                    #endregion
                }
            }

            // Released before SetControlSize, which creates its own Graphics when it needs one.
            g.Dispose();

            // Every MinimumSize change is carried into Size here.
            SetControlSize();
        }

        /// <summary>
        /// Regular controls take MinimumSize, widened to minimumSizeInColumn in CaptionOnly mode.
        /// Popup items take the parent's MinimumChildControlsWidth so all items in a section share
        /// one width. Large popup items also recompute their height from the text wrapped at that
        /// width. The method ends with Invalidate so the new size is repainted.
        /// </summary>
        internal override void SetControlSize()
        {
            if (!IsPopup())
            {                
                if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
                {
                    int width = Math.Max(this.MinimumSize.Width, this.minimumSizeInColumn);
                    this.Size = new Size(width, this.MinimumSize.Height);
                }
                else
                {
                    this.Size = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height);
                }
            }
            else
            {
                // Without a parent a popup item gets width 0.
                int width = 0;
                if (Parent != null)
                {
                    width = (Parent as WellelinControl).MinimumChildControlsWidth;
                }

                int height = this.MinimumSize.Height;

                if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    Graphics g = this.CreateGraphics();

                    SizeF stringHelperTextSize = new SizeF(0f, 0f);
                    // Text area is the item width minus the 38 pixel image column, the same area
                    // OnPaint gives the caption.
                    int maxWidth = width - GetSizeFromDpiInt(ImageSizeMenu32);
                    if (HelperText != null && HelperText != string.Empty)
                    {
                        stringHelperTextSize = g.MeasureString(HelperText, ControlFont, maxWidth, CurrFormat);
                    }
                    SizeF stringCaptionSize = g.MeasureString(Caption, ControlFontBold, maxWidth, CurrFormat);

                    g.Dispose();

                    int maxControlHeight = Convert.ToInt32(stringHelperTextSize.Height + stringCaptionSize.Height + HelperTextIndent) + GetSizeFromDpiInt(ImageTopIndent32) + GetSizeFromDpiInt(CaptionIndentPopupMenu32);

                    // At least the 43 pixel row. Example: caption 15, helper 30 gives 15 + 30 + 2
                    // + 6 + 4 = 57, so 57; with no helper text, 15 + 0 + 2 + 6 + 4 = 27, so 43.
                    height = Math.Max(GetSizeFromDpiInt(HeightPopupMenu32), maxControlHeight);
                }

                this.Size = new Size(width, height);
            }

            this.Invalidate();
        }

        /// <summary>
        /// Paints in two stages: a background chosen by hover state and parent type, then the image
        /// and text laid out for DisplayMode; base.OnPaint runs last.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The hover highlight is drawn only while the control is enabled and replaces every
            // other background.
            if (IsMouseOver && EnabledState)
            {
                #region Mouse Enter
                SolidBrush brush = new SolidBrush(Color.FromArgb(253, 238, 179));
                e.Graphics.FillRectangle(brush, this.DisplayRectangle);
                if (brush != null) { brush.Dispose(); }
                brush = null;

                Pen border = new Pen(Color.FromArgb(241, 196, 63));
                // Width - 1 and Height - 1 keep the right and bottom edges of the outline inside
                // the client area, since DrawRectangle covers one pixel past the given width and
                // height.
                Rectangle fillRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.Width - 1, this.Height - 1);
                e.Graphics.DrawRectangle(border, fillRectangle);
                if (border != null) { border.Dispose(); }
                border = null;
                #endregion
            }
            else
            {
                if (!IsPopup())
                {
                    // Non-popup buttons whose parent is not a RibbonTabGroup get no background
                    // painted here.
                    if (Parent != null && Parent is RibbonTabGroup)
                    {
                        // The view's BottomRectangle is moved into this control's coordinates
                        // through screen coordinates, so the gradient lines up with the view's
                        // bottom area instead of starting over in each button; only
                        // DisplayRectangle is filled.
                        Point parentPos = this.PointToClient(ParentRibbonTabView.PointToScreen(new Point(ParentRibbonTabView.BottomRectangle.X, ParentRibbonTabView.BottomRectangle.Y)));

                        Rectangle FillRectangleParent = new Rectangle(parentPos.X, parentPos.Y, ParentRibbonTabView.BottomRectangle.Width, ParentRibbonTabView.BottomRectangle.Height);
                        LinearGradientBrush FillBrush = new LinearGradientBrush(FillRectangleParent, Color.White, Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);
                        e.Graphics.FillRectangle(FillBrush, this.DisplayRectangle);
                        if (FillBrush != null) { FillBrush.Dispose(); }
                        FillBrush = null;
                    }
                }
                else
                {
                    #region Parent is popup

                    SolidBrush brush = new SolidBrush(Color.White);
                    e.Graphics.FillRectangle(brush, this.DisplayRectangle);
                    if (brush != null) { brush.Dispose(); }
                    brush = null;

                    // Image16 popup items get a vertical divider at the right edge of the 22 pixel
                    // image column.
                    if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                    {
                        Pen divider = new Pen(Color.FromArgb(226, 228, 231));
                        e.Graphics.DrawLine(divider,
                            new Point(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu16), this.DisplayRectangle.Y),
                            new Point(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu16), this.DisplayRectangle.Bottom));
                        if (divider != null) { divider.Dispose(); }
                        divider = null;
                    }

                    #endregion
                }
            }

            // The 16 pixel image is centered in the control; example: width 22 gives an x offset
            // of (22 - 16) / 2 = 3. DrawImageUnscaledAndClipped cuts a larger image to the
            // rectangle instead of shrinking it.
            if (DisplayMode == RibbonTabDisplayMode.Image16Only)
            {
                #region Draw Image Only Mode

                int imageSize = GetSizeFromDpiInt(ImageSizeMedium);

                Rectangle imageRectangle = new Rectangle(DisplayRectangle.X + Convert.ToInt32((DisplayRectangle.Width - imageSize) / 2),
                    DisplayRectangle.Y + Convert.ToInt32((DisplayRectangle.Height - imageSize) / 2), imageSize, imageSize);

                if (image != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(image, imageRectangle);
                }

                #endregion
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                if (!IsPopup())
                {
                    #region Draw Image16 and CaptionMode

                    int imageSize = GetSizeFromDpiInt(ImageSizeMedium);
                    int imageIndent = GetSizeFromDpiInt(ImageInterspaceMedium);

                    // Image 3 pixels from the left and centered vertically; the caption starts a
                    // further 3 pixels after the image.
                    Rectangle imageRectangle = new Rectangle(this.DisplayRectangle.X + imageIndent,
                        this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - imageSize) / 2),
                        imageSize, imageSize);

                    if (image != null)
                    {
                        e.Graphics.DrawImageUnscaledAndClipped(image, imageRectangle);
                    }

                    Rectangle captionRectangle = new Rectangle(imageRectangle.Right + GetSizeFromDpiInt(ImageInterspaceMedium), this.DisplayRectangle.Y + 1, 
                        this.DisplayRectangle.Width - imageRectangle.Width - GetSizeFromDpiInt(ImageInterspaceMedium), this.DisplayRectangle.Height);

                    // Single line, centered vertically, matching the single-line width measured in
                    // SetControlMinimumSize.
                    StringFormat strFormat = new StringFormat();
                    strFormat.LineAlignment = StringAlignment.Center;
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.FormatFlags = StringFormatFlags.NoWrap;
                    SolidBrush fontBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(this.Caption, ControlFont, fontBrush, captionRectangle, strFormat);
                    if (fontBrush != null) { fontBrush.Dispose(); }
                    fontBrush = null;
                    if (strFormat != null) { strFormat.Dispose(); }
                    strFormat = null;
                    #endregion
                }
                else
                {
                    #region Draw Image16 and Caption Popup Mode
                    int imageSize = GetSizeFromDpiInt(ImageSizeMedium);
                    int imageWidth = imageSize;
                    int imageHeight = imageSize;


                    // Clamping the rectangle to the image's own size only limits clipping; the
                    // position still uses the full 16 pixel size.
                    if (image != null)
                    {
                        imageWidth = Math.Min(imageWidth, image.Size.Width);
                        imageHeight = Math.Min(imageHeight, image.Size.Height);
                    }

                    // Centers a 16 pixel image in the 22 pixel column, (22 - 16) / 2 = 3, one
                    // pixel below the vertical center.
                    Rectangle imageRectangle = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((GetSizeFromDpiInt(ImageSizeMenu16) - imageSize) / 2), this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - imageSize) / 2) + 1, imageWidth, imageHeight);

                    if (image != null)
                    {
                        e.Graphics.DrawImageUnscaledAndClipped(image, imageRectangle);
                    }

                    // Caption starts after the image column plus the 3 pixel menu indent.
                    Rectangle captionRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu16) + GetSizeFromDpiInt(CaptionIndentMenu), this.DisplayRectangle.Y + 1,
                        this.DisplayRectangle.Width - GetSizeFromDpiInt(ImageSizeMenu16) - GetSizeFromDpiInt(CaptionRightIndentMedium) - GetSizeFromDpiInt(CaptionIndentMenu), this.DisplayRectangle.Height);

                    StringFormat strFormat = new StringFormat();
                    strFormat.LineAlignment = StringAlignment.Center;
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.FormatFlags = StringFormatFlags.NoWrap;
                    SolidBrush fontBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(this.Caption, ControlFont, fontBrush, captionRectangle, strFormat);
                    if (fontBrush != null) { fontBrush.Dispose(); }
                    fontBrush = null;
                    if (strFormat != null) { strFormat.Dispose(); }
                    strFormat = null;
                    #endregion
                }
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
            {
                if (!IsPopup())
                {
                    #region Draw Image32 and CaptionMode

                    // Horizontal centering uses the full 32 pixel size even when the image is
                    // smaller; example: width 65 gives an offset of (65 - 32) / 2 = 16.
                    int imageSize = GetSizeFromDpiInt(ImageSizeLarge);
                    int imageWidth = imageSize;
                    int imageHeight = imageSize;

                    if (image != null)
                    {
                        imageWidth = Math.Min(imageWidth, image.Size.Width);
                        imageHeight = Math.Min(imageHeight, image.Size.Height);
                    }

                    Rectangle imageRectangle = new Rectangle(this.DisplayRectangle.X +
                        Convert.ToInt32((this.DisplayRectangle.Width - imageSize) / 2),
                        this.DisplayRectangle.Y + GetSizeFromDpiInt(TopImageInterspaceLarge), imageWidth, imageHeight);

                    if (image != null)
                    {
                        e.Graphics.DrawImageUnscaledAndClipped(image, imageRectangle);
                    }

                    // Caption area starts 38 pixels down and is inset 2 pixels on each side;
                    // without NoWrap the text wraps, in line with the two-line measurement.
                    Rectangle captionRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(CaptionIndentLarge),
                        this.DisplayRectangle.Y + GetSizeFromDpiInt(TopCaptionInterspaceLarge),
                        this.DisplayRectangle.Width - GetSizeFromDpiInt(CaptionIndentLarge) * 2,
                        this.DisplayRectangle.Height - GetSizeFromDpiInt(TopCaptionInterspaceLarge));

                    StringFormat strFormat = new StringFormat();
                    strFormat.LineAlignment = StringAlignment.Center;
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.Trimming = StringTrimming.Word;
                    SolidBrush fontBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(this.Caption, ControlFont, fontBrush, captionRectangle, strFormat);
                    if (fontBrush != null) { fontBrush.Dispose(); }
                    fontBrush = null;
                    if (strFormat != null) { strFormat.Dispose(); }
                    strFormat = null;
                    #endregion
                }
                else
                {
                    #region Draw Image with Popup Menu
                    int imageSize = GetSizeFromDpiInt(ImageSizeLarge);
                    int imageWidth = imageSize;
                    int imageHeight = imageSize;


                    if (image != null)
                    {
                        imageWidth = Math.Min(imageWidth, image.Size.Width);
                        imageHeight = Math.Min(imageHeight, image.Size.Height);
                    }

                    // Image centered in the 38 pixel column, (38 - 32) / 2 = 3, and 6 pixels from
                    // the top.
                    Rectangle imageRectangle = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((GetSizeFromDpiInt(ImageSizeMenu32) - imageSize) / 2), this.DisplayRectangle.Y + GetSizeFromDpiInt(ImageTopIndent32), imageWidth, imageHeight);

                    if (image != null)
                    {
                        e.Graphics.DrawImageUnscaledAndClipped(image, imageRectangle);
                    }

                    // Caption drawn bold with CurrFormat to the right of the column, so it wraps
                    // at the width SetControlSize used to compute the height.
                    Rectangle captionRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(ImageSizeMenu32), this.DisplayRectangle.Y + GetSizeFromDpiInt(ImageTopIndent32),
                        this.DisplayRectangle.Width - GetSizeFromDpiInt(ImageSizeMenu32),
                        this.DisplayRectangle.Height);

                    SolidBrush fontBrush = new SolidBrush(Color.FromArgb(76, 83, 92));
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    e.Graphics.DrawString(this.Caption, ControlFontBold, fontBrush, captionRectangle, CurrFormat);

                    // Helper text starts below the caption: the caption's wrapped height at the
                    // same width, plus 1, plus the scaled helper indent.
                    if (HelperText != null && HelperText != string.Empty)
                    {
                        SizeF stringSize = e.Graphics.MeasureString(Caption, ControlFontBold, captionRectangle.Width, CurrFormat);

                        Rectangle helperRectangle = new Rectangle(captionRectangle.X,
                            captionRectangle.Y + Convert.ToInt32(stringSize.Height) + 1 + GetSizeFromDpiInt(HelperTextIndent), captionRectangle.Width,
                            this.DisplayRectangle.Height - Convert.ToInt32(stringSize.Height) - GetSizeFromDpiInt(HelperTextIndent));

                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        e.Graphics.DrawString(this.HelperText, ControlFont, fontBrush, helperRectangle, CurrFormat);
                    }


                    // One brush serves caption and helper text; CurrFormat is a shared field and
                    // is not disposed here.
                    if (fontBrush != null) { fontBrush.Dispose(); }
                    fontBrush = null;
                    #endregion
                }
            }
            else if (DisplayMode == RibbonTabDisplayMode.CaptionOnly)
            {
                #region Draw Caption Only

                // Caption only: 3 pixels left indent, drawn as a single line centered vertically.
                Rectangle captionRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(CaptionIndentMenu),
                    this.DisplayRectangle.Y + 1,
                    this.DisplayRectangle.Width - GetSizeFromDpiInt(CaptionIndentMenu) - GetSizeFromDpiInt(CaptionRightIndentMedium), this.DisplayRectangle.Height);

                StringFormat strFormat = new StringFormat();
                strFormat.LineAlignment = StringAlignment.Center;
                strFormat.Alignment = StringAlignment.Near;
                strFormat.FormatFlags = StringFormatFlags.NoWrap;
                SolidBrush fontBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(Caption, ControlFont, fontBrush, captionRectangle, strFormat);
                if (fontBrush != null) { fontBrush.Dispose(); }
                fontBrush = null;
                if (strFormat != null) { strFormat.Dispose(); }
                strFormat = null;
                #endregion
            }

            // Runs after this control's own drawing, so anything the base draws appears on top.
            base.OnPaint(e);
        }
    }
}
