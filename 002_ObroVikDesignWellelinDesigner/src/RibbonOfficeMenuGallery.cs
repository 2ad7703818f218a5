/*
 * Implements an office-menu entry that opens a gallery submenu: the entry owns a
 * RibbonOfficeMenuItems list (ControlsList) holding one RibbonOfficeMenuGalleryItemsContainer,
 * whose LeftControls are the gallery items. Each layout property setter re-measures the items,
 * then the container, then resets the list's control widths. Sizing runs SetControlMinimumSize,
 * which measures caption and helper text, then SetControlSize, which widens the entry to the
 * parent's MinimumChildControlsWidth and reopens the submenu. Hovering opens the submenu unless
 * the view's selected control lies in a sibling menu, and OnPaint draws a three-part hover
 * background, icon, caption and submenu arrow.
 */
namespace ObroVik.Design.WellelinDesigner
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    public class RibbonOfficeMenuGallery : WellelinControl
    {
        /// <summary>
        /// Submenu list for this entry. It is created in the constructor and disposed and set to
        /// null in Dispose, so most members check it for null before use.
        /// </summary>
        internal RibbonOfficeMenuItems ControlsList;
        /// <summary>
        /// Holds the gallery items in its LeftControls; it is added as a child control of
        /// ControlsList, so disposing that list disposes it too.
        /// </summary>
        internal RibbonOfficeMenuGalleryItemsContainer ItemsContainer;
        /// <summary>
        /// Bold variant of the caption font, used for large-size captions; this class disposes it.
        /// </summary>
        private Font ControlFontBold;
        /// <summary>
        /// Layout settings read by the items container; -1 is the initial item width and height.
        /// </summary>
        private int columns = 1;
        private int rows = 1;
        private int itemWidth = -1;
        private int itemHeight = -1;
        private bool showItemCaption = true;

        // Methods
        protected override void FillDragAndDropDefaultsLists() {
            // RibbonOfficeMenuItems is the one type this override adds to the parents list; the
            // five menu entry types go into DragAndDropShuffles.
            base.DragAndDropShuffles.Add(typeof(RibbonOfficeMenuButton));
            base.DragAndDropShuffles.Add(typeof(RibbonOfficeMenuSeparator));
            base.DragAndDropShuffles.Add(typeof(RibbonOfficeMenuCheckBox));
            base.DragAndDropShuffles.Add(typeof(RibbonOfficeMenuItems));
            base.DragAndDropShuffles.Add(typeof(RibbonOfficeMenuGallery));
            base.DragAndDropParents.Add(typeof(RibbonOfficeMenuItems));
        }

        // Properties
        public int Columns
        {
            get {
                return this.columns;
            }
            set {
                // Setting the same value does nothing; a change re-measures the items container,
                // re-lays it out, and then resets the control widths in the submenu list so the
                // list follows the container's new size.
                if (this.columns != value) {
                    this.columns = value;
                    this.ItemsContainer.SetControlMinimumSize();
                    this.ItemsContainer.WellelinRecalcControls();
                    if (this.ControlsList != null) {
                        this.ControlsList.WellelinResetControlsWidth();
                    }
                }
            }
        }

        public int Rows
        {
            get {
                return this.rows;
            }
            set {
                // Same refresh order as Columns: container minimum size, container layout, then
                // list widths.
                if (this.rows != value) {
                    this.rows = value;
                    this.ItemsContainer.SetControlMinimumSize();
                    this.ItemsContainer.WellelinRecalcControls();
                    if (this.ControlsList != null) {
                        this.ControlsList.WellelinResetControlsWidth();
                    }
                }
            }
        }

        public int ItemWidth
        {
            get {
                return this.itemWidth;
            }
            set {
                // Each item is re-measured and resized first, so the container's minimum size and
                // layout, computed next, start from the new item dimensions.
                if (this.itemWidth != value) {
                    this.itemWidth = value;
                    foreach (WellelinControl control in this.ItemsContainer.LeftControls) {
                        control.SetControlMinimumSize();
                        control.SetControlSize();
                        control.Invalidate();
                    }
                    this.ItemsContainer.SetControlMinimumSize();
                    this.ItemsContainer.WellelinRecalcControls();
                    if (this.ControlsList != null) {
                        this.ControlsList.WellelinResetControlsWidth();
                    }
                }
            }
        }

        public int ItemHeight
        {
            get {
                return this.itemHeight;
            }
            set {
                // Same order as ItemWidth: items first, then the container, then the list widths.
                if (this.itemHeight != value) {
                    this.itemHeight = value;
                    foreach (WellelinControl control in this.ItemsContainer.LeftControls) {
                        control.SetControlMinimumSize();
                        control.SetControlSize();
                        control.Invalidate();
                    }
                    this.ItemsContainer.SetControlMinimumSize();
                    this.ItemsContainer.WellelinRecalcControls();
                    if (this.ControlsList != null) {
                        this.ControlsList.WellelinResetControlsWidth();
                    }
                }
            }
        }

        public bool ShowItemCaption
        {
            get {
                return this.showItemCaption;
            }
            set {
                // Caption visibility changes item sizes, so the items are re-measured before the
                // container, as in ItemWidth.
                if (this.showItemCaption != value) {
                    this.showItemCaption = value;
                    foreach (WellelinControl control in this.ItemsContainer.LeftControls) {
                        control.SetControlMinimumSize();
                        control.SetControlSize();
                        control.Invalidate();
                    }
                    this.ItemsContainer.SetControlMinimumSize();
                    this.ItemsContainer.WellelinRecalcControls();
                    if (this.ControlsList != null) {
                        this.ControlsList.WellelinResetControlsWidth();
                    }
                }
            }
        }
        
        /// <summary>
        /// The entry starts with no parent, so the SetControlMinimumSize call below measures no
        /// text. The width falls to the larger of the scaled caption offset + 22-scaled image + 5
        /// and scaled 82, and the height to the small 22-scaled row. ControlsList is still null at
        /// that point, and the ReOpenMenu reached through SetControlSize tolerates that.
        /// </summary>
        public RibbonOfficeMenuGallery(RibbonOfficeMenuView ParentView) {
            this.ParentWellelinView = null;
            base.ParentRibbonView = null;
            base.ParentOfficeMenuView = ParentView;
            base.MinimumSize = new Size(0, 0);
            // Caption offset from the left edge, 0x23 (35) before scaling; both measuring and
            // painting pass it through GetSizeFromDpiInt.
            base.CaptionLeftInterspace = 0x23;
            base.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f));
            // CurrFormat is shared by measuring and painting. OnPaint switches its LineAlignment
            // between Center and Near, so each paint resets it first.
            base.CurrFormat = new StringFormat();
            base.CurrFormat.Alignment = StringAlignment.Near;
            base.CurrFormat.LineAlignment = StringAlignment.Center;
            base.CurrFormat.Trimming = StringTrimming.Word;
            this.ControlFontBold = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f), FontStyle.Bold);
            base.IsMouseOverInvalidate = true;
            base.IsDragAndDropAllowed = true;
            base.HelperTextAllowed = false;
            base.AllowedCloseMenuIfSelected = false;
            base.EnabledStateAllowed = true;
            this.SetControlMinimumSize();
            // The list and container are built after the first sizing pass, and the container
            // becomes the list's content.
            this.ControlsList = new RibbonOfficeMenuItems(ParentView, this);
            this.ItemsContainer = new RibbonOfficeMenuGalleryItemsContainer(ParentView, this);
            this.ControlsList.Controls.Add(this.ItemsContainer);
        }
        
        protected override void Dispose(bool disposing) {
            // Disposing the list also disposes the container it holds. Nulling the fields makes
            // the later null checks in the menu methods skip them.
            if (this.ControlsList != null) {
                this.ControlsList.Dispose();
                this.ControlsList = null;
            }
            if (this.ControlFontBold != null) {
                this.ControlFontBold.Dispose();
                this.ControlFontBold = null;
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// ReOpenMenu, OpenMenu and CloseMenu forward to the submenu list and do nothing while it
        /// is null.
        /// </summary>
        internal override void ReOpenMenu() {
            if (this.ControlsList != null) {
                this.ControlsList.ReOpenMenu();
            }
        }
        
        internal override void OpenMenu() {
            if (this.ControlsList != null) {
                this.ControlsList.ShowMenu();
            }
        }
        
        internal override void CloseMenu() {
            if (this.ControlsList != null) {
                this.ControlsList.CloseMenu();
            }
        }
        
        /// <summary>
        /// With FirstStep true, the search scope is this entry's parent container, that is, its
        /// sibling entries; with false, it is this entry's own submenu list. Returns true when the
        /// view's SelectedControl is one of the gallery items, the list itself (recursive step
        /// only), a direct child of the scope, or is found recursively inside a split button, items
        /// list or gallery in the scope. A null scope, such as no parent in the first step, gives
        /// false.
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool FirstStep) {
            WellelinControl parentOfficeMenuControl = null;
            if (FirstStep) {
                parentOfficeMenuControl = this.Parent as WellelinControl;
            } else {
                parentOfficeMenuControl = this.ControlsList;
            }
            if (parentOfficeMenuControl != null) {
                // The gallery's own items are checked in both steps.
                foreach (WellelinControl ownControl in this.ItemsContainer.LeftControls)
                {
                    if (ownControl == this.ParentOfficeMenuView.SelectedControl)
                    {
                        return true;
                    }
                }
                // The submenu list counts as a match only in the recursive call; in the first step
                // the scope is the parent, not this entry's child menu.
                if ((!FirstStep) && (parentOfficeMenuControl == this.ParentOfficeMenuView.SelectedControl)) {
                    return true;
                }
                foreach (WellelinControl control in parentOfficeMenuControl.LeftControls) {
                    if (control == this.ParentOfficeMenuView.SelectedControl)
                    {
                        return true;
                    }
                    // In the first step this entry is skipped, because its own items were checked
                    // above; every other nested menu in the scope is searched with FirstStep
                    // false.
                    if (control is RibbonOfficeMenuSplitButton) {
                        if ((FirstStep && (control == this)) || (!(control as RibbonOfficeMenuSplitButton).IsSelectedControlInChildMenus(false))) {
                            continue;
                        }
                        return true;
                    }
                    if (control is RibbonOfficeMenuItems) {
                        if ((FirstStep && (control == this)) || (!(control as RibbonOfficeMenuItems).IsSelectedControlInChildMenus(false))) {
                            continue;
                        }
                        return true;
                    }
                    // Galleries use one combined condition instead of continue, with the same
                    // effect: self is skipped in the first step and any other gallery is searched.
                    if ((control is RibbonOfficeMenuGallery) && !(FirstStep && (control == this))) {
                        if ((control as RibbonOfficeMenuGallery).IsSelectedControlInChildMenus(false)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected override void OnMouseEnter(EventArgs e) {
            // Hovering opens the submenu only when it is not already shown and the view's
            // SelectedControl is not within the parent menu or the nested menus beside this entry.
            if (((this.ControlsList != null) && (!this.ControlsList.IsMenuShown)) && (!this.IsSelectedControlInChildMenus(true))) {
                this.OpenMenu();
            }
            base.OnMouseEnter(e);
        }
        
        /// <summary>
        /// Bold unless the entry sits in a RibbonOfficeMenuItems list whose ParentMenu is a
        /// RibbonOfficeMenuView. With no parent, or a parent of another type, the result is true.
        /// </summary>
        internal bool isFontBold() {
            bool fontBold = true;
            if (this.Parent != null) {
                RibbonOfficeMenuItems parentMenu = this.Parent as RibbonOfficeMenuItems;
                if (((parentMenu != null) && (parentMenu.ParentMenu != null)) && (parentMenu.ParentMenu is RibbonOfficeMenuView)) {
                    fontBold = false;
                }
            }
            return fontBold;
        }

        /// <summary>
        /// Large when the parent list's ItemSize is Large. Otherwise it is large when the parent
        /// list's ParentMenu is either a Large RibbonOfficeMenuItems or a RibbonOfficeMenuView. No
        /// parent, a non-list parent, or a null ParentMenu gives false.
        /// </summary>
        private bool isLargeSize() {
            bool isLarge = false;
            if (this.Parent != null) {
                RibbonOfficeMenuItems parentMenu = this.Parent as RibbonOfficeMenuItems;
                if (parentMenu != null) {
                    if (parentMenu.ItemSize == ItemSizesEnum.Large) {
                        isLarge = true;
                    } else if (parentMenu.ParentMenu != null) {
                        if ((parentMenu.ParentMenu is RibbonOfficeMenuItems) && ((parentMenu.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large)) {
                            isLarge = true;
                        }
                        if (parentMenu.ParentMenu is RibbonOfficeMenuView) {
                            isLarge = true;
                        }
                    }
                }
            }
            return isLarge;
        }

        /// <summary>
        /// Row height in DPI-scaled pixels: 22 for small entries, or 44 for large ones plus 8 when
        /// helper text is non-empty. At a scale where GetSizeFromDpi returns its argument, a large
        /// entry with helper text is 44 + 8 = 52.
        /// </summary>
        private int GetHeightFromParent() {
            int heightFromParent = Convert.ToInt32(this.GetSizeFromDpi(22f));
            if (this.isLargeSize()) {
                heightFromParent = Convert.ToInt32(this.GetSizeFromDpi(44f));
                if (((this.HelperText != null) && (this.HelperText != ""))) {
                    heightFromParent += this.GetSizeFromDpiInt(8f);
                }
            }
            return heightFromParent;
        }

        /// <summary>
        /// Minimum width is the wider of image column + caption offset + caption and image column +
        /// offset + helper text, with a floor of 82 scaled; the height comes from
        /// GetHeightFromParent.
        /// </summary>
        internal override void SetControlMinimumSize() {
            Graphics g = this.CreateGraphics();
            int imageSize = this.GetSizeFromDpiInt(22f);
            SizeF captionSizeF = new SizeF(0f, 0f);
            SizeF helperSizeF = new SizeF(0f, 0f);
            // Without a parent the text sizes stay zero, because the size class cannot be
            // determined; only the width floor and image column then apply.
            if (this.Parent != null) {
                if (this.isLargeSize()) {
                    // Large entries widen the image column by 10 unscaled pixels, and measure the
                    // caption in bold at one line height and the helper text at two.
                    imageSize += 10;
                    if (this.Caption != null) {
                        captionSizeF = WellelinService.GetStringSizeByHeight(g, this.Caption, this.ControlFontBold, this.OneLineHeight + this.GetSizeFromDpiInt(5f), this.CurrFormat);
                    }
                    if (this.HelperText != null) {
                        helperSizeF = WellelinService.GetStringSizeByHeight(g, this.HelperText, this.ControlFont, (this.OneLineHeight * 2) + this.GetSizeFromDpiInt(5f), this.CurrFormat);
                    }
                } else {
                    // Small entries measure only the caption, in the regular font, with an
                    // unscaled 5-pixel height allowance.
                    captionSizeF = WellelinService.GetStringSizeByHeight(g, this.Caption, this.ControlFont, this.OneLineHeight + 5, this.CurrFormat);
                }
            }
            // At a scale where the DPI helpers return their argument, a small caption 60 wide
            // gives 60 + 35 + 22 + 5 = 122, above the floor. With no caption the sum is 35 + 22 +
            // 5 = 62, so the floor of 82 wins.
            int neededWidth = Math.Max((Convert.ToInt32(captionSizeF.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace)) + (imageSize + 5), this.GetSizeFromDpiInt(82f));
            // Helper width counts only for large entries, where imageSize is 32 at that scale: a
            // helper 100 wide needs 100 + 35 + 32 = 167.
            neededWidth = Math.Max(neededWidth, (Convert.ToInt32(helperSizeF.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace)) + imageSize);
            base.MinimumSize = new Size(neededWidth, this.GetHeightFromParent());
            g.Dispose();
            // Applies the new minimum at once, so the actual size and an open submenu follow it.
            this.SetControlSize();
        }

        internal override void SetControlSize() {
            // Takes the parent's MinimumChildControlsWidth when it exceeds the entry's own minimum
            // plus one. A parent width of 150 with a minimum of 122 gives 150; a parent width of
            // 100 gives 123.
            int neededWidth = 0;
            if (this.Parent != null) {
                neededWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }
            Size ms = this.MinimumSize;
            neededWidth = Math.Max(ms.Width + 1, neededWidth);
            this.Size = new Size(neededWidth, this.MinimumSize.Height);
            this.Invalidate();
            // Reopens the submenu after each resize; nothing happens while ControlsList is null.
            this.ReOpenMenu();
        }

        public bool IsIncludeParent(WellelinControl IncludedParent) {
            // False when the submenu list is gone; otherwise the list decides.
            return ((this.ControlsList != null) && this.ControlsList.IsIncludeParent(IncludedParent));
        }
        
        protected override void OnPaint(PaintEventArgs e) {
            // The whole area is cleared to white first, and the hover background, icon, caption
            // and arrow are layered over it.
            using (SolidBrush brushWhite = new SolidBrush(Color.White)) {
                e.Graphics.FillRectangle(brushWhite, this.DisplayRectangle);
            }
            // The hover background is drawn while the mouse is over the entry or its submenu is
            // open, and only when enabled; large entries use the large bitmap set.
            if (this.IsMouseOver || ((this.ControlsList != null) && this.ControlsList.IsMenuShown)) {
                if (this.EnabledState) {
                    // BackGround
                    string extName = "normal.bmp";
                    if (this.isLargeSize()) {
                        extName = "large.bmp";
                    }
                    Assembly ass = Assembly.GetExecutingAssembly();
                    Stream resName = ass.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.left-" + extName);
                    Bitmap bitmapLeft = new Bitmap(resName);
                    // Left and right slices keep their bitmap widths, scaled for DPI, and stretch
                    // to full height; the centre slice fills the width between them. A width of
                    // 200 with 3-pixel slices at unit scale leaves a centre of 194.
                    Rectangle displayRectangleLeft = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.GetSizeFromDpiInt(bitmapLeft.Size.Width), this.DisplayRectangle.Height);
                    e.Graphics.DrawImage(bitmapLeft, displayRectangleLeft);
                    if (resName != null) {
                        resName.Dispose();
                    }
                    bitmapLeft.Dispose();

                    ass = Assembly.GetExecutingAssembly();
                    resName = ass.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.right-" + extName);
                    Bitmap bitmapRight = new Bitmap(resName);
                    Rectangle displayRectangleRight = new Rectangle(this.DisplayRectangle.Right - this.GetSizeFromDpiInt(bitmapRight.Size.Width), this.DisplayRectangle.Top, this.GetSizeFromDpiInt(bitmapRight.Size.Width), this.DisplayRectangle.Height);
                    e.Graphics.DrawImage(bitmapRight, displayRectangleRight);
                    if (resName != null) {
                        resName.Dispose();
                    }
                    bitmapRight.Dispose();
                    
                    ass = Assembly.GetExecutingAssembly();
                    resName = ass.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.center-" + extName);
                    Bitmap bitmapCenter = new Bitmap(resName);
                    Rectangle displayRectangleCenter = new Rectangle(displayRectangleLeft.Right, this.DisplayRectangle.Top, this.DisplayRectangle.Width - displayRectangleLeft.Width - displayRectangleRight.Width, this.DisplayRectangle.Height);
                    e.Graphics.DrawImage(bitmapCenter, displayRectangleCenter);
                    if (resName != null) {
                        resName.Dispose();
                    }
                    bitmapCenter.Dispose();
                }
            }
            
            Rectangle imageRectangle = new Rectangle();
            int imageSize = 0;
            int imageLeft = 0;
            // Large icons are 32 scaled with a left inset of 7, small ones 16 scaled with an inset
            // of 4. The icon is centred vertically, so a height of 44 and an icon of 32 give a top
            // of 6.
            if (this.isLargeSize()) {
                imageSize = this.GetSizeFromDpiInt(32f);
                imageLeft = 7;
            } else {
                imageSize = this.GetSizeFromDpiInt(16f);
                imageLeft = 4;
            }
            if (this.image != null) {
                imageRectangle = new Rectangle(this.DisplayRectangle.X + imageLeft, (this.DisplayRectangle.Height - imageSize) / 2, imageSize, imageSize);
                // Disabled entries draw a grayscale copy, which is disposed right after drawing.
                if (this.EnabledState) {
                    e.Graphics.DrawImage(this.image, imageRectangle);
                } else {
                    using (Image grayImage = WellelinService.ConvertToGrayscale(this.image)) {
                        e.Graphics.DrawImage(grayImage, imageRectangle);
                    }
                }
            }

            SolidBrush brushText;
            // The caption offset is scaled here, as it is in SetControlMinimumSize.
            int displayLeft = this.GetSizeFromDpiInt(this.CaptionLeftInterspace);
            // The caption box starts after the scaled offset and gives up twice the icon inset on
            // the right; its height is the row height, not the control height.
            Rectangle displayCaptionRectangle = new Rectangle(this.DisplayRectangle.X + displayLeft, this.DisplayRectangle.Y, this.DisplayRectangle.Width - displayLeft - (imageLeft * 2), this.GetHeightFromParent());
            if (!this.EnabledState) {
                brushText = new SolidBrush(WellelinService.NotEnabledColor);
            } else {
                brushText = new SolidBrush(Color.FromArgb(0x00, 0x15, 0x6e));
            }
            // The helper branch below leaves the shared format at Near, so it is put back to
            // Center before each layout.
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            if (this.isLargeSize()) {
                // Large entries shift the text a further 10 scaled pixels to the right.
                displayLeft += this.GetSizeFromDpiInt(10);
                if (this.HelperText != null) {
                    if (this.HelperText != "") {
                        // With non-empty helper text, the bold caption goes in a 10-pixel strip 5
                        // pixels below the top. The helper text fills the space below it,
                        // top-aligned.
                        displayCaptionRectangle = new Rectangle(this.DisplayRectangle.X + displayLeft, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - displayLeft - (imageLeft * 2), (10));
                        e.Graphics.DrawString(this.Caption, this.ControlFontBold, brushText, displayCaptionRectangle, this.CurrFormat);
                        Rectangle displayHelperRectangle = new Rectangle(this.DisplayRectangle.X + displayLeft, this.DisplayRectangle.Y + displayCaptionRectangle.Bottom + 3, this.DisplayRectangle.Width - displayLeft - (imageLeft * 2), this.Height - displayCaptionRectangle.Height - 3);
                        this.CurrFormat.LineAlignment = StringAlignment.Near;
                        e.Graphics.DrawString(this.HelperText, this.ControlFont, brushText, displayHelperRectangle, this.CurrFormat);
                    } else {
                        // An empty helper string is laid out like a missing one: one caption line
                        // centred in the row, bold or regular as isFontBold decides.
                        displayCaptionRectangle = new Rectangle(this.DisplayRectangle.X + displayLeft, this.DisplayRectangle.Y, this.DisplayRectangle.Width - displayLeft - (imageLeft * 2), this.GetHeightFromParent());
                        if (this.isFontBold()) {
                            e.Graphics.DrawString(this.Caption, this.ControlFontBold, brushText, displayCaptionRectangle, this.CurrFormat);
                        } else {
                            e.Graphics.DrawString(this.Caption, this.ControlFont, brushText, displayCaptionRectangle, this.CurrFormat);
                        }
                    }
                } else {
                    displayCaptionRectangle = new Rectangle(this.DisplayRectangle.X + displayLeft, this.DisplayRectangle.Y, this.DisplayRectangle.Width - displayLeft - (imageLeft * 2), this.GetHeightFromParent());
                    if (this.isFontBold()) {
                        e.Graphics.DrawString(this.Caption, this.ControlFontBold, brushText, displayCaptionRectangle, this.CurrFormat);
                    } else {
                        e.Graphics.DrawString(this.Caption, this.ControlFont, brushText, displayCaptionRectangle, this.CurrFormat);
                    }
                }
            } else {
                // && binds tighter than ||, so this reads as (not hovered and submenu not shown)
                // or disabled. In that case a gray vertical line is drawn 12 scaled pixels left of
                // the caption, and the area left of that line is filled with a flat colour.
                if (!this.IsMouseOver && !this.ControlsList.IsMenuShown || !this.EnabledState) {
                    Pen penBorder = new Pen(Color.FromArgb(197, 197, 197), 1);
                    Point[] pointsBorder = new Point[2];
                    pointsBorder[0] = new Point(displayCaptionRectangle.Left - this.GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    pointsBorder[1] = new Point(displayCaptionRectangle.Left - this.GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                    e.Graphics.DrawLine(penBorder, pointsBorder[0], pointsBorder[1]);
                    if (penBorder != null) {
                        penBorder.Dispose();
                    }

                    Rectangle rectangleTransparent = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, displayCaptionRectangle.Left - this.GetSizeFromDpiInt(12), this.DisplayRectangle.Height);
                    SolidBrush brushTransparent = new SolidBrush(Color.FromArgb(0xe9, 0xee, 0xee));
                    e.Graphics.FillRectangle(brushTransparent, rectangleTransparent);
                    if (brushTransparent != null) {
                        brushTransparent.Dispose();
                    }
                }
                // Small entries use the regular font whatever isFontBold returns.
                e.Graphics.DrawString(this.Caption, this.ControlFont, brushText, displayCaptionRectangle, this.CurrFormat);
            }
            if (brushText != null) {
                brushText.Dispose();
            }
            
            Assembly assArrow = Assembly.GetExecutingAssembly();
            // The submenu arrow is an embedded bitmap whose magenta pixels are made transparent.
            // It is placed 13 unscaled pixels in from the right edge and centred vertically.
            Stream resArrow = assArrow.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenu.arrow.bmp");
            Bitmap bitmapArrow = new Bitmap(resArrow);
            bitmapArrow.MakeTransparent(Color.Magenta);
            imageRectangle = new Rectangle(this.DisplayRectangle.Right - 13, Convert.ToInt32((this.DisplayRectangle.Height - bitmapArrow.Height) / 2), bitmapArrow.Width, bitmapArrow.Height);
            e.Graphics.DrawImage(bitmapArrow, imageRectangle);
            bitmapArrow.Dispose();
            if (resArrow != null) {
                resArrow.Dispose();
            }

            // The base paint runs after all of this entry's own drawing.
            base.OnPaint(e);
        }
    }
}
