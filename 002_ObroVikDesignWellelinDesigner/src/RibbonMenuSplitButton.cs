/*
 * Draws and sizes a ribbon menu entry that owns a submenu, and opens that submenu when the mouse
 * enters. The submenu lives in ControlsList, which stays null until AddRibbonMenu creates it, so
 * every menu operation checks it first. Sizing runs in two steps: SetControlMinimumSize measures
 * the caption and helper text into MinimumSize, then SetControlSize widens the control to the
 * parent's MinimumChildControlsWidth and forwards ReOpenMenu to the submenu. isLargeSize reads the
 * parent's item size and drives the height, icon size, fonts and text layout in both sizing and
 * OnPaint.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner {
	public class RibbonMenuSplitButton : WellelinControl
	{
        /// <summary>
        /// Bold font for the caption in the large layout, used both to measure and to paint it;
        /// this control creates it and disposes it.
        /// </summary>
        private Font ControlFontBold;
        /// <summary>
        /// Submenu shown from this entry. While it is null, the menu calls do nothing, hovering
        /// opens nothing, and only the mouse-over state can trigger the highlight.
        /// </summary>
        internal RibbonMenuItems ControlsList;

        private bool toggleButton = false;

        /// <summary>
        /// When this is true and Checked is set, OnPaint draws a checkbox bitmap in place of the
        /// plain icon. The setter skips Invalidate when the value does not change.
        /// </summary>
        public bool ToggleButton
        {
            get
            {
                return toggleButton;
            }
            set
            {
                if (toggleButton == value)
                {
                    return;
                }
                toggleButton = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Adds five sibling types to the base-class DragAndDropShuffles list and one type,
        /// RibbonMenuItems, to DragAndDropParents.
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

        public RibbonMenuSplitButton(RibbonMenuView ParentView)
        {
            // This item belongs to a ribbon menu view, not a Wellelin view, so the Wellelin parent is
            // cleared.
            ParentWellelinView = null;
            ParentRibbonView = ParentView;
            MinimumSize = new System.Drawing.Size(0, 0);

            // Unscaled left gap before the caption text, which leaves room for the icon or
            // checkbox; it is passed through GetSizeFromDpiInt wherever it is used.
            CaptionLeftInterspace = 35;

            // ControlFont, CurrFormat and ControlFontBold must exist before SetControlMinimumSize
            // runs, because that method measures text with them.
            ControlFont = new System.Drawing.Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;

            ControlFontBold = new System.Drawing.Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            IsMouseOverInvalidate = true;

            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;

            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = true;
            CheckedStateAllowed = true;
            // Parent is still null here, so both measured text sizes are zero and the width falls
            // back to the scaled 82 floor, since 35 + 22 + 5 = 62 is smaller. The height is the
            // scaled small height of 22.
            SetControlMinimumSize();
            ControlsList = null;
        }

        protected override void Dispose(bool disposing)
        {
            
            // The submenu and the bold font are released before base.Dispose, and both fields are
            // nulled so a second Dispose call skips them.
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

        /// <summary>
        /// ReOpenMenu, OpenMenu and CloseMenu only forward to the submenu and do nothing when no
        /// submenu exists.
        /// </summary>
        internal override void ReOpenMenu()
        {
            if (ControlsList != null)
            {
                ControlsList.ReOpenMenu();
            }
        }

        internal override void OpenMenu()
        {
            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
            }
        }

        internal override void CloseMenu()
        {
            if (ControlsList != null)
            {
                ControlsList.CloseMenu();
            }
        }

        /// <summary>
        /// Reports whether the view's selected control is inside a related submenu tree. With
        /// FirstStep true, it scans the parent's LeftControls, which are this item's siblings. A
        /// sibling that is the selected control returns true, and this item itself also counts,
        /// because that check comes before the skip. Each sibling split button, items panel or
        /// gallery other than this one is then asked to search its own subtree with FirstStep
        /// false. With FirstStep false, it checks this entry's submenu panel and then recurses
        /// through that panel's LeftControls.
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool FirstStep)
        {
            WellelinControl CheckedControl = null;
            if (FirstStep)
            {
                // If the parent is not a WellelinControl, CheckedControl stays null and the method
                // returns false.
                CheckedControl = Parent as WellelinControl;
            }
            else
            {
                CheckedControl = ControlsList;
            }

            if (CheckedControl != null)
            {
                if (!FirstStep)
                {
                    // In the recursive step, the submenu panel counts as a match when it is itself
                    // the selected control.
                    if (CheckedControl == ParentRibbonView.SelectedControl)
                        return true;
                }

                foreach (WellelinControl cntrl in CheckedControl.LeftControls)
                {
                    if (cntrl == ParentRibbonView.SelectedControl)
                    {
                        return true;
                    }

                    if (cntrl is RibbonMenuSplitButton)
                    {
                        // Skipping this item on the first step keeps the search to siblings and
                        // stops it from descending into this item's own submenu.
                        if (FirstStep && cntrl == this)
                            continue;

                        if ((cntrl as RibbonMenuSplitButton).IsSelectedControlInChildMenus(false))
                        {
                            return true;
                        }
                    }
                    else if (cntrl is RibbonMenuItems)
                    {
                        if (FirstStep && cntrl == this)
                            continue;

                        if ((cntrl as RibbonMenuItems).IsSelectedControlInChildMenus(false))
                        {
                            return true;
                        }
                    }
                    else if (cntrl is RibbonMenuGallery)
                    {
                        // This is the same rule as the two branches above, written as a single
                        // condition.
                        if (!FirstStep || cntrl != this)
                        {
                            if ((cntrl as RibbonMenuGallery).IsSelectedControlInChildMenus(false))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (ControlsList != null)
            {
                // The submenu opens on hover only when it is not already shown and
                // IsSelectedControlInChildMenus(true) finds no selection among the siblings or
                // their submenus.
                if (!ControlsList.IsMenuShown && !IsSelectedControlInChildMenus(true))
                {
                    OpenMenu();
                }
            }
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// The layout is large when the direct RibbonMenuItems parent is Large, or when that
        /// parent's ParentMenu is a Large RibbonMenuItems. Only these two levels are checked. A
        /// null or non-RibbonMenuItems parent gives the small layout.
        /// </summary>
        private bool isLargeSize()
        {
            bool IsLarge = false;

            if (Parent != null)
            {
                RibbonMenuItems Items = Parent as RibbonMenuItems;
                if (Items != null)
                {
                    if (Items.ItemSize == ItemSizesEnum.Large)
                    {
                        IsLarge = true;
                    }
                    else if (Items.ParentMenu != null)
                    {
                        if (Items.ParentMenu is RibbonMenuItems)
                        {
                            if ((Items.ParentMenu as RibbonMenuItems).ItemSize == ItemSizesEnum.Large)
                                IsLarge = true;
                        }
                    }
                }
            }

            return IsLarge;
        }

        /// <summary>
        /// The small height is the scaled value of 22. The large height is the scaled value of 44,
        /// plus a scaled 8 when HelperText is non-empty. This keeps the height in step with the
        /// caption-plus-description layout in OnPaint.
        /// </summary>
        private int GetHeightFromParent()
        {
            int H;
            H = Convert.ToInt32(GetSizeFromDpi(22));

            if (isLargeSize())
            {
                H = Convert.ToInt32(GetSizeFromDpi(44));
                if (HelperText != null && HelperText != "")
                {
                    H = H + GetSizeFromDpiInt(8);
                }
            }

            return H;
        }

        internal override void SetControlMinimumSize()
        {
            // A temporary Graphics is created only for text measurement and is disposed before
            // SetControlSize runs.
            Graphics InplaceDesignerGraphics = this.CreateGraphics();

            int IconSize = GetSizeFromDpiInt(22);
            SizeF StringSize = new SizeF();
            SizeF StringSize2 = new SizeF(0, 0);

            if (Parent != null)
            {
                if (isLargeSize())
                {
                    // In the large layout, 10 unscaled pixels are added to the scaled icon size of
                    // 22.
                    IconSize = IconSize + 10;

                    // The caption is measured in bold within one line height. The helper text is
                    // measured in the regular font within two line heights, so its width reflects
                    // wrapping over two lines.
                    if (Caption != null) StringSize = WellelinService.GetStringSizeByHeight(InplaceDesignerGraphics, Caption, ControlFontBold, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    if (HelperText != null) StringSize2 = WellelinService.GetStringSizeByHeight(InplaceDesignerGraphics, HelperText, ControlFont, OneLineHeight * 2 + GetSizeFromDpiInt(5), CurrFormat);
                }
                else
                {
                    // The small layout measures only the caption in the regular font, and here the
                    // extra 5 is not DPI-scaled. HelperText does not affect the width in this
                    // layout.
                    StringSize = WellelinService.GetStringSizeByHeight(InplaceDesignerGraphics, Caption, ControlFont, OneLineHeight + 5, CurrFormat);
                }
            }
            // Worked example at scale 1 in the small layout, with a caption 60 wide: 60 + 35 + 22
            // + 5 = 122, which beats the 82 floor. The next line can only widen the result, when
            // the helper text is wider than the caption.
            int RealWidth = Math.Max(Convert.ToInt32(StringSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + IconSize + 5, GetSizeFromDpiInt(82));
            RealWidth = Math.Max(RealWidth, Convert.ToInt32(StringSize2.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + IconSize); 

            MinimumSize = new System.Drawing.Size(RealWidth, GetHeightFromParent());
            
            InplaceDesignerGraphics.Dispose();
            // SetControlSize reads the MinimumSize set just above, so it must run afterwards.
            SetControlSize();
        }

        internal override void SetControlSize()
        {
            int CurrentWidth = 0;
            if (Parent != null)
            {
                // The parent's MinimumChildControlsWidth sets a floor under this item's width.
                // With no parent, only MinimumSize counts.
                CurrentWidth = (Parent as WellelinControl).MinimumChildControlsWidth;
            }
            
            Size CurrSize = MinimumSize;
            
            CurrentWidth = Math.Max(CurrSize.Width, CurrentWidth);

            Size = new Size(CurrentWidth, MinimumSize.Height);
            Invalidate();
            // After resizing and invalidating, ReOpenMenu passes the change on to the submenu when
            // one exists.
            ReOpenMenu();
        }

        public bool IsIncludeParent(WellelinControl IncludedParent)
        {
            // Delegates to the submenu and returns false when there is none.
            if (ControlsList != null)
            {
                return ControlsList.IsIncludeParent(IncludedParent);
            }
            return false;
        }

        /// <summary>
        /// Paints in layers, and the order matters because later layers draw over earlier ones: a
        /// white background, the highlight, the text, the checkbox or icon, the submenu arrow, and
        /// the divider lines.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush BackgroundBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(BackgroundBrush, this.DisplayRectangle);
            if (BackgroundBrush != null) BackgroundBrush.Dispose();

            // The highlight appears when the control is enabled and either the mouse is over it or
            // its submenu is open, so it stays lit while the user works in the submenu.
            if (IsMouseOver || (ControlsList != null && ControlsList.IsMenuShown))
            {
                if (EnabledState)
                {

                    Color FillColor = Color.FromArgb(254, 228, 134);
                    Color FrameColor = Color.FromArgb(243, 207, 85);
                    Color GradientColor = Color.FromArgb(255, 255, 255);

                    SolidBrush IconBackgroundBrush = new SolidBrush(FillColor);
                    Rectangle r1 = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);

                    e.Graphics.FillRectangle(IconBackgroundBrush, r1);

                    // The gradient bands are a fraction of the height. For example, a height of 22
                    // gives 22 / 3.5 = 6.29, which rounds to 6.
                    int UpGradientHeight = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);
                    Rectangle GradientPotentialRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - UpGradientHeight - 1, this.DisplayRectangle.Width, UpGradientHeight + 1);
                    LinearGradientBrush Lbrush = new LinearGradientBrush(GradientPotentialRect, FillColor, GradientColor, LinearGradientMode.Vertical);
                    Rectangle GradientRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - UpGradientHeight, this.DisplayRectangle.Width, UpGradientHeight);
                    e.Graphics.FillRectangle(Lbrush, GradientRect);

                    Lbrush.Dispose();
                    // The first gradient brush is disposed before this reassignment, and the
                    // second one is disposed after the frame is drawn.
                    GradientPotentialRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, UpGradientHeight + 1);
                    Lbrush = new LinearGradientBrush(GradientPotentialRect, Color.FromArgb(254, 240, 185), FillColor, LinearGradientMode.Vertical);
                    GradientRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, UpGradientHeight);
                    e.Graphics.FillRectangle(Lbrush, GradientRect);

                    Pen FrameBrush = new Pen(FrameColor, 1);

                    // The nine points trace an outline with 2-pixel cut corners. The last point
                    // repeats the first so that DrawLines closes the shape.
                    Point[] Points = new Point[9];
                    Points[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                    Points[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                    Points[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                    Points[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                    Points[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                    Points[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                    Points[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                    Points[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                    Points[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);

                    e.Graphics.DrawLines(FrameBrush, Points);

                    FrameBrush.Dispose();
                    FrameBrush = new Pen(GradientColor, 1);

                    // A second outline, inset by one pixel and drawn in GradientColor, sits just
                    // inside the frame.
                    Points[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                    Points[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                    Points[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                    Points[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                    Points[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                    Points[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                    Points[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                    Points[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                    Points[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);

                    e.Graphics.DrawLines(FrameBrush, Points);

                    if (IconBackgroundBrush != null) IconBackgroundBrush.Dispose();

                    if (Lbrush != null) Lbrush.Dispose();

                    if (FrameBrush != null) FrameBrush.Dispose();
                }
            }
            Rectangle TextRect;

            // The icon size is DPI-scaled, but IconPos and IconSizeDecrease are given unscaled
            // here. IconSizeDecrease is scaled later, where the checkbox is placed.
            int IconSize = 0;
            int IconPos = 0;
            int IconSizeDecrease = 0;

            if (isLargeSize())
            {
                IconSize = GetSizeFromDpiInt(32);
                IconPos = 7;
                IconSizeDecrease = 5;
            }
            else
            {
                IconSize = GetSizeFromDpiInt(16);
                IconPos = 4;
                IconSizeDecrease = 2;
            }

            int LeftPlus = GetSizeFromDpiInt(CaptionLeftInterspace);

            // The default text box starts after the scaled left gap and has the same height that
            // sizing uses. Its width reserves twice IconPos on the right.
            TextRect = new Rectangle(this.DisplayRectangle.X + LeftPlus, this.DisplayRectangle.Y, this.DisplayRectangle.Width - LeftPlus - IconPos * 2, GetHeightFromParent());
            SolidBrush TextDrawBrush;
            if (!EnabledState)
            {
                TextDrawBrush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else
            {
                TextDrawBrush = new SolidBrush(Color.FromArgb(59, 59, 59));
            }
            // CurrFormat is shared and persists between paints and measurements. The helper-text
            // branch sets it to Near, so it is reset to Center here on every paint.
            CurrFormat.LineAlignment = StringAlignment.Center;

            // CheckBoxState becomes the file-name suffix for the checkbox bitmaps. It is set to
            // "normal" or "large" here, and the state suffix and ".bmp" are added later.
            string CheckBoxState = "normal";
            if (isLargeSize())
            {
                CheckBoxState = "large";
                // The large layout moves the text a further scaled 10 pixels right, to match the
                // larger icon.
                LeftPlus = LeftPlus + GetSizeFromDpiInt(10);

                if (HelperText != null && HelperText != "")
                {
                    // The caption gets a one-line band near the top, and the description fills the
                    // rest below it.
                    TextRect = new Rectangle(this.DisplayRectangle.X + LeftPlus, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - LeftPlus - IconPos * 2, ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, TextDrawBrush, TextRect, CurrFormat);

                    // The description starts 3 pixels below the caption band and uses the
                    // remaining height, aligned to the top.
                    Rectangle TextRect2 = new Rectangle(this.DisplayRectangle.X + LeftPlus, this.DisplayRectangle.Y + TextRect.Bottom + 3, this.DisplayRectangle.Width - LeftPlus - IconPos * 2, this.Height - TextRect.Height - 3);

                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(HelperText, ControlFont, TextDrawBrush, TextRect2, CurrFormat);
                }
                else
                {
                    TextRect = new Rectangle(this.DisplayRectangle.X + LeftPlus, this.DisplayRectangle.Y, this.DisplayRectangle.Width - LeftPlus - IconPos * 2, GetHeightFromParent());
                    e.Graphics.DrawString(Caption, ControlFontBold, TextDrawBrush, TextRect, CurrFormat);
                }
            }
            else
            {
                // In the small layout, a light vertical line to the left of the text is drawn only
                // when the item is not highlighted and its submenu is closed.
                if (!IsMouseOver || !EnabledState)
                {
                    bool IsShow = true;
                    if (ControlsList != null && ControlsList.IsMenuShown)
                    {
                        IsShow = false;
                    }

                    if (IsShow)
                    {
                        Pen LinePen = new Pen(Color.FromArgb(226, 228, 231), 1);
                        Point[] LinePoints = new Point[2];
                        LinePoints[0] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                        LinePoints[1] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                        e.Graphics.DrawLine(LinePen, LinePoints[0], LinePoints[1]);
                        if (LinePen != null) LinePen.Dispose();
                    }
                }
                e.Graphics.DrawString(Caption, ControlFont, TextDrawBrush, TextRect, CurrFormat);
            }
            

            if (TextDrawBrush != null) TextDrawBrush.Dispose();

            Assembly CurrentAssembly = null;
            Stream CurrStream = null;
            // For a checked toggle, the name is built as "box-" plus size, an optional state
            // suffix and ".bmp". For example, small and enabled loads "box-normal.bmp". Magenta
            // pixels are made transparent.
            if (Checked && ToggleButton)
            {
                if (!EnabledState) CheckBoxState = CheckBoxState + "-enabled";
                CheckBoxState = CheckBoxState + ".bmp";

                CurrentAssembly = Assembly.GetExecutingAssembly();
                CurrStream = CurrentAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.box-" + CheckBoxState);
                Bitmap box = new Bitmap(CurrStream);

                box.MakeTransparent(Color.Magenta);

                // The box is centred vertically using the scaled bitmap height. For example, a
                // height of 22 and a box of 16 give a top of (22 - 16) / 2 = 3.
                Rectangle bouxRect = new Rectangle(this.DisplayRectangle.Left + GetSizeFromDpiInt(IconSizeDecrease), Convert.ToInt32(((this.DisplayRectangle.Height - GetSizeFromDpiInt(box.Height)) / 2)), GetSizeFromDpiInt(box.Width), GetSizeFromDpiInt(box.Height));
                e.Graphics.DrawImage(box, bouxRect);
                box.Dispose();
                CurrStream.Dispose();

                if (image != null)
                {
                    // A custom image replaces the check mark and is centred inside the box at
                    // IconSize.
                    bouxRect = new Rectangle(bouxRect.Left + Convert.ToInt32((bouxRect.Width - IconSize) / 2), bouxRect.Top + Convert.ToInt32((bouxRect.Height - IconSize) / 2), IconSize, IconSize);

                    if (EnabledState)
                    {
                        e.Graphics.DrawImage(image, bouxRect);
                    }
                    else
                    {
                        // In the disabled state, a grayscale copy is drawn, and the using block
                        // disposes it straight away.
                        using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                            e.Graphics.DrawImage(grayImage, bouxRect);
                    }
                }
                else
                {
                    // With no image, the matching "checked-" bitmap is centred inside the box.
                    CurrentAssembly = Assembly.GetExecutingAssembly();
                    CurrStream = CurrentAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinMenuCheckBox.checked-" + CheckBoxState);
                    Bitmap check = new Bitmap(CurrStream);

                    check.MakeTransparent(Color.Magenta);

                    Rectangle checkRect = new Rectangle(bouxRect.Left + Convert.ToInt32((bouxRect.Width - GetSizeFromDpiInt(check.Width)) / 2), bouxRect.Top + Convert.ToInt32((bouxRect.Height - GetSizeFromDpiInt(check.Height)) / 2), GetSizeFromDpiInt(check.Width), GetSizeFromDpiInt(check.Height));

                    e.Graphics.DrawImage(check, checkRect);

                    check.Dispose();
                    CurrStream.Dispose();
                }
            }
            else if (image != null)
            {
                // A plain icon sits IconPos pixels from the left and is centred vertically. For
                // example, a height of 22 and an IconSize of 16 give a top of 3.
                Rectangle IconRect = new Rectangle(this.DisplayRectangle.X + IconPos, (this.DisplayRectangle.Height - IconSize) / 2, IconSize, IconSize);
                if (EnabledState)
                {
                    e.Graphics.DrawImage(image, IconRect);
                }
                else
                {
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, IconRect);
                }
            }

            // The submenu arrow is always drawn 13 unscaled pixels from the right edge, at its
            // natural bitmap size, centred vertically.
            CurrentAssembly = Assembly.GetExecutingAssembly();
            CurrStream = CurrentAssembly.GetManifestResourceStream("ObroVik.Design.resources.WellelinSubMenu.arrow.bmp");
            Bitmap arrow = new Bitmap(CurrStream);

            arrow.MakeTransparent(Color.Magenta);

            Rectangle arrowRect = new Rectangle(this.DisplayRectangle.Right - 13, Convert.ToInt32((this.DisplayRectangle.Height - arrow.Height) / 2), arrow.Width, arrow.Height);

            e.Graphics.DrawImage(arrow, arrowRect);
            arrow.Dispose();
            CurrStream.Dispose();

            // The && binds tighter than ||, so this reads as (not hovered and submenu closed) or
            // disabled. In that state, the small layout gets a grey divider inset 4 pixels at top
            // and bottom, and the large layout gets none.
            if (!IsMouseOver && (ControlsList == null || !ControlsList.IsMenuShown) || !EnabledState)
            {
                if (!isLargeSize())
                {
                    Pen LinePen = new Pen(Color.FromArgb(127, 137, 148), 1);
                    Point[] LinePoints = new Point[2];
                    LinePoints[0] = new Point(arrowRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Y + 4);
                    LinePoints[1] = new Point(arrowRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Bottom - 4);
                    e.Graphics.DrawLine(LinePen, LinePoints[0], LinePoints[1]);
                    if (LinePen != null) LinePen.Dispose();
                }
            }
            else
            {
                // When highlighted, the divider runs almost the full height, with a white line
                // drawn on each side of it.
                Pen LinePen = new Pen(Color.FromArgb(243, 207, 84), 1);
                Point[] LinePoints = new Point[2];
                LinePoints[0] = new Point(arrowRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Y + 1);
                LinePoints[1] = new Point(arrowRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Bottom - 1);
                e.Graphics.DrawLine(LinePen, LinePoints[0], LinePoints[1]);

                LinePen.Dispose();
                LinePen = new Pen(Color.White, 1);
                LinePoints[0] = new Point(arrowRect.Left - GetSizeFromDpiInt(9) - 1, this.DisplayRectangle.Y + 1);
                LinePoints[1] = new Point(arrowRect.Left - GetSizeFromDpiInt(9) - 1, this.DisplayRectangle.Bottom - 1);
                e.Graphics.DrawLine(LinePen, LinePoints[0], LinePoints[1]);

                LinePen.Dispose();
                LinePen = new Pen(Color.White, 1);
                LinePoints[0] = new Point(arrowRect.Left - GetSizeFromDpiInt(9) + 1, this.DisplayRectangle.Y + 1);
                LinePoints[1] = new Point(arrowRect.Left - GetSizeFromDpiInt(9) + 1, this.DisplayRectangle.Bottom - 1);
                e.Graphics.DrawLine(LinePen, LinePoints[0], LinePoints[1]);

                if (LinePen != null) LinePen.Dispose();
            }

 	        // The base paint runs last, after all of this control's drawing.
 	        base.OnPaint(e);
        }

        /// <summary>
        /// Creates a RibbonMenuItems with this entry as its owner and stores it in ControlsList.
        /// From then on, the menu calls, hover opening and the open-submenu highlight take effect.
        /// The new panel is returned to the caller.
        /// </summary>
        public WellelinControl AddRibbonMenu(string newCaption)
        {
            RibbonMenuItems SubMenuControls = new RibbonMenuItems(ParentRibbonView, this);
            ControlsList = SubMenuControls;
            return SubMenuControls;
        }
    
	}
}
