/*
 * Implements one menu element of the office-style menu designer, which plays one of two roles
 * depending on ParentMenu. With ParentMenu set it is a popup list that stacks child rows inside
 * the RibbonOfficeMenuView; with ParentMenu null it is a row inside such a list that opens its own
 * popup list, held in ControlsList. Sizing runs in a fixed order: SetControlMinimumSize measures,
 * SetControlSize applies the size, WellelinResetControlsWidth spreads the shared row width to the
 * children, and WellelinRecalcControls stacks them vertically. Opening and closing cascade through
 * nested lists of split buttons, entries and galleries, and ShowMenu closes sibling popups before
 * showing one. IsSelectedControlInChildMenus and OpenMenuToSelectedControl walk this tree to find
 * and reveal the view's SelectedControl.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.IO;
using ObroVik.Design;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonOfficeMenuItems : WellelinDesigner.WellelinControl {
        /// <summary>
        /// Decides the role everywhere in this class: non-null means this control is a popup list
        /// owned by that control, and null means it is an entry row.
        /// </summary>
        internal WellelinControl ParentMenu;
        /// <summary>
        /// Used on an entry: the popup list it opens, closes and reopens. The constructor leaves it
        /// null, so OpenMenu, CloseMenu and ReOpenMenu on an entry do nothing until a list is
        /// assigned.
        /// </summary>
        internal RibbonOfficeMenuItems ControlsList;
        /// <summary>
        /// Set only by ShowMenu and cleared by CloseMenu on a list; entries read their list's flag
        /// to decide whether to paint the hover highlight and whether to reposition open popups.
        /// </summary>
        internal bool IsMenuShown;

        /// <summary>
        /// Bold variant of ControlFont, created in the constructor and released in Dispose; it is
        /// used to measure and draw captions at large size.
        /// </summary>
        private Font ControlFontBold = null;

        private ItemSizesEnum itemSize;
        /// <summary>
        /// Changing the size remeasures heights first and then widths. Setting the value it already
        /// has does nothing.
        /// </summary>
        public ItemSizesEnum ItemSize {
            get { return this.itemSize; }
            set {
                if (this.itemSize == value)
                    return;
                this.itemSize = value;
                // Heights must be settled before widths, because WellelinResetControlsWidth sizes
                // rows using the minimum sizes that were just recomputed.
                this.WellelinResetItemSizes();
                this.WellelinResetControlsWidth();
            }
        }
        /// <summary>
        /// On an entry (ParentMenu null), the call is forwarded to its popup list when one is
        /// assigned. On a list, every child is re-measured first, then the
        /// children are restacked, and then the containing list is restacked so it picks up the new
        /// heights.
        /// </summary>
        internal void WellelinResetItemSizes() {
            if (this.ParentMenu != null) {
                // Children have to be re-measured because a child entry's isLargeSize reads this
                // list's ItemSize, so its MinimumSize height changes with it.
                foreach (WellelinControl control in this.LeftControls)
                    control.SetControlMinimumSize();
                this.WellelinRecalcControls();
                if (this.Parent != null)
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                this.Invalidate();
            }
            else if (this.ControlsList != null)
                this.ControlsList.WellelinResetItemSizes();
        }

        /// <summary>
        /// Registers the five child row types in DragAndDropShuffles, and registers this class as
        /// the only entry in DragAndDropParents.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
            this.DragAndDropShuffles.Add(typeof(WellelinDesigner.RibbonOfficeMenuButton));
            this.DragAndDropShuffles.Add(typeof(WellelinDesigner.RibbonOfficeMenuSeparator));
            this.DragAndDropShuffles.Add(typeof(WellelinDesigner.RibbonOfficeMenuCheckBox));
            this.DragAndDropShuffles.Add(typeof(WellelinDesigner.RibbonOfficeMenuItems));
            this.DragAndDropShuffles.Add(typeof(WellelinDesigner.RibbonOfficeMenuGallery));
            this.DragAndDropParents.Add(typeof(WellelinDesigner.RibbonOfficeMenuItems));
        }

        /// <summary>
        /// parentView is dereferenced right away, so it must not be null. The control is first
        /// added to the view itself. An entry created by AddRibbonMenu is then moved into its list
        /// when that list adds it to its own Controls collection, because a Windows Forms control
        /// has only one parent.
        /// </summary>
        public RibbonOfficeMenuItems(RibbonOfficeMenuView parentView, WellelinControl parentMenu) {
            this.ParentMenu = parentMenu;
            this.ParentRibbonView = null;
            this.ParentOfficeMenuView = parentView;
            parentView.Controls.Add(this);
            // The minimum size is cleared before any measuring, so the SetControlMinimumSize call
            // below starts from zero and not from a default size.
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.CaptionLeftInterspace = 35;
            // Both fonts are scaled for the screen DPI, so text measured in SetControlMinimumSize
            // matches the text drawn in OnPaint.
            this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            this.CurrFormat.Trimming = System.Drawing.StringTrimming.Word;

            this.ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            // The control starts hidden. For a list, ShowMenu is what makes it visible.
            this.Visible = false;
            this.HelperTextAllowed = false;
            // The field starts at its default value, Normal, so this assignment returns early in
            // the setter and does not reach WellelinResetItemSizes. That matters here, because
            // ControlsList is still null at this point.
            this.ItemSize = ItemSizesEnum.Normal;
            this.IsMouseOverInvalidate = false;
            this.IsDragAndDropAllowed = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.TopControlsInterspace = 2;

            // The size is measured once at construction, while the parent is still the view. An
            // entry takes the normal-size path here, since isLargeSize only looks at a parent that
            // is a list of this type.
            this.SetControlMinimumSize();
            this.SetControlSize();

            // Assigned after the sizing calls, so during construction ReOpenMenu on an entry finds
            // no list and returns.
            this.ControlsList = null;
        }

        /// <summary>
        /// An entry owns its popup list and disposes it together with itself. Each reference is
        /// nulled after disposal so that a second Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (this.ControlsList != null) {
                this.ControlsList.Dispose();
                this.ControlsList = null;
            }

            if (this.ControlFontBold != null) {
                this.ControlFontBold.Dispose();
                this.ControlFontBold = null;
            }
            // The base class is disposed last, after this class's own resources are released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns false only when the parent is a list owned directly by the RibbonOfficeMenuView,
        /// so entries in that top-level list draw regular captions and deeper entries draw bold
        /// ones. OnPaint uses it only for large captions without helper text.
        /// </summary>
        private bool isFontBold() {
            bool res = true;
            if (this.Parent != null) {
                RibbonOfficeMenuItems parent = this.Parent as RibbonOfficeMenuItems;
                if (parent != null && parent.ParentMenu != null && parent.ParentMenu is RibbonOfficeMenuView)
                    res = false;
            }
            return res;
        }
        /// <summary>
        /// The result only ever changes from false to true, so any one rule is enough. A rule can
        /// come from this list's own ItemSize, the ItemSize of the list owning it, the ItemSize of
        /// the parent list, or the ItemSize of the list owning that parent. An entry whose parent
        /// list is owned directly by the RibbonOfficeMenuView always counts as large.
        /// </summary>
        private bool isLargeSize() {
            bool res = false;
            if (this.ParentMenu != null) {
                if (this.ItemSize == ItemSizesEnum.Large)
                    res = true;
                if (this.ParentMenu is RibbonOfficeMenuItems && (this.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large)
                    res = true;
            }
            if (this.Parent != null) {
                RibbonOfficeMenuItems parent = this.Parent as RibbonOfficeMenuItems;
                if (parent != null) {
                    if (parent.ItemSize == ItemSizesEnum.Large)
                        res = true;
                    else if (parent.ParentMenu != null) {
                        if (parent.ParentMenu is RibbonOfficeMenuItems && (parent.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large)
                            res = true;
                        if (parent.ParentMenu is RibbonOfficeMenuView)
                            res = true;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Row height is 22 at normal size and 44 at large size, both DPI-scaled. A large row with
        /// non-empty helper text gets 8 more, so 44 + 8 = 52 before scaling.
        /// </summary>
        private int GetHeightFromParent() {
            int res = Convert.ToInt32(this.GetSizeFromDpi(22));
            if (this.isLargeSize()) {
                res = Convert.ToInt32(this.GetSizeFromDpi(44));
                // Helper text only adds height at large size. A normal-size row ignores it here.
                if (this.HelperText != null && this.HelperText != "")
                    res += GetSizeFromDpiInt(8);
            }
            return res;
        }

        /// <summary>
        /// A list gets a fixed minimum size, then is resized and its rows are widened. An entry
        /// measures its caption and helper text to get a width, and takes its height from
        /// GetHeightFromParent.
        /// </summary>
        internal override void SetControlMinimumSize() {
            if (this.ParentMenu != null) {
                // The default minimum is 30 wide and 24 high, DPI-scaled, for a list that opens
                // beside its owner row.
                int controlHeight = GetSizeFromDpiInt(24);
                int controlWidth = GetSizeFromDpiInt(30);

                bool isFirstChild = true;
                if (this.ParentMenu != null) {
                    // When the owner sits in a list owned directly by the view, this list fills
                    // the view's CenterPopupsRectangle instead, less 2 in height and 12 in width.
                    if (this.ParentMenu.Parent != null && this.ParentMenu.Parent is RibbonOfficeMenuItems && (this.ParentMenu.Parent as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuView)
                        isFirstChild = false;
                    if (!isFirstChild) {
                        controlHeight = this.ParentOfficeMenuView.CenterPopupsRectangle.Height - GetSizeFromDpiInt(2);
                        controlWidth = this.ParentOfficeMenuView.CenterPopupsRectangle.Width - GetSizeFromDpiInt(12);
                    }
                }
                this.MinimumSize = new Size(controlWidth, controlHeight);

                // A gallery owner's item container is re-measured as well, because
                // WellelinResetControlsWidth below reads that container's minimum width.
                if (!isFirstChild && this.ParentMenu != null && this.ParentMenu is RibbonOfficeMenuGallery)
                    (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.SetControlMinimumSize();

                // The new size is applied before the rows are widened, so
                // WellelinResetControlsWidth works from the updated MinimumSize.
                this.SetControlSize();
                this.WellelinResetControlsWidth();
            }
            else {
                // The Graphics object is used only for measuring and is disposed once the width is
                // known. With no parent, both text sizes stay zero.
                Graphics graphics = CreateGraphics();
                int minWidth = GetSizeFromDpiInt(22);
                SizeF captionSize = new SizeF(0, 0);
                SizeF helperTextSize = new SizeF(0, 0);
                if (this.Parent != null) {
                    if (this.isLargeSize()) {
                        minWidth += 10;
                        // At large size the caption is measured in the bold font within one line,
                        // and the helper text is measured within two lines, so the wider of the
                        // two sets the width.
                        if (Caption != null)
                            captionSize = WellelinService.GetStringSizeByHeight(graphics, Caption, this.ControlFontBold, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                        if (this.HelperText != null)
                            helperTextSize = WellelinService.GetStringSizeByHeight(graphics, HelperText, this.ControlFont, OneLineHeight * 2 + GetSizeFromDpiInt(5), CurrFormat);
                    }
                    else
                        captionSize = WellelinService.GetStringSizeByHeight(graphics, Caption, this.ControlFont, OneLineHeight + 5, CurrFormat);
                }
                // Example, if the DPI helpers return their input unchanged: a normal caption 100
                // wide gives 100 + 35 + 22 + 5 = 162, which is more than 82. An empty measurement
                // gives 35 + 22 + 5 = 62, so the floor of 82 is used.
                int neededWidth = Math.Max(Convert.ToInt32(captionSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + minWidth + 5, GetSizeFromDpiInt(82));
                // Helper text can widen the row further. It gets no extra 5 of padding.
                neededWidth = Math.Max(neededWidth, Convert.ToInt32(helperTextSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + minWidth);
                this.MinimumSize = new Size(neededWidth, GetHeightFromParent());
                graphics.Dispose();
                this.SetControlSize();
            }
        }
        /// <summary>
        /// A list's width never shrinks below its current width, while its height always follows
        /// MinimumSize. An entry's width is at least its parent's MinimumChildControlsWidth, so
        /// every row in a list is as wide as the widest row.
        /// </summary>
        internal override void SetControlSize() {
            if (this.ParentMenu != null) {
                int newWidth = Math.Max(this.MinimumSize.Width, this.Width);
                this.Size = new Size(newWidth, this.MinimumSize.Height);
            }
            else {
                // Without a parent, only the entry's own minimum width counts.
                int newWidth = 0;
                if (this.Parent != null)
                    newWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
                newWidth = Math.Max(this.MinimumSize.Width, newWidth);
                this.Size = new Size(newWidth, this.MinimumSize.Height);
                // After resizing, the entry repaints and asks its open popup list to follow the
                // new size. ReOpenMenu does nothing when no list is assigned.
                this.Invalidate();
                this.ReOpenMenu();
            }
        }

        internal bool IsIncludeParent(WellelinControl IncludedParent) {
            if (this.ParentMenu != null)
                return false;
            return this.ControlsList != null && this.ControlsList.IsIncludeParent(IncludedParent);
        }

        /// <summary>
        /// A list paints a white background, its separators, a border and an icon gutter. An entry
        /// paints its highlight, image, caption, helper text and submenu arrow. base.OnPaint runs
        /// last, so Paint event handlers draw on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            System.Reflection.Assembly assembly;
            Stream imageStream;
            SolidBrush brush;
            if (this.ParentMenu != null) {
                // Rows are children of the list, so only the gaps between rows and the separator
                // areas show this background.
                brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                e.Graphics.FillRectangle(brush, this.DisplayRectangle);
                brush.Dispose();

                Pen pen = null;
                foreach (WellelinControl control in this.LeftControls) {
                    // A new gray pen is made for each separator and disposed at the end of that
                    // separator's block.
                    if (control is RibbonOfficeMenuSeparator)  {
                        pen = new Pen(Color.FromArgb(197, 197, 197), 1);
                        // A captioned separator is drawn as a tinted band across the full width,
                        // with gray lines at its top and bottom edges and a white line just below
                        // the top one.
                        if (control.Caption != null && control.Caption != "") {
                            Rectangle CaptionRectangle = new Rectangle(this.DisplayRectangle.Left, control.Top, this.DisplayRectangle.Width, control.Height);
                            System.Drawing.SolidBrush backgroundBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(221, 231, 238));
                            e.Graphics.FillRectangle(backgroundBrush, CaptionRectangle);
                            if (backgroundBrush != null) {
                                backgroundBrush.Dispose();
                            }
                            Point[] points;
                            points = new Point[2];
                            points[0] = new Point(CaptionRectangle.Left, CaptionRectangle.Top);
                            points[1] = new Point(CaptionRectangle.Right, CaptionRectangle.Top);
                            e.Graphics.DrawLine(pen, points[0], points[1]);
                            points = new Point[2];
                            points[0] = new Point(CaptionRectangle.Left, CaptionRectangle.Bottom - 1);
                            points[1] = new Point(CaptionRectangle.Right, CaptionRectangle.Bottom - 1);
                            e.Graphics.DrawLine(pen, points[0], points[1]);
                            // The gray pen is disposed before it is replaced. The white pen
                            // reaches the disposal below.
                            pen.Dispose();
                            pen = new Pen(Color.White, 1);
                            points = new Point[2];
                            points[0] = new Point(CaptionRectangle.Left, CaptionRectangle.Top+1);
                            points[1] = new Point(CaptionRectangle.Right, CaptionRectangle.Top + 1);
                            e.Graphics.DrawLine(pen, points[0], points[1]);
                        }
                        else {
                            // An uncaptioned separator is a single gray line at half its height,
                            // starting 10 pixels in from the left. For example, a height of 9
                            // gives an offset of 4 because of integer division.
                            Rectangle lineRectangle = new Rectangle(this.DisplayRectangle.Left + 10, control.Top, this.DisplayRectangle.Width - 10, control.Height);
                            Point[] points = new Point[2];
                            points[0] = new Point(lineRectangle.Left, control.Top + Convert.ToInt32(lineRectangle.Height / 2));
                            points[1] = new Point(lineRectangle.Right, control.Top + Convert.ToInt32(lineRectangle.Height / 2));
                            e.Graphics.DrawLine(pen, points[0], points[1]);
                        }
                        // This disposes whichever pen is current: the white pen in the captioned
                        // case, or the gray pen in the uncaptioned case.
                        if (pen != null) {
                            pen.Dispose();
                        }
                    }
                }
                // The border is drawn only on lists not owned directly by the view. Short diagonal
                // strokes at each end cut the four corners by 2 pixels.
                if (!(this.ParentMenu is RibbonOfficeMenuView)) {
                    pen = new Pen(Color.FromArgb(134, 134, 134), 1);

                    Point[] points;
                    points = new Point[4];
                    // Top edge: from 2 below the top-left corner, diagonally to the top, across,
                    // and diagonally back down at the right.
                    points[0] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                    points[1] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                    points[2] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                    points[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                    e.Graphics.DrawLines(pen, points);

                    points = new Point[4];
                    points[0] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                    points[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                    points[2] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                    points[3] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                    e.Graphics.DrawLines(pen, points);

                    points = new Point[2];
                    points[0] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                    points[1] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                    e.Graphics.DrawLine(pen, points[0], points[1]);

                    points = new Point[2];
                    points[0] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                    points[1] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                    e.Graphics.DrawLine(pen, points[0], points[1]);

                    // The border pen is disposed here. In the normal-size gutter path the variable
                    // is then given a new pen, and that pen is reused by the gallery divider
                    // below.
                    if (pen != null) {
                        pen.Dispose();
                    }
                    points = new Point[2];
                    // Gutter position example, if the DPI helpers return their input unchanged: 35
                    // - 12 + 2 = 25 pixels from the left edge.
                    int leftSmallInterspace = GetSizeFromDpiInt(this.CaptionLeftInterspace) - GetSizeFromDpiInt(12) + 2;
                    points[0] = new Point(this.DisplayRectangle.Left + leftSmallInterspace, this.DisplayRectangle.Y + 3);
                    points[1] = new Point(this.DisplayRectangle.Left + leftSmallInterspace, this.DisplayRectangle.Bottom - 4);
                    // With rows present, the gutter line runs 2 pixels further down, to Bottom - 2
                    // instead of Bottom - 4.
                    if (this.LeftControls.Count != 0) {
                        points[0] = new Point(this.DisplayRectangle.Left + leftSmallInterspace, this.DisplayRectangle.Y + 3);
                        points[1] = new Point(this.DisplayRectangle.Left + leftSmallInterspace, this.DisplayRectangle.Bottom - 2);
                    }

                    // Only normal-size lists draw the gutter line and its light fill. A gallery's
                    // list with no rows also skips them.
                    if (!this.isLargeSize()) {
                        // The fill starts 2 pixels in, so it stays inside the left border, and it
                        // ends where the gutter line is drawn.
                        if (!(this.ParentMenu is RibbonOfficeMenuGallery) || this.LeftControls.Count != 0) {
                            pen = new Pen(Color.FromArgb(197, 197, 197), 1);
                            e.Graphics.DrawLine(pen, points[0], points[1]);

                            Rectangle grayRectangle = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 1, leftSmallInterspace - 2, this.DisplayRectangle.Height - 2);
                            System.Drawing.SolidBrush customBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(233, 238, 238));
                            e.Graphics.FillRectangle(customBrush, grayRectangle);
                            if (customBrush != null) {
                                customBrush.Dispose();
                            }
                        }
                    }

                    // This draws a divider under a gallery's item container when both the
                    // container and this list have content.
                    if (this.ParentMenu is RibbonOfficeMenuGallery && (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer != null && (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.ControlsCount > 0 && this.LeftControls.Count > 0) {
                        // In the normal-size path the pen needed here was already created for the
                        // gutter, since a non-empty LeftControls meets that condition too. Only at
                        // large size does a new pen have to be made.
                        if (this.isLargeSize())
                            pen = new Pen(Color.FromArgb(197, 197, 197), 1);
                        points = new Point[2];
                        points[0] = new Point(this.DisplayRectangle.Left, (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.Bottom);
                        points[1] = new Point(this.DisplayRectangle.Right, (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.Bottom);
                        // The divider is drawn at the container's Bottom, which
                        // WellelinRecalcControls places at TopControlsInterspace plus the
                        // container height.
                        e.Graphics.DrawLine(pen, points[0], points[1]);
                    }
                    // This single disposal covers the gutter pen or the large-size pen, whichever
                    // was assigned last.
                    if (pen != null) {
                        pen.Dispose();
                    }
                }
            }
            else {
                // Entry branch: the row is painted white first, so a row without highlight shows a
                // plain background.
                SolidBrush backColorBrush = new System.Drawing.SolidBrush(Color.White);
                e.Graphics.FillRectangle(backColorBrush, this.DisplayRectangle);
                if (backColorBrush != null) {
                    backColorBrush.Dispose();

                }
                assembly = null;
                imageStream = null;
                // The highlight shows while the pointer is over the row or while its popup list is
                // open, and only when the row is enabled.
                if (this.IsMouseOver || (this.ControlsList != null && this.ControlsList.IsMenuShown)) {
                    if (this.EnabledState) {
                        string imageName = "normal.bmp";
                        if (this.isLargeSize())
                            imageName = "large.bmp";
                        assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        // Three embedded bitmaps form the highlight: left and right caps and a
                        // stretched center. The large set is chosen when isLargeSize is true.
                        imageStream = assembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.left-"+ imageName);
                        Bitmap leftImage = new Bitmap(imageStream);
                        // The caps keep their bitmap width, DPI-scaled, and are stretched to the
                        // row's full height.
                        Rectangle leftImageRectangle = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(leftImage.Size.Width), this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(leftImage, leftImageRectangle);
                        if (imageStream != null) {
                            imageStream.Dispose();
                        }
                        leftImage.Dispose();

                        assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        imageStream = assembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.right-" + imageName);
                        Bitmap rightImage = new Bitmap(imageStream);
                        Rectangle rightImageRectangle = new Rectangle(this.DisplayRectangle.Right - GetSizeFromDpiInt(rightImage.Size.Width), this.DisplayRectangle.Top, GetSizeFromDpiInt(rightImage.Size.Width), this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(rightImage, rightImageRectangle);
                        if (imageStream != null) {
                            imageStream.Dispose();
                        }
                        rightImage.Dispose();

                        assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        imageStream = assembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.center-" + imageName);
                        Bitmap backImage = new Bitmap(imageStream);
                        // The center piece fills exactly the space between the caps. For example,
                        // a width of 200 with caps of 3 and 3 leaves 194.
                        Rectangle fillRectangle = new Rectangle(leftImageRectangle.Right, this.DisplayRectangle.Top, this.DisplayRectangle.Width - leftImageRectangle.Width - rightImageRectangle.Width, this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(backImage, fillRectangle);
                        if (imageStream != null) {
                            imageStream.Dispose();
                        }
                        backImage.Dispose();
                    }
                }

#pragma warning disable
                // imageRectangle is reused further down for the arrow bitmap, so it is declared
                // outside the image block.
                Rectangle imageRectangle = new Rectangle();
#pragma warning restore
                // Large rows use a 32 icon and normal rows use a 16 icon, both DPI-scaled. The
                // left offset of 7 or 4 is not scaled, and it also serves as the caption's right
                // margin.
                int imageSize = 0;
                int imageInterspace = 0;
                if (this.isLargeSize()) {
                    imageSize = GetSizeFromDpiInt(32);
                    imageInterspace = 7;
                }
                else {
                    imageSize = GetSizeFromDpiInt(16);
                    imageInterspace = 4;
                }
                if (this.image != null) {
                    // The icon is centered vertically in the display height. For example, (44 -
                    // 32) / 2 = 6.
                    imageRectangle = new Rectangle(this.DisplayRectangle.X + imageInterspace, (this.DisplayRectangle.Height - imageSize) / 2, imageSize, imageSize);
                    // A disabled row draws a grayscale copy of its image, and the using block
                    // releases that copy after drawing.
                    if (this.EnabledState) {
                        e.Graphics.DrawImage(this.image, imageRectangle);
                    }
                    else {
                        using (Image grayImage = WellelinService.ConvertToGrayscale(this.image)) {
                            e.Graphics.DrawImage(grayImage, imageRectangle);
                        }
                    }
                }
                // The caption starts at the scaled CaptionLeftInterspace. Its height comes from
                // GetHeightFromParent, so it matches the row height used in measuring.
                int captionLeft = GetSizeFromDpiInt(this.CaptionLeftInterspace);
                Rectangle captionRectangle = new Rectangle(this.DisplayRectangle.X + captionLeft, this.DisplayRectangle.Y, this.DisplayRectangle.Width - captionLeft - (imageInterspace * 2), this.GetHeightFromParent());
                SolidBrush captionBrush = null;
                // Disabled rows use the service's disabled color for the caption and helper text
                // alike.
                if (!this.EnabledState) {
                    captionBrush = new System.Drawing.SolidBrush(WellelinService.NotEnabledColor);
                }
                else {
                    captionBrush = new System.Drawing.SolidBrush(Color.FromArgb(0, 21, 110));
                }
                // CurrFormat is shared between paints, and the helper-text path sets it to Near.
                // Resetting it here keeps later captions centered vertically.
                this.CurrFormat.LineAlignment = StringAlignment.Center;
                if (this.isLargeSize()) {
                    // Large captions move 10 more scaled pixels to the right to clear the bigger
                    // icon.
                    captionLeft += GetSizeFromDpiInt(10);
                    if (this.HelperText != null && this.HelperText != "") {
                        // With helper text, the caption is drawn in a band of the bold font's height near the top.
                        // The helper text starts 3 pixels below it, top-aligned, in the remaining
                        // height.
                        captionRectangle = new Rectangle(this.DisplayRectangle.X + captionLeft, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - captionLeft - (imageInterspace * 2), ControlFontBold.Height);
                        e.Graphics.DrawString(this.Caption, this.ControlFontBold, captionBrush, captionRectangle, this.CurrFormat);

                        // The helper text area starts 3 pixels below the caption band and takes
                        // the control's remaining height.
                        Rectangle helperTextRectangle = new Rectangle(this.DisplayRectangle.X + captionLeft, this.DisplayRectangle.Y + captionRectangle.Bottom + 3, this.DisplayRectangle.Width - captionLeft - (imageInterspace * 2), this.Height - captionRectangle.Height - 3);
                        this.CurrFormat.LineAlignment = StringAlignment.Near;
                        e.Graphics.DrawString(this.HelperText, this.ControlFont, captionBrush, helperTextRectangle, this.CurrFormat);
                    }
                    else {
                        // The rectangle is rebuilt because captionLeft has just been shifted. Its
                        // height is again the full row height, so the caption is centered.
                        captionRectangle = new Rectangle(this.DisplayRectangle.X + captionLeft, this.DisplayRectangle.Y, this.DisplayRectangle.Width - captionLeft - (imageInterspace * 2), this.GetHeightFromParent());
                        // Whether this caption is bold depends on the parent list (see
                        // isFontBold), not on the row itself.
                        if (this.isFontBold())
                            e.Graphics.DrawString(this.Caption, this.ControlFontBold, captionBrush, captionRectangle, this.CurrFormat);
                        else
                            e.Graphics.DrawString(this.Caption, this.ControlFont, captionBrush, captionRectangle, this.CurrFormat);
                    }
                }
                else {
                    // ControlsList is null-checked here, as in the IsMouseOver test at the start
                    // of this branch, so an entry without a popup list can be painted at normal
                    // size.
                    if ((!this.IsMouseOver && (this.ControlsList == null || !this.ControlsList.IsMenuShown)) || !this.EnabledState) {
                        Pen pen = new Pen(Color.FromArgb(197, 197, 197), 1);
                        Point[] points;
                        points = new Point[2];
                        // The divider sits 12 scaled pixels left of the caption, and the fill
                        // covers everything left of it.
                        points[0] = new Point(captionRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                        points[1] = new Point(captionRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                        e.Graphics.DrawLine(pen, points[0], points[1]);
                        if (pen != null) {
                            pen.Dispose();
                        }
                        Rectangle grayRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, captionRectangle.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Height);
                        SolidBrush customBrush = new System.Drawing.SolidBrush(Color.FromArgb(233, 238, 238));
                        e.Graphics.FillRectangle(customBrush, grayRectangle);
                        if (customBrush != null) {
                            customBrush.Dispose();
                        }
                    }
                    // Normal-size captions always use the regular font.
                    e.Graphics.DrawString(this.Caption, this.ControlFont, captionBrush, captionRectangle, this.CurrFormat);
                }
                if (captionBrush != null) {
                    captionBrush.Dispose();
                }

                // Every entry draws the submenu arrow, whether or not a popup list is assigned.
                assembly = System.Reflection.Assembly.GetExecutingAssembly();
                imageStream = assembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenu.arrow.bmp");
                Bitmap image = new Bitmap(imageStream);
                // Magenta pixels in the arrow bitmap are made transparent so the row background or
                // highlight shows through.
                image.MakeTransparent(Color.Magenta);
                // The arrow sits 13 pixels from the right edge, unscaled, and is centered
                // vertically at its own bitmap size.
                imageRectangle = new Rectangle(this.DisplayRectangle.Right - 13, Convert.ToInt32((this.DisplayRectangle.Height - image.Height) / 2), image.Width, image.Height);
                e.Graphics.DrawImage(image, imageRectangle);
                image.Dispose();
                if (imageStream != null) {
                    imageStream.Dispose();
                }

            }
            // The custom drawing comes first, so base.OnPaint raises the Paint event with the menu
            // already painted.
            base.OnPaint(e);
        }
        /// <summary>
        /// A list owned directly by the view, or a list that fills the view's center popup area,
        /// makes the view repaint when its size changes. Other lists only run the base handling.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e) {
            if (this.ParentMenu != null && this.ParentMenu is RibbonOfficeMenuView)
                this.ParentMenu.Invalidate();
            else if (this.ParentMenu != null && this.ParentMenu.Parent != null && this.ParentMenu.Parent is RibbonOfficeMenuItems && (this.ParentMenu.Parent as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuView)
                this.ParentOfficeMenuView.Invalidate();
            base.OnClientSizeChanged(e);
        }

        /// <summary>
        /// With FirstStep true, this searches the rows of this entry's parent list, skipping this
        /// entry's own branch. With FirstStep false, it searches this entry's popup list, and the
        /// list itself counts as a match. It returns true as soon as the view's SelectedControl is
        /// found at any depth.
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool FirstStep) {
            WellelinControl controlItems = null;
            // The parent is cast directly, so on the first step the parent must be a
            // WellelinControl.
            if (FirstStep)
                controlItems = (WellelinControl)this.Parent;
            else
                controlItems = this.ControlsList;
            if (controlItems != null) {
                // The container is compared only on the nested steps, so on the first step the
                // parent list itself is never reported.
                if (!FirstStep && controlItems == this.ParentOfficeMenuView.SelectedControl)
                    return true;

                // The direct comparison comes before the self-skip. If this entry is itself the
                // selected control, the first step still returns true.
                foreach (WellelinControl control in controlItems.LeftControls) {
                    if (control == this.ParentOfficeMenuView.SelectedControl)
                        return true;
                    else if (control is RibbonOfficeMenuSplitButton){
                        // A branch that does not contain the selection lets the loop go on to the
                        // next row, instead of returning false early.
                        if ((FirstStep && control == this) || !(control as RibbonOfficeMenuSplitButton).IsSelectedControlInChildMenus(false))
                            continue;
                        return true;
                    }
                    else if (control is RibbonOfficeMenuItems) {
                        if ((FirstStep && control == this) || !(control as RibbonOfficeMenuItems).IsSelectedControlInChildMenus(false))
                            continue;
                        return true;
                    }
                    else if (control is RibbonOfficeMenuGallery && ((!FirstStep || control != this) && (control as RibbonOfficeMenuGallery).IsSelectedControlInChildMenus(false)))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hovering an entry opens its popup list only when the list exists and is closed, and only
        /// when the selection is not in this entry, in a sibling row, or in a sibling's submenus.
        /// For example, if a sibling row is selected, hovering this row leaves its popup closed.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            if (this.ParentMenu == null && this.ControlsList != null && !this.ControlsList.IsMenuShown && !this.IsSelectedControlInChildMenus(true))
                this.OpenMenu();
            base.OnMouseEnter(e);
        }
        /// <summary>
        /// An entry opens by showing its popup list. A list has no ControlsList of its own, so this
        /// does nothing on a list.
        /// </summary>
        internal override void OpenMenu() {
            if (this.ControlsList != null)
                this.ControlsList.ShowMenu();
        }
        /// <summary>
        /// A list is brought to the front, re-measured and repositioned just as in ShowMenu, and
        /// then each row whose popup is open is reopened so that nested popups follow. An entry
        /// hands the call to its popup list.
        /// </summary>
        internal override void ReOpenMenu() {
            if (this.ParentMenu != null) {
                // The list is brought to the front so it stays above sibling lists that share the
                // view's control collection.
                this.BringToFront();
                this.SetControlMinimumSize();
                this.Invalidate();
                if (this.ParentMenu != null) {
                    // A popup beside its owner is placed at the owner's right edge, level with the
                    // owner's top, by converting through screen coordinates into the view's client
                    // coordinates. A popup whose owner is in the view's top-level list goes to the
                    // origin of CenterPopupsRectangle.
                    bool isMainMenu = true;
                    if (this.ParentMenu.Parent != null && this.ParentMenu.Parent is RibbonOfficeMenuItems && (this.ParentMenu.Parent as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuView)
                        isMainMenu = false;
                    if (isMainMenu)
                        this.Location = this.ParentOfficeMenuView.PointToClient(ParentMenu.PointToScreen(new System.Drawing.Point(ParentMenu.Right, 0)));
                    else
                        this.Location = new System.Drawing.Point(ParentOfficeMenuView.CenterPopupsRectangle.X, ParentOfficeMenuView.CenterPopupsRectangle.Y);
                }
                // Only rows whose popup is open are reopened, so closed submenus are left hidden.
                foreach (WellelinControl control in this.LeftControls) {
                    if (control is RibbonOfficeMenuSplitButton) {
                        if ((control as RibbonOfficeMenuSplitButton).ControlsList != null && (control as RibbonOfficeMenuSplitButton).ControlsList.IsMenuShown)
                            (control as RibbonOfficeMenuSplitButton).ReOpenMenu();
                    }
                    else if (control is RibbonOfficeMenuItems) {
                        if ((control as RibbonOfficeMenuItems).ControlsList != null && (control as RibbonOfficeMenuItems).ControlsList.IsMenuShown)
                            (control as RibbonOfficeMenuItems).ReOpenMenu();
                    }
                    else if (control is RibbonOfficeMenuGallery && (control as RibbonOfficeMenuGallery).ControlsList != null && (control as RibbonOfficeMenuGallery).ControlsList.IsMenuShown)
                        (control as RibbonOfficeMenuGallery).ReOpenMenu();
                }
            }
            else if (this.ControlsList != null)
                this.ControlsList.ReOpenMenu();
        }

        /// <summary>
        /// Showing a list that is already shown does nothing. Otherwise sibling popups are closed,
        /// the list is shown, brought to the front, measured, placed, and then marked as shown.
        /// </summary>
        internal void ShowMenu() {
            if (!this.IsMenuShown) {
                if (this.ParentMenu != null) {
                    // For these owner types, every popup opened from a row of the owner's parent
                    // list is closed first, so only one sibling submenu is open at a time.
                    if (this.ParentMenu is RibbonOfficeMenuItems || this.ParentMenu is RibbonOfficeMenuSplitButton || this.ParentMenu is RibbonOfficeMenuGallery) {
                        // When the owner is an entry of this class, closing it also closes this
                        // list. That is why the closing must run before the list is made visible
                        // below.
                        WellelinControl parentMenu = this.ParentMenu.Parent as RibbonOfficeMenuItems;
                        if (parentMenu != null)
                            foreach (WellelinControl control in parentMenu.LeftControls) {
                                if (control is RibbonOfficeMenuSplitButton)
                                    (control as RibbonOfficeMenuSplitButton).CloseMenu();
                                if (control is RibbonOfficeMenuItems)
                                    (control as RibbonOfficeMenuItems).CloseMenu();
                                if (control is RibbonOfficeMenuGallery)
                                    (control as RibbonOfficeMenuGallery).CloseMenu();
                            }
                    }
                }
                // The list is made visible before it is measured, so that SetControlMinimumSize
                // and Invalidate work on the control that is now showing.
                this.Visible = true;
                this.BringToFront();
                this.SetControlMinimumSize();
                this.Invalidate();
                // Placement uses the same two cases as in ReOpenMenu: beside the owner row, or at
                // the origin of the center popup area.
                if (this.ParentMenu != null) {
                    bool isMainMenu = true;
                    if (this.ParentMenu.Parent != null && this.ParentMenu.Parent is RibbonOfficeMenuItems && (this.ParentMenu.Parent as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuView)
                        isMainMenu = false;
                    if (isMainMenu)
                        this.Location = this.ParentOfficeMenuView.PointToClient(this.ParentMenu.PointToScreen(new System.Drawing.Point(this.ParentMenu.Right, 0)));
                    else
                        this.Location = new System.Drawing.Point(this.ParentOfficeMenuView.CenterPopupsRectangle.X, this.ParentOfficeMenuView.CenterPopupsRectangle.Y);
                }
                // The flag is set last. Until then, ReOpenMenu calls from the rows below treat
                // this list as closed.
                this.IsMenuShown = true;
            }
        }
        /// <summary>
        /// A list first closes, depth first, every popup opened from its rows. It then asks its
        /// owner to repaint, hides itself and clears its flag. An entry hands the call to its popup
        /// list.
        /// </summary>
        internal override void CloseMenu() {
            if (this.ParentMenu != null) {
                // Nested popups are closed before this list hides, so no submenu stays visible
                // after its parent list is gone.
                foreach (WellelinControl control in this.LeftControls) {
                    if (control is RibbonOfficeMenuSplitButton)
                        (control as RibbonOfficeMenuSplitButton).CloseMenu();
                    else if (control is RibbonOfficeMenuItems)
                        (control as RibbonOfficeMenuItems).CloseMenu();
                    else if (control is RibbonOfficeMenuGallery)
                        (control as RibbonOfficeMenuGallery).CloseMenu();
                }
                // The owner's repaint is only queued here, so when it runs the flag below is
                // already cleared and the owner paints without its highlight.
                if (this.ParentMenu != null)
                    this.ParentMenu.Invalidate();
                this.Visible = false;
                this.IsMenuShown = false;
            }
            else if (this.ControlsList != null)
                this.ControlsList.CloseMenu();
        }

        /// <summary>
        /// Rows are walked in order. The walk stops at the selected row itself. At the first row
        /// whose branch holds the selection, that row's popup is opened and the same method runs
        /// inside it, after which the walk stops.
        /// </summary>
        internal void OpenMenuToSelectedControl() {
            foreach (WellelinControl control in this.LeftControls) {
                // Reaching the selected row itself ends the walk without opening anything more,
                // since that row is already visible in this list.
                if (control == this.ParentOfficeMenuView.SelectedControl) 
                    break;
                else if (control is RibbonOfficeMenuSplitButton){
                    // Rows whose branch does not contain the selection are skipped without being
                    // opened.
                    if (!(control as RibbonOfficeMenuSplitButton).IsSelectedControlInChildMenus(false))
                        continue;
                    (control as RibbonOfficeMenuSplitButton).OpenMenu();
                    // If a matching row has no popup list, the walk goes on to later rows instead
                    // of stopping.
                    if ((control as RibbonOfficeMenuSplitButton).ControlsList == null)
                        continue;
                    (control as RibbonOfficeMenuSplitButton).ControlsList.OpenMenuToSelectedControl();
                    break;
                }
                else if (control is RibbonOfficeMenuItems) {
                    // Entries follow the same open-then-descend rule as split buttons.
                    if (!(control as RibbonOfficeMenuItems).IsSelectedControlInChildMenus(false))
                        continue;
                    (control as RibbonOfficeMenuItems).OpenMenu();
                    if ((control as RibbonOfficeMenuItems).ControlsList == null)
                        continue;
                    (control as RibbonOfficeMenuItems).ControlsList.OpenMenuToSelectedControl();
                    break;
                }
                else if (control is RibbonOfficeMenuGallery && (control as RibbonOfficeMenuGallery).IsSelectedControlInChildMenus(false)) {
                    (control as RibbonOfficeMenuGallery).OpenMenu();
                    // For a gallery, the walk only stops after it has descended. A gallery without
                    // a popup list lets later rows be checked.
                    if ((control as RibbonOfficeMenuGallery).ControlsList != null) {
                        (control as RibbonOfficeMenuGallery).ControlsList.OpenMenuToSelectedControl();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stacking starts at TopControlsInterspace, which the constructor sets to 2. A gallery's
        /// item container goes first at x = 1. Visible rows follow at x = 2, each placed directly
        /// under the previous one, and hidden rows take no space. For example, a container 50 high
        /// puts the first row at 53, and rows 22 high then sit at 53, 75 and 97.
        /// </summary>
        internal override void WellelinRecalcControls() {
            int controlTop = TopControlsInterspace;
            // The 1-pixel gap after the container leaves room for the divider that OnPaint draws
            // at the container's bottom.
            if (this.ParentMenu is RibbonOfficeMenuGallery && (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer != null) {
                (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.Location = new System.Drawing.Point(1, controlTop);
                controlTop += (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.Size.Height + 1;
            }
            foreach (WellelinControl control in this.LeftControls)
                if (control.Visible) {
                    // Only visible rows are positioned and counted, so hiding a row closes the gap
                    // it leaves.
                    control.Location = new System.Drawing.Point(2, controlTop);
                    controlTop += control.Size.Height;
                    // After a row moves, its open popup is reopened so that the popup follows the
                    // row's new position.
                    if (control is RibbonOfficeMenuItems && (control as RibbonOfficeMenuItems).ControlsList != null && (control as RibbonOfficeMenuItems).ControlsList.IsMenuShown)
                        (control as RibbonOfficeMenuItems).ReOpenMenu();
                    if (control is RibbonOfficeMenuSplitButton && (control as RibbonOfficeMenuSplitButton).ControlsList != null && (control as RibbonOfficeMenuSplitButton).ControlsList.IsMenuShown)
                        (control as RibbonOfficeMenuSplitButton).ReOpenMenu();
                    if (control is RibbonOfficeMenuGallery && (control as RibbonOfficeMenuGallery).ControlsList != null && (control as RibbonOfficeMenuGallery).ControlsList.IsMenuShown)
                        (control as RibbonOfficeMenuGallery).ReOpenMenu();

                }

        }

        /// <summary>
        /// The shared row width is computed first, widened to the gallery container's minimum width
        /// when there is one, and then pushed to the container, to each row and finally to this
        /// list.
        /// </summary>
        internal override void WellelinResetControlsWidth() {
            // This must be set before the rows resize, because an entry's SetControlSize reads its
            // parent's MinimumChildControlsWidth.
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
            // With a gallery owner, the rows are never narrower than the item container's minimum
            // width.
            if (this.ParentMenu != null && this.ParentMenu is RibbonOfficeMenuGallery && (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer != null)
                this.MinimumChildControlsWidth = Math.Max(this.MinimumChildControlsWidth, (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.MinimumSize.Width);
            if (this.ParentMenu is RibbonOfficeMenuGallery && (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer != null)
                (this.ParentMenu as RibbonOfficeMenuGallery).ItemsContainer.SetControlSize();
            // Every row, visible or not, is resized to the updated width.
            foreach (WellelinControl control in this.LeftControls)
                control.SetControlSize();
            // The list resizes last. As a list, its width can only grow to fit rows that became
            // wider.
            this.SetControlSize();
        }

        /// <summary>
        /// Each Add method puts the new row into LeftControls, which drives layout, painting and
        /// menu traversal, and into Controls, which makes it a child window. It then restacks the
        /// rows and re-measures the list.
        /// </summary>
        public WellelinControl AddRibbonOfficeMenuButton(string newCaption) {
            RibbonOfficeMenuButton control = new RibbonOfficeMenuButton(this.ParentOfficeMenuView);
            this.LeftControls.Add(control);
            this.Controls.Add(control);
            this.WellelinRecalcControls();
            this.SetControlMinimumSize();
            return control;
        }

        public WellelinControl AddRibbonOfficeMenuSeparator(string newCaption) {
            RibbonOfficeMenuSeparator control = new RibbonOfficeMenuSeparator(this.ParentOfficeMenuView);
            this.LeftControls.Add(control);
            this.Controls.Add(control);
            this.WellelinRecalcControls();
            this.SetControlMinimumSize();
            return control;
        }

        public WellelinControl AddRibbonOfficeMenuCheckBox(string newCaption) {
            RibbonOfficeMenuCheckBox control = new RibbonOfficeMenuCheckBox(this.ParentOfficeMenuView);
            this.LeftControls.Add(control);
            this.Controls.Add(control);
            this.WellelinRecalcControls();
            this.SetControlMinimumSize();
            return control;
        }

        public WellelinControl AddRibbonMenuSplitButton(string newCaption) {
            RibbonOfficeMenuSplitButton control = new RibbonOfficeMenuSplitButton(this.ParentOfficeMenuView);
            this.LeftControls.Add(control);
            this.Controls.Add(control);
            this.WellelinRecalcControls();
            this.SetControlMinimumSize();
            return control;
        }

        /// <summary>
        /// The new row is created with a null owner, so it takes the entry role. Its constructor
        /// placed it on the view, and adding it to Controls here moves it into this list. Its popup
        /// list is still null at this point.
        /// </summary>
        public WellelinControl AddRibbonMenu(string newCaption) {
            RibbonOfficeMenuItems control = new RibbonOfficeMenuItems(this.ParentOfficeMenuView, null);
            this.LeftControls.Add(control);
            this.Controls.Add(control);
            this.WellelinRecalcControls();
            this.SetControlMinimumSize();
            return control;
        }

        public WellelinControl AddRibbonGallery(string newCaption) {
            RibbonOfficeMenuGallery control = new RibbonOfficeMenuGallery(this.ParentOfficeMenuView);
            this.LeftControls.Add(control);
            this.Controls.Add(control);
            this.WellelinRecalcControls();
            this.SetControlMinimumSize();
            return control;
        }

    }
}
