/*
 * Draws, sizes and opens one ribbon menu row whose drop-down holds a gallery of items. The row
 * owns a RibbonMenuItems drop-down (ControlsList), and the constructor adds a
 * RibbonMenuGalleryItemsContainer (ItemsContainer) to it. The Columns, Rows, ItemWidth, ItemHeight
 * and ShowItemCaption setters push each change through the gallery items, then the container, then
 * the drop-down's widths. Sizing runs SetControlMinimumSize, which measures caption and helper
 * text, and then SetControlSize, which stretches the row to the parent's common width and calls
 * ReOpenMenu. Layout and painting both switch on isLargeSize, which reads the ItemSize of the
 * parent menu or of that menu's parent menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner
{
    #region RIBBON  CONTROLS

    #region  GALLERY

    /// <summary>
    /// The row paints only an icon, a caption, optional helper text and a submenu arrow. The
    /// gallery items are reached through ItemsContainer.LeftControls inside the drop-down.
    /// </summary>
    public class RibbonMenuGallery : WellelinControl
    {
        #region FIELDS
        /// <summary>
        /// Columns and Rows start at 1 and are stored here. A change through a setter re-lays out
        /// ItemsContainer.
        /// </summary>
        private int columns = 1;
        private int rows = 1;
        private int itemWidth = -1;
        private int itemHeight = -1;
        private bool showItemCaption = true;
        /// <summary>
        /// Drop-down menu opened by this row. It is created in the constructor and set to null by
        /// Dispose, which is why the menu calls below check it first.
        /// </summary>
        internal RibbonMenuItems ControlsList;
        /// <summary>
        /// Holds the gallery items. It is a child control of ControlsList, so disposing
        /// ControlsList also disposes it.
        /// </summary>
        internal RibbonMenuGalleryItemsContainer ItemsContainer;
        /// <summary>
        /// Bold caption font used in large rows. This class creates it and disposes it in Dispose.
        /// </summary>
        private Font ControlFontBold;
        #endregion FIELDS

        /// <summary>
        /// Adds five menu row types, this class among them, to DragAndDropShuffles, and only
        /// RibbonMenuItems to DragAndDropParents.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonMenuButton));
            DragAndDropShuffles.Add(typeof(RibbonMenuSeparator));
            DragAndDropShuffles.Add(typeof(RibbonMenuCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonMenuItems));
            DragAndDropShuffles.Add(typeof(RibbonMenuGallery));
            DragAndDropParents.Add(typeof(RibbonMenuItems));
        }

        #region Properties
        public int Columns
        {
            get
            {
                return this.columns;
            }
            set
            {
                // Equal values skip the refresh. Otherwise the order matters: the container
                // recomputes its minimum size before re-laying out its controls, and only then
                // does the drop-down reset widths, so the reset works from the container's new
                // size.
                if (this.columns != value)
                {
                    this.columns = value;
                    ItemsContainer.SetControlMinimumSize();
                    ItemsContainer.WellelinRecalcControls();
                    if (ControlsList != null)
                        ControlsList.WellelinResetControlsWidth();
                }
            }
        }

        public int Rows
        {
            get
            {
                return this.rows;
            }
            set
            {
                // Same three-step refresh as Columns, in the same order.
                if (this.rows != value)
                {
                    this.rows = value;
                    ItemsContainer.SetControlMinimumSize();
                    ItemsContainer.WellelinRecalcControls();
                    if (ControlsList != null)
                        ControlsList.WellelinResetControlsWidth();
                }
            }
        }

        public int ItemWidth
        {
            get { return itemWidth; }
            set
            {
                // Unlike Columns and Rows, this first asks every gallery item to recompute its
                // minimum size and size, and to repaint. After that the container and the
                // drop-down are refreshed as in Columns.
                if (this.itemWidth != value)
                {
                    this.itemWidth = value;
                    foreach (WellelinControl Control in ItemsContainer.LeftControls)
                    {
                        Control.SetControlMinimumSize();
                        Control.SetControlSize();
                        Control.Invalidate();
                    }
                    ItemsContainer.SetControlMinimumSize();
                    ItemsContainer.WellelinRecalcControls();
                    if (ControlsList != null)
                        ControlsList.WellelinResetControlsWidth();
                }
            }
        }

        public int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                if (this.itemHeight != value)
                {
                    // Same item-first refresh as ItemWidth: each gallery item is resized and
                    // repainted before the container and the drop-down.
                    this.itemHeight = value;
                    foreach (WellelinControl Control in ItemsContainer.LeftControls)
                    {
                        Control.SetControlMinimumSize();
                        Control.SetControlSize();
                        Control.Invalidate();
                    }
                    ItemsContainer.SetControlMinimumSize();
                    ItemsContainer.WellelinRecalcControls();
                    if (ControlsList != null)
                        ControlsList.WellelinResetControlsWidth();
                    
                }
            }
        }

        public bool ShowItemCaption
        {
            get { return showItemCaption; }
            set
            {
                // Toggling captions also remeasures every gallery item first, then the container
                // and the drop-down, as ItemWidth does.
                if (this.showItemCaption != value)
                {
                    this.showItemCaption = value;
                    foreach (WellelinControl Control in ItemsContainer.LeftControls)
                    {
                        Control.SetControlMinimumSize();
                        Control.SetControlSize();
                        Control.Invalidate();
                    }
                    ItemsContainer.SetControlMinimumSize();
                    ItemsContainer.WellelinRecalcControls();
                    if (ControlsList != null)
                        ControlsList.WellelinResetControlsWidth();
                }
            }
        }
        #endregion Properties


        #region Initialize
        public RibbonMenuGallery(RibbonMenuView ParentView)
        {
            // The row belongs to a ribbon menu view, so ParentWellelinView is cleared and
            // ParentRibbonView keeps the given view, which IsSelectedControlInChildMenus later
            // reads.
            ParentWellelinView = null;
            ParentRibbonView = ParentView;
            this.MinimumSize = new Size(0, 0);
            // CaptionLeftInterspace must be set before SetControlMinimumSize below, because its
            // scaled value is part of the minimum width. OnPaint uses the same value as the
            // caption's left edge.
            this.CaptionLeftInterspace = 35;

            // Both fonts are 8.5 pt scaled by GetFontSizeFromDpi. CurrFormat is shared by
            // measuring and painting, and OnPaint switches its LineAlignment.
            this.ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            this.CurrFormat.Trimming = StringTrimming.Word;
            //Fonts
            ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;
            this.HelperTextAllowed = true;
            this.AllowedCloseMenuIfSelected = false;
            this.EnabledStateAllowed = true;
            // This runs before ControlsList exists, and normally before the row has a Parent.
            // Caption sizes therefore stay zero and the width falls to the scaled 82 floor. The
            // chain ends in ReOpenMenu, whose null check covers the missing ControlsList.
            this.SetControlMinimumSize();

            // The drop-down is created first and the container second, then the container is added
            // to the drop-down's controls. Both receive this gallery as owner.
            this.ControlsList = new RibbonMenuItems(ParentView, this);
            this.ItemsContainer = new RibbonMenuGalleryItemsContainer(ParentView, this);

            ControlsList.Controls.Add(this.ItemsContainer);
        }
        #endregion Initialize

        #region Dispose
        protected override void Dispose(bool disposing)
        {

            // The fields are nulled after disposal, so the menu methods and IsIncludeParent return
            // quietly afterwards instead of touching disposed objects.
            if (ControlsList != null)
            {
                ControlsList.Dispose();
                ControlsList = null;
            }

            if (ControlFontBold != null)
            {
                ControlFontBold.Dispose();
                ControlFontBold = null;
            }

            base.Dispose(disposing);
        }
        #endregion Dispose

        /// <summary>
        /// All three menu methods forward to ControlsList and do nothing once it is null.
        /// </summary>
        internal override void ReOpenMenu()
        {
            if (this.ControlsList != null)
                this.ControlsList.ReOpenMenu();
        }

        internal override void OpenMenu()
        {
            if (ControlsList != null)
                ControlsList.ShowMenu();
        }

        internal override void CloseMenu()
        {
            if (ControlsList != null)
                ControlsList.CloseMenu();
        }

        #region SelectedMethods
        /// <summary>
        /// Reports whether ParentRibbonView.SelectedControl lies in this gallery or, depending on
        /// FirstStep, in the menu around it. The method recurses into nested split buttons, item
        /// menus and galleries.
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool FirstStep)
        {
            WellelinControl BS = null;
            // With FirstStep true the scan starts from the menu holding this row, so sibling rows
            // and their submenus count. With false it starts from this row's own drop-down. A
            // parent that is not a WellelinControl gives false at once.
            if (FirstStep)
                BS = this.Parent as WellelinControl;
            else
                BS = ControlsList;
            if (BS != null)
            {

                // This gallery's own items are checked first in both modes.
                foreach (WellelinControl Control in ItemsContainer.LeftControls)
                {
                    if (Control == ParentRibbonView.SelectedControl)
                        return true;
                }
                // On a nested call the drop-down itself being selected counts. On the first call
                // the parent menu being selected does not.
                if (!FirstStep && BS == ParentRibbonView.SelectedControl)
                    return true;

                // Each row in BS is compared directly, and split buttons, item menus and galleries
                // are searched recursively with FirstStep false. On the first step this gallery is
                // skipped, since its items were already checked above. Example: a button selected
                // inside a sibling gallery's drop-down makes the first-step call return true.
                foreach (WellelinControl Control in BS.LeftControls)
                {
                    if (Control == ParentRibbonView.SelectedControl)
                    {
                        return true;
                    }
                    else if (Control is RibbonMenuSplitButton)
                    {
                        if (FirstStep && Control == this)
                        {
                            continue;
                        }
                        else if ((Control as RibbonMenuSplitButton).IsSelectedControlInChildMenus(false))
                        {
                            return true;
                        }
                    }
                    
                    else if (Control is RibbonMenuItems)
                    {
                        if (FirstStep && Control == this)
                        {
                            continue;
                        }
                        else if ((Control as RibbonMenuItems).IsSelectedControlInChildMenus(false))
                        {
                            return true;
                        }
                    }
                    else if (Control is RibbonMenuGallery)
                    {
                        if (FirstStep && Control == this)
                        {
                            continue;
                        }
                        else if ((Control as RibbonMenuGallery).IsSelectedControlInChildMenus(false))
                        {
                            return true;
                        }
                    }                    
                }
            }
            return false;
        }
        #endregion SelectedMethods

        protected override void OnMouseEnter(EventArgs e)
        {
            // Hovering opens the drop-down only when it is closed and no selected control sits in
            // this gallery, its parent menu or any sibling's submenu. A selection shown in another
            // submenu is therefore left in place.
            if (this.ControlsList != null && !this.ControlsList.IsMenuShown && !IsSelectedControlInChildMenus(true))
                this.OpenMenu();
            base.OnMouseEnter(e);
        }

        private bool isLargeSize()
        {
            // The result is true when the parent is a RibbonMenuItems with Large item size, or
            // when that menu's ParentMenu is a Large RibbonMenuItems. Any other parent, or none,
            // gives the small layout.
            bool ReturnResult = false;
            if (this.Parent != null)
            {
                var ParentMenu = this.Parent as RibbonMenuItems;
                if (ParentMenu != null)
                {
                    if (ParentMenu.ItemSize == ItemSizesEnum.Large)
                        ReturnResult = true;
                    else if (ParentMenu.ParentMenu != null && ParentMenu.ParentMenu is RibbonMenuItems && (ParentMenu.ParentMenu as RibbonMenuItems).ItemSize == ItemSizesEnum.Large)
                        ReturnResult = true;
                }
            }
            return ReturnResult;
        }

        private int GetHeightFromParent()
        {
            // Small rows are 22 scaled pixels high. Large rows are 44, plus 8 when helper text is
            // non-empty. If GetSizeFromDpi returns its input unchanged, a large row with helper
            // text is 44 + 8 = 52.
            int tempHeight = Convert.ToInt32(GetSizeFromDpi(22));
            if (isLargeSize())
            {
                tempHeight = Convert.ToInt32(GetSizeFromDpi(44));
                if (HelperText != null && HelperText != "")
                    tempHeight += GetSizeFromDpiInt(8);
            }
            return tempHeight;
        }

        internal override void SetControlMinimumSize()
        {
            // The control's Graphics is needed for text measurement and is disposed once the
            // minimum size is set.
            Graphics Gr = this.CreateGraphics();
            int Asize = GetSizeFromDpiInt(22);
            SizeF oneLineCaptionSize = new SizeF();
            SizeF twoLineCaptionSize = new SizeF(0, 0);

            if (this.Parent != null)
            {
                if (isLargeSize())
                {
                    // Large rows add 10 unscaled pixels to the icon and arrow allowance.
                    Asize += 10;
                    if (Caption != null)
                    {
                        // The caption is measured in the bold font with one line height plus 5
                        // scaled pixels. The helper text below gets two line heights in the
                        // regular font.
                        oneLineCaptionSize = WellelinService.GetStringSizeByHeight(Gr, Caption, ControlFontBold, this.OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    }
                    if (HelperText != null)
                    {

                        twoLineCaptionSize = WellelinService.GetStringSizeByHeight(Gr, HelperText, ControlFont, this.OneLineHeight * 2 + GetSizeFromDpiInt(5), CurrFormat);
                    }
                }
                else
                {
                    // Small rows measure the caption in the regular font, and this 5 is not
                    // scaled.
                    oneLineCaptionSize = WellelinService.GetStringSizeByHeight(Gr, Caption, ControlFont, this.OneLineHeight + 5, CurrFormat);
                }
            }

            // The width covers caption, left interspace, allowance and 5 pixels, with a floor of
            // 82 scaled. Unscaled, a 60 px caption gives 60 + 35 + 22 + 5 = 122, above 82. The
            // next line lets wider helper text raise it further.
            int InitMinWidth = Math.Max(Convert.ToInt32(oneLineCaptionSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + Asize + 5, GetSizeFromDpiInt(82));
            InitMinWidth = Math.Max(InitMinWidth, Convert.ToInt32(twoLineCaptionSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + Asize);
            // The height comes from GetHeightFromParent, so it follows the same large or small
            // choice as the width.
            MinimumSize = new Size(InitMinWidth, GetHeightFromParent());
            Gr.Dispose();

            // SetControlSize follows at once, so the new minimum takes effect without a separate
            // call.
            SetControlSize();
        }

        /// <summary>
        /// Width is at least MinimumSize.Width + 1 and stretches to the parent's common child
        /// width, so all rows in a menu line up. The parent is assumed to be a WellelinControl here.
        /// </summary>
        internal override void SetControlSize()
        {
            // With no Parent the parent width is 0, so the width becomes MinimumSize.Width + 1.
            // Example: a minimum of 122 with a parent common width of 150 gives 150, and a parent
            // width of 100 gives 123.
            int ParentMinimumWidth = 0;
            if (this.Parent != null)
            {
                ParentMinimumWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }
            Size InitSize = MinimumSize;
            ParentMinimumWidth = Math.Max(InitSize.Width + 1, ParentMinimumWidth);
            this.Size = new Size(ParentMinimumWidth, MinimumSize.Height);
            this.Invalidate();
            // Every resize ends in ReOpenMenu, which does nothing while ControlsList is null.
            this.ReOpenMenu();
        }

        #region PublicMethods
        public bool IsIncludeParent(WellelinControl IncludedParent)
        {
            // Delegates to the drop-down and answers false once Dispose has cleared ControlsList.
            if (ControlsList != null)
                return ControlsList.IsIncludeParent(IncludedParent);
            else
                return false;
        }
        #endregion PublicMethods

        #region Paint
        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting layers, in order: white background, hover highlight, icon, caption and
            // helper text, then the submenu arrow.
            SolidBrush backBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(backBrush, this.DisplayRectangle);
            backBrush.Dispose();

            // The highlight appears while hovered or while the drop-down is open, and only for an
            // enabled row. A disabled row keeps the plain white background.
            if (this.IsMouseOver || (ControlsList != null && ControlsList.IsMenuShown))
            {
                if (this.EnabledState)
                {
                    Color BackColor1;
                    Color BackColor2;
                    Color OutlineColor1;

                    BackColor1 = Color.FromArgb(254, 228, 134);
                    BackColor2 = Color.FromArgb(243, 207, 85);
                    OutlineColor1 = Color.FromArgb(255, 255, 255);

                    SolidBrush TempBrush = new SolidBrush(BackColor1);
                    Rectangle TempRect = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
                    e.Graphics.FillRectangle(TempBrush, TempRect);

                    LinearGradientBrush GradBrush;

                    // The top and bottom gradient bands each take Height / 3.5, rounded. For
                    // example, 22 px gives 6 and 44 gives 13. The solid fill shows between the
                    // bands.
                    int UpRectangleHeight = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);

                    //Bottom
                    TempRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - UpRectangleHeight - 1, this.DisplayRectangle.Width, UpRectangleHeight + 1);
                    // Each gradient brush spans one pixel more than the band it fills. This keeps
                    // the band inside the gradient's range, so GDI+ does not wrap a colour line
                    // onto the band's edge.
                    GradBrush = new LinearGradientBrush(TempRect, BackColor1, OutlineColor1, LinearGradientMode.Vertical);
                    TempRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - UpRectangleHeight, this.DisplayRectangle.Width, UpRectangleHeight);
                    e.Graphics.FillRectangle(GradBrush, TempRect);
                    GradBrush.Dispose();

                    //Top
                    TempRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, UpRectangleHeight + 1);
                    // The top band runs from a paler tone into BackColor1, and the bottom band
                    // runs from BackColor1 to white, so both blend into the solid middle.
                    GradBrush = new LinearGradientBrush(TempRect, Color.FromArgb(254, 240, 185), BackColor1, LinearGradientMode.Vertical);
                    TempRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, UpRectangleHeight);
                    e.Graphics.FillRectangle(GradBrush, TempRect);

                    Pen MyPen;
                    Point[] MyPointArray;

                    // The nine points trace an outline with 2 px cut corners. The last point
                    // repeats the first, so DrawLines closes the shape.
                    MyPen = new Pen(BackColor2, 1f);
                    MyPointArray = new Point[9];
                    MyPointArray[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                    MyPointArray[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                    MyPointArray[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                    MyPointArray[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                    MyPointArray[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                    MyPointArray[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                    MyPointArray[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                    MyPointArray[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                    MyPointArray[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                    e.Graphics.DrawLines(MyPen, MyPointArray);
                    MyPen.Dispose();

                    // A white outline one pixel inside the first one gives the inner edge of the
                    // highlight.
                    MyPen = new Pen(OutlineColor1, 1f);
                    MyPointArray = new Point[9];
                    MyPointArray[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                    MyPointArray[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                    MyPointArray[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                    MyPointArray[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                    MyPointArray[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                    MyPointArray[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                    MyPointArray[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                    MyPointArray[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                    MyPointArray[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                    e.Graphics.DrawLines(MyPen, MyPointArray);

                    // The solid brush, the top gradient brush and the white pen are disposed only
                    // here, after the outlines are drawn.
                    TempBrush.Dispose();
                    GradBrush.Dispose();
                    MyPen.Dispose();
                }

            }

            Rectangle NewInnerImageRect = new Rectangle();
            int ImageSize = 0;
            int InterspaceSize = 0;

            // Large rows use a 32 px icon with a 7 px inset, and small rows a 16 px icon with a 4
            // px inset. Only the icon sizes are scaled.
            if (isLargeSize())
            {
                ImageSize = GetSizeFromDpiInt(32);
                InterspaceSize = 7;
            }
            else
            {
                ImageSize = GetSizeFromDpiInt(16);
                InterspaceSize = 4;
            }

            if (image != null)
            {
                // The icon is centred vertically: a 22 px row with a 16 px icon gives a top of 3.
                // A disabled row draws a grayscale copy, which the using block disposes.
                NewInnerImageRect = new Rectangle(this.DisplayRectangle.X + InterspaceSize, (this.DisplayRectangle.Height - ImageSize) / 2, ImageSize, ImageSize);
                if (this.EnabledState)
                    e.Graphics.DrawImage(image, NewInnerImageRect);
                else
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, NewInnerImageRect);
            }

            // CaptionLeftInterspace is 35 at 96 DPI, scaled here. The same scaled value is used
            // in the minimum width calculation.
            int LeftPos = GetSizeFromDpiInt(this.CaptionLeftInterspace);
            // The caption box starts at the scaled interspace and ends two insets short of the
            // right edge. Its height matches the row height from GetHeightFromParent.
            Rectangle CurrPaintingCaptionRect = new Rectangle(this.DisplayRectangle.X + LeftPos, this.DisplayRectangle.Y, this.DisplayRectangle.Width - LeftPos - InterspaceSize * 2, GetHeightFromParent());

            SolidBrush ControlFontBrush;
            if (!this.EnabledState)
                ControlFontBrush = new SolidBrush(WellelinService.NotEnabledColor);
            else
                ControlFontBrush = new SolidBrush(Color.FromArgb(59, 59, 59));

            // LineAlignment is reset on every paint because the large helper-text branch leaves
            // the shared CurrFormat at Near.
            CurrFormat.LineAlignment = StringAlignment.Center;
            if (!isLargeSize())
            {
                // In small rows a light vertical line is drawn 12 scaled pixels left of the
                // caption, but only while the row is idle or disabled. The highlight replaces it
                // otherwise.
                if ((!this.IsMouseOver && !ControlsList.IsMenuShown) || !this.EnabledState)
                {
                    Pen MyPen = new Pen(Color.FromArgb(226, 228, 231), 1f);

                    Point[] MyPointArray = new Point[2];
                    MyPointArray[0] = new Point(CurrPaintingCaptionRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    MyPointArray[1] = new Point(CurrPaintingCaptionRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                    e.Graphics.DrawLine(MyPen, MyPointArray[0], MyPointArray[1]);

                    MyPen.Dispose();
                }
                e.Graphics.DrawString(Caption, ControlFont, ControlFontBrush, CurrPaintingCaptionRect, CurrFormat);
            }
            else
            {
                // Large rows move their text a further 10 scaled pixels to the right.
                LeftPos += GetSizeFromDpiInt(10);
                //Show text
                if (HelperText != null && HelperText != "")
                {
                    // In a large row with helper text, the bold caption sits in a band one bold
                    // line high, 5 px from the top. The helper text wraps in the space below it.
                    CurrPaintingCaptionRect = new Rectangle(this.DisplayRectangle.X + LeftPos, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - LeftPos - InterspaceSize * 2, ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, ControlFontBrush, CurrPaintingCaptionRect, CurrFormat);

                    // The helper text box begins 3 px below the caption band and takes the
                    // remaining height.
                    Rectangle TwoLineDisplayRectangle = new Rectangle(this.DisplayRectangle.X + LeftPos, this.DisplayRectangle.Y + CurrPaintingCaptionRect.Bottom + 3, this.DisplayRectangle.Width - LeftPos - InterspaceSize * 2, this.Height - CurrPaintingCaptionRect.Height - 3);
                    // Near alignment makes the helper text start at the top of its box instead of
                    // centring in it.
                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(HelperText, ControlFont, ControlFontBrush, TwoLineDisplayRectangle, CurrFormat);
                }
                else
                {
                    // Without helper text, a large row centres its bold caption over the full row
                    // height.
                    CurrPaintingCaptionRect = new Rectangle(this.DisplayRectangle.X + LeftPos, this.DisplayRectangle.Y, this.DisplayRectangle.Width - LeftPos - InterspaceSize * 2, GetHeightFromParent());
                    e.Graphics.DrawString(Caption, ControlFontBold, ControlFontBrush, CurrPaintingCaptionRect, CurrFormat);
                }

            }

            ControlFontBrush.Dispose();
            // The submenu arrow bitmap is read from the assembly's embedded resources on every
            // paint, with magenta pixels made transparent. It is placed 13 px from the right edge
            // and centred vertically.
            System.Reflection.Assembly MyAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            Stream MyStream = MyAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinSubMenu.arrow.bmp");
            Bitmap MyBitmap = new Bitmap(MyStream);
            MyBitmap.MakeTransparent(Color.Magenta);
            NewInnerImageRect = new Rectangle(this.DisplayRectangle.Right - 13, Convert.ToInt32((this.DisplayRectangle.Height - MyBitmap.Height) / 2), MyBitmap.Width, MyBitmap.Height);
            e.Graphics.DrawImage(MyBitmap, NewInnerImageRect);
            MyBitmap.Dispose();
            MyStream.Dispose();

            // base.OnPaint runs after the row's own drawing, so anything it draws lands on top.
            base.OnPaint(e);
        }
        #endregion Paint
    }

    #endregion GALLERY

    #endregion RIBBON  CONTROLS
}
