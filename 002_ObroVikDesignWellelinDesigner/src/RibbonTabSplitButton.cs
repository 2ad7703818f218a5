/*
 * Draws and runs a split button for a ribbon tab designer: the control is split into a main button
 * part and an arrow part, laid out according to DisplayMode, and a left click on the arrow part
 * opens or closes the item menu held in ControlsList. SetControlMinimumSize measures the caption
 * to set MinimumSize and then calls SetControlSize, which resizes the control and reopens a shown
 * menu so it follows the new bounds. OnPaint recomputes both parts through ResizeBaseRectangles
 * before drawing, so the hit tests in OnMouseMove and OnMouseDown use the rectangles from the
 * latest paint. Opening a menu first closes the one the parent view last opened and then records
 * this control as the view's LatestOpenedMenu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner
{
    #region RibbonTabSplitButton

    /// <summary>
    /// Split button whose menu items live in ControlsList, which is created last in the constructor
    /// and released in Dispose.
    /// </summary>
    public class RibbonTabSplitButton : WellelinControl
    {
        /// <summary>
        /// Base sizes for the medium layout (16-pixel image plus caption), given unscaled; every
        /// use passes them through GetSizeFromDpiInt.
        /// </summary>
        internal const int ImageSizeMedium = 16;
        internal const int ImageInterspaceMedium = 3;
        internal const int HeightMedium	= 20;
        internal const int CaptionRightIndentMedium = 3;

        /// <summary>
        /// Image-only layout; its width adds ButtonWidth for the arrow part, which also has that
        /// width in the medium layout.
        /// </summary>
        internal const int WidthSmall = 25;
        internal const int HeightSmall = 20;
        internal const int ButtonWidth = 12;

        /// <summary>
        /// Large layout: ButtonHeightLarge is the height of the upper button part, and the arrow
        /// part takes the rest of HeightLarge.
        /// </summary>
        internal const int ImageSizeLarge = 32;
        internal const int HeightLarge = 67;
        internal const int CaptionIndentLarge = 2;
        internal const int ButtonHeightLarge = 39;

        /// <summary>
        /// Menu item list; it is null after Dispose, so most members test it before use.
        /// </summary>
        internal RibbonTabMenuItems ControlsList;

        /// <summary>
        /// Hover flags for the two parts, changed through the properties below so that each change
        /// triggers a repaint.
        /// </summary>
        private bool isMouseOverButton = false;
        private bool isMouseOverArrow = false;
        /// <summary>
        /// Hit and paint areas of the two parts, recomputed by ResizeBaseRectangles at every paint;
        /// both are empty until the first paint.
        /// </summary>
        protected Rectangle ButtonRectangle;
        protected Rectangle ArrowRectangle;

        /// <summary>
        /// Fills the two drag-and-drop lists: twelve ribbon item types, this one included, go into
        /// DragAndDropShuffles, and only RibbonTabGroup goes into DragAndDropParents.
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
            DragAndDropShuffles.Add(typeof(RibbonTabSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabMRUSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            DragAndDropShuffles.Add(typeof(RibbonTabDropDown));
            DragAndDropShuffles.Add(typeof(RibbonTabComboBox));
            DragAndDropParents.Add(typeof(RibbonTabGroup));
        }

        /// <summary>
        /// Font, caption format and OneLineHeight are set before SetControlMinimumSize because its
        /// measuring reads them; ControlsList is created afterwards, so SetControlSize skips its
        /// menu reopen during construction.
        /// </summary>
        public RibbonTabSplitButton(RibbonTabView ParentView)
        {
            ParentRibbonTabView = ParentView;
            MinimumSize = new Size(0, 0);
            ControlFont = new Font("Segoe UI",8F);
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Near;
            CurrFormat.Trimming = StringTrimming.Word;
            // Scaled height of one caption line; the large layout measures the caption against two
            // of these.
            OneLineHeight = GetSizeFromDpiInt(15F);
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = false;
            SetControlMinimumSize();

            // The parent is re-laid out only if one is already set at this point.
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }

            ControlsList = new RibbonTabMenuItems(ParentView, this);
        }
        protected override void Dispose(bool disposing)
        {
            // Disposes the menu list before the base control and clears the field, so later null
            // tests see it as gone.
            if (ControlsList != null)
            {
                ControlsList.Dispose();
                ControlsList = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Derives MinimumSize from DisplayMode and the caption measured with ControlFont; any
        /// other DisplayMode leaves MinimumSize unchanged, and SetControlSize then applies it.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            Graphics gr;
            Int32 imageSize;
            Int32 w, h;
            SizeF sz;
            gr = this.CreateGraphics();
            if (DisplayMode == RibbonTabDisplayMode.Image16Only)
            {
                // Image-only: when GetSizeFromDpiInt returns its argument unchanged, this gives 25
                // + 12 = 37 wide by 20 high.
                MinimumSize = new Size(GetSizeFromDpiInt(WidthSmall) + GetSizeFromDpiInt(ButtonWidth), GetSizeFromDpiInt(HeightSmall)); 
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                imageSize = GetSizeFromDpiInt(ImageSizeMedium);
                sz = gr.MeasureString(Caption, ControlFont);
                h = HeightMedium;
                // Width is the caption width plus one pixel, the image, an interspace on each side
                // of it, a right indent and the arrow part; an unscaled caption 40.4 wide gives 40
                // + 1 + 16 + 6 + 3 + 12 = 78.
                w = Convert.ToInt32(sz.Width) + 1 + imageSize + GetSizeFromDpiInt(ImageInterspaceMedium) * 2 + GetSizeFromDpiInt(CaptionRightIndentMedium) + GetSizeFromDpiInt(ButtonWidth);
                MinimumSize = new Size(w, GetSizeFromDpiInt(h));
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
            {
                // Large layout: the caption is measured against two line heights, and the helper
                // is passed a scaled 12 so that the arrow glyph drawn after the text fits.
                h = OneLineHeight * 2;
                sz = WellelinService.GetStringSizeByHeightWithArrow(gr, Caption, ControlFont, h, CurrFormat, GetSizeFromDpiInt(12));
                // Shifting left by one doubles the indent, one for each side; the next line raises
                // the width to at least four indents plus the large image (unscaled 8 + 32 = 40),
                // so a short caption never makes the control narrower than its image.
                w = Convert.ToInt32(sz.Width) + 1 + (GetSizeFromDpiInt(CaptionIndentLarge) << 1);
                w = Math.Max(w, (GetSizeFromDpiInt(CaptionIndentLarge) << 2) + GetSizeFromDpiInt(ImageSizeLarge));
                MinimumSize = new Size(w, GetSizeFromDpiInt(HeightLarge));
            }

            gr.Dispose();
            SetControlSize();



        }

        /// <summary>
        /// Sets Size to exactly MinimumSize and repaints; a shown menu is reopened so its position
        /// follows the new size.
        /// </summary>
        internal override void SetControlSize()
        {
            this.Size = new Size(MinimumSize.Width, MinimumSize.Height);
            this.Invalidate();

            if (ControlsList != null && ControlsList.IsMenuShown)
            {
                ControlsList.ReOpenMenu();
            }

        }

        /// <summary>
        /// The setter ignores equal values, so mouse moves that stay within the same part cause no
        /// extra repaints.
        /// </summary>
        protected bool IsMouseOverButton
        {
            get
            {
                return isMouseOverButton;
            }
            set
            {
                if (isMouseOverButton == value)
                {
                    return;
                }
                isMouseOverButton = value;
                this.Invalidate();
            }
        }

        protected bool IsMouseOverArrow
        {
            get
            {
                return isMouseOverArrow;
            }
            set
            {
                if (isMouseOverArrow == value)
                {
                    return;
                }
                isMouseOverArrow = value;
                this.Invalidate();
            }
        }


        /// <summary>
        /// Small and medium layouts split the display area side by side, with the arrow part as a
        /// ButtonWidth strip on the right; an unscaled 78 by 20 area gives an arrow of (66,0,12,20)
        /// and a button of (0,0,66,20).
        /// </summary>
        internal void ResizeBaseRectangles()
        {
            if (DisplayMode == RibbonTabDisplayMode.Image16Only || DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                ArrowRectangle = new Rectangle(
                     this.DisplayRectangle.X + this.DisplayRectangle.Width - GetSizeFromDpiInt(ButtonWidth),
                     this.DisplayRectangle.Y,
                     GetSizeFromDpiInt(ButtonWidth),
                     this.DisplayRectangle.Height);

                ButtonRectangle = new Rectangle(
                     this.DisplayRectangle.X,
                     this.DisplayRectangle.Y,
                     this.DisplayRectangle.Width - ArrowRectangle.Width,
                     this.DisplayRectangle.Height);
            }
            else
            {
                // Large layout splits the area top to bottom: at a height of 67 unscaled, the
                // button part is the top 39 rows and the arrow part the 28 rows below it.
                ButtonRectangle = new Rectangle(this.DisplayRectangle.X,
                     this.DisplayRectangle.Y,
                     this.DisplayRectangle.Width,
                     GetSizeFromDpiInt(ButtonHeightLarge));

                ArrowRectangle = new Rectangle(this.DisplayRectangle.X,
                    ButtonRectangle.Bottom,
                    this.DisplayRectangle.Width,
                    this.DisplayRectangle.Height - ButtonRectangle.Height);
            }

        }


        /// <summary>
        /// A point inside neither rectangle leaves both flags as they were; only OnMouseLeave
        /// clears them both.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The other flag is cleared before this one is set, so the two flags are never true
            // together.
            if (ButtonRectangle.Contains(e.Location))
            {
                IsMouseOverArrow = false;
                IsMouseOverButton = true;
            }
            else if (ArrowRectangle.Contains(e.Location))
            {
                IsMouseOverButton = false;
                IsMouseOverArrow = true;
            }

            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            IsMouseOverArrow = false;
            IsMouseOverButton = false;
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// Recomputes both parts, then draws the background, the image and caption for the current
        /// DisplayMode, and finally the arrow glyph.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color col1;
            Color col2;
            Color col3;
            Color col4;
            SolidBrush ButtonBrush;
            Pen OutlinePen;
            Pen tp;
            Rectangle r;
            Rectangle r1;
            SolidBrush tb;

            ResizeBaseRectangles();
            // Highlights only when the control is enabled and a part is hovered or the menu is
            // open. Both parts start with the first colour pairs, then the active part gets the
            // second pair; an open menu marks the arrow part even while the mouse is over the
            // button.
            if ((IsMouseOverArrow || IsMouseOverButton || ControlsList.IsMenuShown) && EnabledState == true)
            {
                col1 = Color.FromArgb(244, 246, 247);
                col2 = Color.FromArgb(177, 186, 196);
                col3 = Color.FromArgb(244, 246, 247);
                col4 = Color.FromArgb(177, 186, 196);

                if (isMouseOverArrow || ControlsList.IsMenuShown)
                {
                    col1 = Color.FromArgb(253, 238, 179);
                    col2 = Color.FromArgb(241, 196, 63);
                }
                else if (isMouseOverButton)
                {
                    col3 = Color.FromArgb(253, 238, 179);
                    col4 = Color.FromArgb(241, 196, 63);
                }
                ButtonBrush = new SolidBrush(col1);
                e.Graphics.FillRectangle(ButtonBrush, ArrowRectangle);
                if (ButtonBrush != null) { ButtonBrush.Dispose(); }
                ButtonBrush = null;

                OutlinePen = new Pen(col2);
                // The outline moves one pixel left so it shares the divider column with the
                // button's outline; in the large layout it moves one pixel up instead, to share
                // the divider row.
                r = new Rectangle(ArrowRectangle.X - 1, ArrowRectangle.Y, ArrowRectangle.Width, ArrowRectangle.Height - 1);
                if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                {
                    r = new Rectangle(ArrowRectangle.X, ArrowRectangle.Y - 1, ArrowRectangle.Width - 1, ArrowRectangle.Height);
                }
                e.Graphics.DrawRectangle(OutlinePen, r);
                if (OutlinePen != null) { OutlinePen.Dispose(); }
                OutlinePen = null;

                tb = new SolidBrush(col3);
                e.Graphics.FillRectangle(tb, ButtonRectangle);
                if (tb != null) { tb.Dispose(); }
                tb = null;

                tp = new Pen(col4);
                // DrawRectangle covers Width + 1 by Height + 1 pixels, so one is subtracted to
                // keep the outline inside the part.
                r1 = new Rectangle(ButtonRectangle.X, ButtonRectangle.Y, ButtonRectangle.Width - 1, ButtonRectangle.Height - 1);
                e.Graphics.DrawRectangle(tp, r1);
                if (tp != null) { tp.Dispose(); }
                tp = null;
            }
            else
            {
                // When not highlighted and inside a RibbonTabGroup, the fill is a vertical
                // gradient laid out over the view's BottomRectangle and mapped into this control
                // through screen coordinates, so it matches the view's background; outside a group
                // nothing is filled here.
                if (this.Parent != null && this.Parent is RibbonTabGroup)
                {
                    Point p = this.PointToClient(ParentRibbonTabView.PointToScreen(new Point(ParentRibbonTabView.BottomRectangle.X, ParentRibbonTabView.BottomRectangle.Y)));
                    Rectangle r2 = new Rectangle(p.X, p.Y, ParentRibbonTabView.BottomRectangle.Width, ParentRibbonTabView.BottomRectangle.Height);
                    LinearGradientBrush lgb = new LinearGradientBrush(r2, Color.White, Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);
                    e.Graphics.FillRectangle(lgb, this.DisplayRectangle);
                    if (lgb != null) { lgb.Dispose(); }
                    lgb = null;
                }
            }
            Int32 imageSize;
            Rectangle r3;
            Int32 imageSizeW;
            Int32 imageSizeH;
            SolidBrush tb2;
            string h;
            Stream s;
            Bitmap b;
            Rectangle r4;
            bool multiline;
            string d;
            SizeF sz;
            string[] ss;
            string CurrStr;
            Int32 pt;
            string ArrowString;
            Int32 x;
            Int32 y;

            if (DisplayMode == RibbonTabDisplayMode.Image16Only)
            {
                imageSize = GetSizeFromDpiInt(ImageSizeMedium);
                // Centres the image in the button part; integer division drops the remainder, so
                // (25 - 16) / 2 = 4 unscaled.
                r3 = new Rectangle(
                    ButtonRectangle.X + System.Convert.ToInt32((ButtonRectangle.Width - imageSize) / 2),
                    ButtonRectangle.Y + System.Convert.ToInt32((ButtonRectangle.Height - imageSize) / 2),
                    imageSize, imageSize);
                if (image != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(image, r3);
                }
                
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                imageSize = GetSizeFromDpiInt(ImageSizeMedium);
                imageSizeH = GetSizeFromDpiInt(ImageInterspaceMedium);
                r3 = new Rectangle(
                     ButtonRectangle.X + GetSizeFromDpiInt(ImageInterspaceMedium),
                    ButtonRectangle.Y + System.Convert.ToInt32((ButtonRectangle.Height - imageSize) / 2),
                    imageSize, imageSize);
                if (image != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(image, r3);
                }
                // The caption area starts a scaled 3 pixels right of the image, one pixel below
                // the top of the button part; the text is left-aligned, vertically centred and not
                // wrapped.
                r4 = new Rectangle(r3.Right + GetSizeFromDpiInt(3), ButtonRectangle.Y + 1, ButtonRectangle.Width - r3.Width - GetSizeFromDpiInt(3), ButtonRectangle.Height);
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Near;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                SolidBrush textBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(Caption, ControlFont, textBrush, r4, sf);
                if (textBrush != null) { textBrush.Dispose(); }
                textBrush = null;
                if (sf != null) { sf.Dispose(); }
                sf = null;
            }
            else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
            {
                imageSize = GetSizeFromDpiInt((Int32)ImageSizeLarge);
                imageSizeW = imageSize;
                imageSizeH = imageSize;
                if (image != null)
                {
                    // Width and height shrink to the image's own size when it is smaller, while
                    // the position below is still computed from the full scaled size.
                    imageSizeW = Math.Min(imageSizeW, image.Size.Width);
                    imageSizeH = Math.Min(imageSizeH, image.Size.Height);
                }

                // Centred horizontally in the whole control and vertically within the upper button
                // part.
                r3 = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - imageSize) / 2),
                   this.DisplayRectangle.Y + Convert.ToInt32((ButtonRectangle.Height - imageSize) / 2),
                   imageSizeW, imageSizeH);

                if (image != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(image, r3);
                }

                // The caption goes into the arrow part using CurrFormat: centred, top-aligned and
                // trimmed at word boundaries.
                r4 = new Rectangle(this.DisplayRectangle.X, ArrowRectangle.Y, this.DisplayRectangle.Width, ArrowRectangle.Height);
                tb2 = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(Caption, ControlFont, tb2, r4, CurrFormat);
                if (tb2 != null) { tb2.Dispose(); }
                tb2 = null;

            }

            // The arrow glyph is loaded from an embedded resource at every paint, and its magenta
            // pixels become transparent.
            h = "ObroVik.SharePoint.Design.";
            Assembly executing = System.Reflection.Assembly.GetExecutingAssembly();
            s = executing.GetManifestResourceStream(h + "resources.RibbonTabSplitButton.arrow.bmp");
            b = new Bitmap(s);
            b.MakeTransparent(System.Drawing.Color.Magenta);
            if (s != null)
            {
                s.Dispose();
            }

            // Default glyph position: horizontally centred in the arrow part and a scaled pixel
            // below its middle, with the glyph size scaled by GetSizeFromDpiInt.
            r4 = new Rectangle(ArrowRectangle.X + System.Convert.ToInt32((ArrowRectangle.Width - GetSizeFromDpiInt(b.Width)) / 2), ArrowRectangle.Y + System.Convert.ToInt32(ArrowRectangle.Height / 2) + GetSizeFromDpiInt(1), GetSizeFromDpiInt(b.Width), GetSizeFromDpiInt(b.Height));

            // In the large layout with a caption, the glyph is placed relative to the caption text
            // instead.
            if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption && Caption != "")
            {
                // A caption containing a space counts as multiline; the two appended spaces add
                // two empty words to the split, which add two spaces to the measured last line.
                multiline = Caption.Split(' ').Length > 1;
                d = Caption;
                if (multiline)
                {
                    d = d + "  ";
                }
                if (!multiline)
                {
                    // Single word: the glyph is centred under the one text line, a scaled 19
                    // pixels below the top of the arrow part.
                    r4 = new Rectangle(
                        this.DisplayRectangle.X + System.Convert.ToInt32((this.DisplayRectangle.Width - GetSizeFromDpiInt(b.Width)) / 2),
                        ArrowRectangle.Y + GetSizeFromDpiInt(19),
                        GetSizeFromDpiInt(b.Width), GetSizeFromDpiInt(b.Height));
                }
                else
                {
                    // Words are joined until the measured text is wider than the arrow part; the
                    // last word joined starts ArrowString, the second line, and the remaining
                    // words are appended to it. If no prefix overflows, ArrowString stays empty.
                    ss = d.Split(' ');
                    CurrStr = ss[0];
                    pt = 1;
                    ArrowString = "";
                    for(; pt < ss.Length; pt++)
                    {
                        sz = e.Graphics.MeasureString(CurrStr, ControlFont);
                        if (sz.Width > ArrowRectangle.Width)
                        {
                            ArrowString = ss[pt-1];
                            break;
                        }
                        else
                        {
                            CurrStr = CurrStr + " " + ss[pt];
                        }

                    }
                    for(; pt < ss.Length;)
                    {
                        ArrowString = ArrowString + " " + ss[pt];
                        pt++;
                    }
                    sz = e.Graphics.MeasureString(ArrowString, ControlFont);
                    // Places the glyph just right of the centred second line: an 80-wide part with
                    // a 30-wide line gives (80 - 30) / 2 + 30 = 55; y is a scaled 7 below the
                    // part's middle.
                    x = Convert.ToInt32((ArrowRectangle.Width - sz.Width) / 2 + sz.Width);
                    y = Convert.ToInt32(ArrowRectangle.Height / 2) + ArrowRectangle.Top + GetSizeFromDpiInt(7);
                    r4 = new Rectangle(x, y, GetSizeFromDpiInt(b.Width), GetSizeFromDpiInt(b.Height));
                }

            }
            
            e.Graphics.DrawImage(b, r4);
            b.Dispose();
            base.OnPaint(e);
        }
        /// <summary>
        /// Also false after Dispose, when ControlsList is null.
        /// </summary>
        internal bool IsMenuShown
        {
            get
            {
                return (ControlsList != null && ControlsList.IsMenuShown == true);
            }

        }
        internal override void ReOpenMenu()
        {
            if (ControlsList != null)
            {
                ControlsList.ReOpenMenu();
            }
        }

        /// <summary>
        /// Unlike OpenMenu, returns at once when this menu is already open, so its own menu is not
        /// closed and shown again.
        /// </summary>
        internal void OpenMenuOver()
        {
            if (IsMenuShown == true)
            {
                return;
            }

            // Closes whatever menu the view last opened, which may be this control's own, before
            // showing this one.
            if (ParentRibbonTabView.LatestOpenedMenu != null)
            {
                ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                ParentRibbonTabView.LatestOpenedMenu = null;
            }

            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
                this.Invalidate();
                // Recorded only when the list exists, so opening another control's menu can close
                // this one later.
                ParentRibbonTabView.LatestOpenedMenu = this;
            }
        }
        
        internal override void OpenMenu()
        {
            
            if (ParentRibbonTabView.LatestOpenedMenu != null)
            {
                ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                ParentRibbonTabView.LatestOpenedMenu = null;
            }

            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
                this.Invalidate();
                ParentRibbonTabView.LatestOpenedMenu = this;
            }
        }

        /// <summary>
        /// Clears the view's LatestOpenedMenu whichever control it currently names.
        /// </summary>
        internal override void CloseMenu()
        {
            if (ControlsList != null)
            { 
                ControlsList.CloseMenu();
            }

            ParentRibbonTabView.LatestOpenedMenu = null;
        }

        /// <summary>
        /// Opens the menu first if it is closed, then has the list show the selected item.
        /// </summary>
        internal void OpenMenuToSelectedControl()
        {
            if (!ControlsList.IsMenuShown)
            {
                OpenMenu();
            }

            ControlsList.OpenMenuToSelectedControl();
        }

        /// <summary>
        /// The base handler runs first; left clicks in the arrow part then toggle the menu, while
        /// clicks in the button part do nothing more here.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ArrowRectangle.Contains(e.Location))
            {
                if (!ControlsList.IsMenuShown)
                {
                    OpenMenu();
                }
                else
                {
                    CloseMenu();
                }
            }

        }
        /// <summary>
        /// Moving the control reopens a shown menu so it follows the new position.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            if (ControlsList != null && ControlsList.IsMenuShown)
            {
                ControlsList.ReOpenMenu();
            }
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// True for this control itself or for any control the menu list reports as contained.
        /// </summary>
        internal override bool ContainsControlInChilds(WellelinControl ContainedControl)
        {
            if (ContainedControl == this)
            {
                return true;
            }

            return ControlsList.ContainsControlInChilds(ContainedControl);
        }

    }
    #endregion

}
