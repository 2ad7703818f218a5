/*
 * A split-button item for an office-menu designer view that sizes itself from its caption, helper
 * text and DPI-scaled constants, paints a bitmap skin, and opens a child menu list when hovered.
 * The child list is created by AddRibbonMenu and kept in ControlsList; OpenMenu, CloseMenu,
 * ReOpenMenu, IsIncludeParent and Dispose all forward to it and do nothing when it is null.
 * SetControlMinimumSize computes MinimumSize and then calls SetControlSize, which widens the
 * control to its parent's shared child width and calls ReOpenMenu. Mouse moves split the surface
 * into a main area and a right-hand arrow strip, tracked in IsMouseOverButton so OnPaint can pick
 * the matching skin.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace ObroVik.Design.WellelinDesigner
{
	public class RibbonOfficeMenuSplitButton:WellelinControl
	{
        /// <summary>
        /// Bold variant of ControlFont, used for captions in the large layout below the top menu
        /// level. This class owns it and releases it in Dispose.
        /// </summary>
        private Font ControlFontBold = null;

        /// <summary>
        /// Child menu list shown beside this button. It stays null until AddRibbonMenu runs, so
        /// every use checks for null first.
        /// </summary>
        internal RibbonOfficeMenuItems ControlsList;

        private bool toggleButton = false;

        /// <summary>
        /// When true and Checked is set, OnPaint draws a checkbox box in the icon area instead of
        /// the plain image. The setter repaints only when the value changes.
        /// </summary>
        public bool ToggleButton
        {
            get { return toggleButton; }

            set
            {
                if (toggleButton == value) 
					return;
				toggleButton = value;
				this.Invalidate();
            }
        }

        /// <summary>
        /// True while the pointer is over the main area, left of the arrow strip. In the large
        /// layout it selects the "-active" skin bitmaps.
        /// </summary>
        private bool isMouseOverButton = false;

        /// <summary>
        /// Repaints only on a real change, so repeated mouse-move events with the same result cause
        /// no extra redraws.
        /// </summary>
        private bool IsMouseOverButton
        {
            get { return isMouseOverButton; }
            set
            {
                if (value != isMouseOverButton)
                {
                    isMouseOverButton = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Fills the drag-and-drop type lists: five office-menu item types go into
        /// DragAndDropShuffles, and RibbonOfficeMenuItems is the one type added to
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

        /// <summary>
        /// Creates a button that belongs to an office-menu view only; the Wellelin and ribbon
        /// parent views are cleared. SetControlMinimumSize runs while Parent is still null, so both
        /// text sizes stay zero and the small 22-unit height applies until the control is placed in
        /// a list.
        /// </summary>
        public RibbonOfficeMenuSplitButton(RibbonOfficeMenuView ParentView)
        {
            ParentWellelinView = null;
            ParentRibbonView = null;
            ParentOfficeMenuView = ParentView;
            MinimumSize = new Size(0, 0);
            // Raw, unscaled gap before the caption. Every use passes it through GetSizeFromDpiInt.
            CaptionLeftInterspace = 35;
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Near;
			CurrFormat.LineAlignment = StringAlignment.Center;
			// CurrFormat is shared by measuring and painting. OnPaint changes its LineAlignment,
			// so any code using it must set the alignment it needs.
			CurrFormat.Trimming = StringTrimming.Word;           
            ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5f), FontStyle.Bold);
            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = true;
            CheckedStateAllowed = true;
            SetControlMinimumSize();
            ControlsList = null;
        }

        /// <summary>
        /// Releases the child list and the bold font whatever the disposing flag is, and nulls both
        /// fields so a second call skips them. The base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
        /// Each of these three menu calls does nothing until AddRibbonMenu has created a child
        /// list.
        /// </summary>
        internal override void ReOpenMenu()
        {
            if (ControlsList != null)
                ControlsList.ReOpenMenu();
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

        /// <summary>
        /// Reports whether the view's SelectedControl lies in this menu tree. With FirstStep true
        /// it scans the siblings in this.Parent, including this button if it is the selected
        /// control, and recurses into each sibling's submenu but not into this button's own. With
        /// FirstStep false it scans this button's ControlsList, where the list itself also counts
        /// as a match.
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool FirstStep)
        {
            WellelinControl BC = null;
            if (FirstStep)
                BC = this.Parent as WellelinControl;
            else
                BC = ControlsList;
            if (BC != null)
            {
                // The list itself counts only on the recursive step. On the first step BC is the
                // parent list, which is not checked as a whole.
                if (!FirstStep && BC == ParentOfficeMenuView.SelectedControl)
                    return true;
                foreach (WellelinControl BC2 in BC.LeftControls)
	            {
                    if (BC2 == ParentOfficeMenuView.SelectedControl)
                        return true;                        
                    if (BC2 is RibbonOfficeMenuSplitButton)
                    {
                        // On the first step, this button's own submenu is skipped, so a selection
                        // inside it does not stop the menu from opening. A sibling split button is
                        // searched recursively, and a match anywhere below it ends the scan with
                        // true.
                        if ((FirstStep && BC2 == this) || !(BC2 as RibbonOfficeMenuSplitButton).IsSelectedControlInChildMenus(false))
                            continue;
                        return true;
                    }
                    if (BC2 is RibbonOfficeMenuItems)
                    {
                        if ((FirstStep && BC2 == this) || !(BC2 as RibbonOfficeMenuItems).IsSelectedControlInChildMenus(false))
                            continue;
                        return true;
                    }
                    if (BC2 is RibbonOfficeMenuGallery)
                    {
                        // Same test as the two branches above, written with the condition
                        // inverted: galleries are searched with FirstStep false and return true on
                        // a match.
                        if (!(FirstStep && BC2 == this) && (BC2 as RibbonOfficeMenuGallery).IsSelectedControlInChildMenus(false))
                            return true;
                    }
	            }
            }
            return false;
        }

		protected override void OnMouseEnter(EventArgs e)
		{
            // Opens the submenu on hover only if it exists, is not already shown, and the
            // selection is neither this button nor a sibling or anything inside a sibling's
            // submenu.
            if (ControlsList != null && !ControlsList.IsMenuShown && !IsSelectedControlInChildMenus(true))
                OpenMenu();
			base.OnMouseEnter (e);
		}

        /// <summary>
        /// Bold is the default. Only a button whose parent is an items list sitting directly under
        /// the RibbonOfficeMenuView gets the regular font; deeper levels and unparented buttons
        /// stay bold.
        /// </summary>
        private bool isFontBold()
        {
            bool FontBold = true;
            if (this.Parent != null)
            {
                RibbonOfficeMenuItems ParentItems = this.Parent as RibbonOfficeMenuItems;
                if (ParentItems != null)
                {
                    if (ParentItems.ParentMenu != null)
                    {
                        if(ParentItems.ParentMenu is RibbonOfficeMenuView)
                            FontBold = false;
                    }
                }
            }
            return FontBold;
        }

        /// <summary>
        /// Large layout applies when the parent items list is Large, when that list's parent menu
        /// is a Large items list, or when its parent menu is the RibbonOfficeMenuView itself. No
        /// parent, or a parent that is not an items list, gives the small layout.
        /// </summary>
        private bool isLargeSize()
        {
            bool isLarge = false;
            if (this.Parent != null)
            {
                RibbonOfficeMenuItems ParentItems = this.Parent as RibbonOfficeMenuItems;
                if (ParentItems != null)
                {
                    if (ParentItems.ItemSize == ItemSizesEnum.Large)
                        isLarge = true;
                    else if (ParentItems.ParentMenu != null)
                    {
                        if ((ParentItems.ParentMenu is RibbonOfficeMenuItems) && ((ParentItems.ParentMenu as RibbonOfficeMenuItems).ItemSize == ItemSizesEnum.Large))
                            isLarge = true;
                        if (ParentItems.ParentMenu is RibbonOfficeMenuView)
                            isLarge = true;
                    }
                }
            }
            return isLarge;
        }

        /// <summary>
        /// Height before DPI scaling: 22 in the small layout and 44 in the large one. A bold large
        /// button with non-empty helper text gets 8 more, for example 44 + 8 = 52.
        /// </summary>
        private int GetHeightFromParent()
        {
            int Result = System.Convert.ToInt32(GetSizeFromDpi(22));
            if (isLargeSize())
            {
                Result = System.Convert.ToInt32(GetSizeFromDpi(44));
                if (this.HelperText != null && this.HelperText != "" && isFontBold())
                    Result = Result + GetSizeFromDpiInt(8);
            }
            return Result;
        }

		internal override void SetControlMinimumSize()
		{
			// A graphics object is created just for text measuring and is disposed before
			// SetControlSize runs.
			Graphics grapch = CreateGraphics();
            int imgHeight = GetSizeFromDpiInt(22);
            SizeF TextMSize = new SizeF(0, 0);
			SizeF HelperSize = new SizeF(0, 0);
			if (this.Parent != null)
			{ 
                // The large layout adds 10 raw pixels to the icon allowance and measures the
                // caption in the bold font at one line tall. Helper text is measured at two lines
                // tall, and only when the bold font applies.
                if(isLargeSize())
                {
                    imgHeight = imgHeight + 10;
                    if (Caption != null)
                        TextMSize = WellelinService.GetStringSizeByHeight(grapch, this.Caption, ControlFontBold, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    if (this.HelperText != null && isFontBold())
                        HelperSize = WellelinService.GetStringSizeByHeight(grapch, this.HelperText, ControlFont, OneLineHeight * 2 + GetSizeFromDpiInt(5), CurrFormat);
                }
                else
                {
                    // The small layout measures the caption in the regular font. The one-line
                    // height is padded by a raw 5 here, not by a scaled 5 as in the large branch.
                    TextMSize = WellelinService.GetStringSizeByHeight(grapch, this.Caption, ControlFont, OneLineHeight + 5, CurrFormat);
                }
			}
            // Width is the larger of caption width + gap + icon allowance + 5 and a floor of 82
            // scaled. At scale 1 with a 60 px caption in the small layout, that is max(60 + 35 +
            // 22 + 5, 82) = 122.
            int c_MinimumSizeWidth = Math.Max(Convert.ToInt32(TextMSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + imgHeight + 5, GetSizeFromDpiInt(82));
            // The helper text line also has to fit, without the extra 5. With no parent both
            // measured widths are zero, so at scale 1 the 82 floor wins over 35 + 22 + 5 = 62.
            c_MinimumSizeWidth = Math.Max(c_MinimumSizeWidth, Convert.ToInt32(HelperSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + imgHeight);
			MinimumSize = new Size(c_MinimumSizeWidth, GetHeightFromParent());
            grapch.Dispose();
            // Runs after MinimumSize is set, because SetControlSize reads it to pick the final
            // size.
            SetControlSize();
		}

		/// <summary>
		/// Takes the wider of this button's own minimum and the parent's MinimumChildControlsWidth.
		/// The height always comes from MinimumSize.
		/// </summary>
		internal override void SetControlSize()
        {
            int newWidth = 0;
            if (this.Parent != null)
                newWidth = ((WellelinControl)this.Parent).MinimumChildControlsWidth;
            Size ctrlSize = this.MinimumSize;
            newWidth = Math.Max(ctrlSize.Width, newWidth);
            this.Size = new Size(newWidth, this.MinimumSize.Height);
            this.Invalidate();
            // Called after the resize so that a shown child list can follow the new bounds.
            ReOpenMenu();
        }

        public bool IsIncludeParent(WellelinControl IncludedParent)
        {
            // Returns false when there is no child list; otherwise the child list answers.
            return ControlsList != null && ControlsList.IsIncludeParent(IncludedParent);
        }

		/// <summary>
		/// Paints in layers, each drawn over the one before: white fill, then the hover skin, then
		/// caption and helper text, then the checkbox or image, then the arrow, and last the
		/// small-layout divider line.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush WhiteBrush = new SolidBrush(System.Drawing.Color.White);
			e.Graphics.FillRectangle(WhiteBrush, this.DisplayRectangle);
			WhiteBrush.Dispose();
			// The skin appears while the pointer is over the control or while the submenu is open,
			// and only when the control is enabled.
			if( IsMouseOver || (ControlsList != null && ControlsList.IsMenuShown))
			{
                if (EnabledState)
                {
                    // The large skin has four pieces: a left cap, a right cap set rline in from
                    // the right edge, a center that stretches between them, and an arrow strip of
                    // width rline at the far right. The "-active" set is used when the pointer is
                    // over the main area.
                    if (isLargeSize())
                    {
                        System.Reflection.Assembly resourceAssembly = null;
                        System.IO.Stream resourceStream = null;
                        String postfix = ".bmp";
                        if (IsMouseOverButton)
                        {
                            postfix = "-active.bmp";
                        }
                        // rline is the arrow-strip width and matches the strip that OnMouseMove
                        // cuts off (13 + scaled 9). At scale 1 it is 22, so in a 200 px control
                        // the center gets 200 - 22 minus both cap widths.
                        int rline = 13 + GetSizeFromDpiInt(9);
                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuSplitButton.left" + postfix);
                        Bitmap bmp1 = new Bitmap(resourceStream);
                        // Cap widths come from the bitmap width scaled for DPI, and each piece is
                        // stretched to the full control height.
                        Rectangle r1 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmp1.Size.Width), this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmp1, r1);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmp1.Dispose();

                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuSplitButton.right" + postfix);
                        Bitmap bmp2 = new Bitmap(resourceStream);
                        Rectangle r2 = new Rectangle(this.DisplayRectangle.Right - GetSizeFromDpiInt(bmp2.Size.Width) - rline, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmp2.Size.Width), this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmp2, r2);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmp2.Dispose();

                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuSplitButton.center" + postfix);
                        Bitmap bmp3 = new Bitmap(resourceStream);
                        Rectangle r3 = new Rectangle(r1.Right, this.DisplayRectangle.Top, this.DisplayRectangle.Width - rline - r1.Width - r2.Width, this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmp3, r3);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmp3.Dispose();
                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        // The arrow strip always uses its active bitmap, whichever half the
                        // pointer is over.
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuSplitButton.right-button-active.bmp");
                        
                        Bitmap bmpR_1 = new Bitmap(resourceStream);
                        Rectangle rR_1 = new Rectangle(r2.Right, this.DisplayRectangle.Top, rline, this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmpR_1, rR_1);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmpR_1.Dispose();
                    }
                    else
                    {
                        // The small skin has three OfficeMenuButton pieces: two caps at the edges
                        // and a stretched center between them.
                        System.Reflection.Assembly resourceAssembly = null;
                        System.IO.Stream resourceStream = null;
                        String postfix = "normal.bmp";
                        if (isLargeSize())
                            postfix = "large.bmp";
                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.left-" + postfix);
                        Bitmap bmp1 = new Bitmap(resourceStream);
                        Rectangle r1 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmp1.Size.Width), this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmp1, r1);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmp1.Dispose();

                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.right-" + postfix);
                        Bitmap bmp2 = new Bitmap(resourceStream);
                        Rectangle r2 = new Rectangle(this.DisplayRectangle.Right - GetSizeFromDpiInt(bmp2.Size.Width), this.DisplayRectangle.Top, GetSizeFromDpiInt(bmp2.Size.Width), this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmp2, r2);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmp2.Dispose();

                        resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        resourceStream = resourceAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuButton.center-" + postfix);
                        Bitmap bmp3 = new Bitmap(resourceStream);
                        Rectangle r3 = new Rectangle(r1.Right, this.DisplayRectangle.Top, this.DisplayRectangle.Width - r1.Width - r2.Width, this.DisplayRectangle.Height);
                        e.Graphics.DrawImage(bmp3, r3);
                        if (resourceStream != null)
                            resourceStream.Dispose();
                        bmp3.Dispose();
                    }
                    
                }
			}
			Rectangle imgRect = new Rectangle();
            int imgSize = 0;
            int imgOffset = 0;
			int rtrim = 0;
            // Large layout: 32-unit icon, right trim 7, checkbox offset 5. Small layout: 16, 4 and
            // 2. The trim and offset are raw pixels; only the icon size is scaled.
            if (isLargeSize())
            {
                imgSize = GetSizeFromDpiInt(32);
                rtrim = 7;
                imgOffset = 5;
            }
            else
            {
                imgSize = GetSizeFromDpiInt(16);
                rtrim = 4;
                imgOffset = 2;
            }

            int CaptionLeftOffset = GetSizeFromDpiInt(CaptionLeftInterspace);
            // The default text band starts after the scaled caption gap and ends two trims short
            // of the right edge.
            Rectangle TextRect = new Rectangle(this.DisplayRectangle.X + CaptionLeftOffset, this.DisplayRectangle.Y, this.DisplayRectangle.Width - CaptionLeftOffset - rtrim * 2, GetHeightFromParent());
            SolidBrush SB = null;
			if(!EnabledState)
				SB = new SolidBrush(WellelinService.NotEnabledColor);
			else 
				SB = new SolidBrush(Color.FromArgb(0, 21, 110));
            // The helper-text path below leaves the shared CurrFormat set to Near. Resetting it
            // here keeps the next paint from top-aligning captions.
            CurrFormat.LineAlignment = StringAlignment.Center;
            String ctrlPstfix = "normal";
            
            if(isLargeSize())
            {
                ctrlPstfix = "large";
                // Large captions sit a further scaled 10 to the right, clearing the 32-unit icon.
                CaptionLeftOffset = CaptionLeftOffset + GetSizeFromDpiInt(10);
                if(this.HelperText != null && this.HelperText != "" && isFontBold())
                {
                    // The caption gets a band of the bold font's height at the top. The helper text starts 3 px
                    // below it and takes the rest of the height.
                    TextRect = new Rectangle(this.DisplayRectangle.X + CaptionLeftOffset, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - CaptionLeftOffset - rtrim * 2, ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, SB, TextRect, CurrFormat);
                    Rectangle TextRect2 = new Rectangle(this.DisplayRectangle.X + CaptionLeftOffset, this.DisplayRectangle.Y + TextRect.Bottom + 3, this.DisplayRectangle.Width - CaptionLeftOffset - rtrim * 2, this.Height - TextRect.Height - 3);
                    // The helper text is top-aligned so that it starts right under the caption
                    // band.
                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(HelperText, ControlFont, SB, TextRect2, CurrFormat);
                }
                else
                {
                    TextRect = new Rectangle(this.DisplayRectangle.X + CaptionLeftOffset, this.DisplayRectangle.Y, this.DisplayRectangle.Width - CaptionLeftOffset - rtrim * 2, GetHeightFromParent());
                    // Large captions are bold below the top level and regular directly under the
                    // view, matching isFontBold.
                    if (isFontBold())
                    {
                        e.Graphics.DrawString(Caption, ControlFontBold, SB, TextRect, CurrFormat);
                    }
                    else
                    {
                        e.Graphics.DrawString(Caption, ControlFont, SB, TextRect, CurrFormat);
                    }
                }
            }
            else
            {
                // In the small layout, while idle or disabled and with the submenu closed, a gray
                // icon column is filled left of the text with a light divider at its right edge.
                // Hover or an open submenu hides it so the skin shows through.
                if (!this.IsMouseOver || !EnabledState)
                {
                    bool bDrawR0 = true;
                    if (ControlsList != null && ControlsList.IsMenuShown)
                        bDrawR0 = false;
                    if (bDrawR0)
                    {
                        Pen myPen = new Pen(Color.FromArgb(197, 197, 197), 1f);
                        Point[] p = new Point[2];
                        p[0] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                        p[1] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                        e.Graphics.DrawLine(myPen, p[0], p[1]);
                        if (myPen != null)
                            myPen.Dispose();
                        Rectangle rL0 = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Height);
                        SolidBrush grayBrush = new SolidBrush(Color.FromArgb(233, 238, 238));
                        e.Graphics.FillRectangle(grayBrush, rL0);
                        if (grayBrush != null)
                            grayBrush.Dispose();
                    }
                }
                // Small-layout captions always use the regular font.
                e.Graphics.DrawString(Caption, ControlFont, SB, TextRect, CurrFormat);
            }
			if(SB != null)
				SB.Dispose();

			// A checked toggle draws a box bitmap named by layout, with "-enabled" added when the
			// control is disabled; for example, small and disabled gives "box-normal-enabled.bmp".
			// The box is placed at the scaled offset and vertically centered.
			if(Checked && ToggleButton)
			{
                if (!EnabledState)
                    ctrlPstfix = ctrlPstfix + "-enabled";
                ctrlPstfix = ctrlPstfix + ".bmp";
				System.Reflection.Assembly cmdAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream cmdStm = cmdAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuCheckBox.box-" + ctrlPstfix);
                Bitmap cmdBitmap = new Bitmap(cmdStm); 
				// Magenta pixels in the bitmap are treated as transparent.
				cmdBitmap.MakeTransparent(Color.Magenta); 
                imgRect = new Rectangle(this.DisplayRectangle.Left + GetSizeFromDpiInt(imgOffset), Convert.ToInt32((this.DisplayRectangle.Height - GetSizeFromDpiInt(cmdBitmap.Height)) / 2), GetSizeFromDpiInt(cmdBitmap.Width), GetSizeFromDpiInt(cmdBitmap.Height));
				e.Graphics.DrawImage(cmdBitmap, imgRect);
				cmdBitmap.Dispose();
				if (cmdStm != null)
					cmdStm.Dispose();
                if (image != null)
                {
                    // The image is centered inside the box. A 20 px box with a 16 px icon puts the
                    // icon 2 px in from each side.
                    imgRect = new Rectangle(imgRect.Left + Convert.ToInt32((imgRect.Width - imgSize) / 2), imgRect.Top + Convert.ToInt32((imgRect.Height - imgSize) / 2), imgSize, imgSize);
                    if (EnabledState)
                        e.Graphics.DrawImage(image, imgRect);
                    else
                        using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                            e.Graphics.DrawImage(grayImage, imgRect);
                }
                else
                {
                    // With no image, a check mark bitmap of the same layout and state is centered
                    // in the box.
                    cmdAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    cmdStm = cmdAssembly.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenuCheckBox.checked-" + ctrlPstfix);
                    Bitmap cmdBitmap1 = new Bitmap(cmdStm);
                    cmdBitmap1.MakeTransparent(Color.Magenta);
                    imgRect = new Rectangle(imgRect.Left + Convert.ToInt32((imgRect.Width - GetSizeFromDpiInt(cmdBitmap1.Width)) / 2), imgRect.Top + Convert.ToInt32((imgRect.Height - GetSizeFromDpiInt(cmdBitmap1.Height)) / 2), GetSizeFromDpiInt(cmdBitmap1.Width), GetSizeFromDpiInt(cmdBitmap1.Height));
                    e.Graphics.DrawImage(cmdBitmap1, imgRect);
                    cmdBitmap1.Dispose();
                    if (cmdStm != null)
                        cmdStm.Dispose();
                }
			}
            else if (image != null)
			{
                // An unchecked image sits a raw rtrim from the left and is centered vertically.
                imgRect = new Rectangle(this.DisplayRectangle.X + rtrim, (this.DisplayRectangle.Height - imgSize) / 2, imgSize, imgSize);
                // A disabled control draws a grayscale copy, which is disposed right after
                // drawing.
                if (EnabledState)
                    e.Graphics.DrawImage(image, imgRect);
                else
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, imgRect);
			}

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream stream = asm.GetManifestResourceStream("ObroVik.Design.resources.OfficeMenu.arrow.bmp");
            Bitmap bmp = new Bitmap(stream);
            bmp.MakeTransparent(Color.Magenta); 
            // The arrow sits 13 raw pixels from the right edge, drawn at its native bitmap size
            // and centered vertically.
            imgRect = new Rectangle(this.DisplayRectangle.Right - 13, Convert.ToInt32((this.DisplayRectangle.Height - bmp.Height) / 2), bmp.Width, bmp.Height);
            e.Graphics.DrawImage(bmp, imgRect);
            bmp.Dispose();
            if (stream != null)
                stream.Dispose();
            // Small layout only: a divider is drawn a scaled 9 left of the arrow, at the same x
            // where OnMouseMove splits the hit area. It is a gray line when idle or disabled, and
            // a gold line between two white lines when hovered or while the submenu is open.
            if (!isLargeSize())
            {
                // By operator precedence, this reads as "idle with the submenu closed" or
                // "disabled".
                if (!this.IsMouseOver && (ControlsList == null || !ControlsList.IsMenuShown) || !EnabledState)
                {
                    if (!isLargeSize())
                    {
                        Pen myPen = new Pen(Color.FromArgb(127, 137, 148), 1f);
                        Point[] p = new Point[2];
                        p[0] = new Point(imgRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Y + 4);
                        p[1] = new Point(imgRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Bottom - 4);
                        e.Graphics.DrawLine(myPen, p[0], p[1]);
                        if (myPen != null)
                            myPen.Dispose();
                    }
                }
                else
                {
                    Pen myPen = new Pen(Color.FromArgb(243, 207, 84), 1f);
                    Point[] p = new Point[2];
                    p[0] = new Point(imgRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Y + 1);
                    p[1] = new Point(imgRect.Left - GetSizeFromDpiInt(9), this.DisplayRectangle.Bottom - 1);
                    e.Graphics.DrawLine(myPen, p[0], p[1]);
                    myPen.Dispose();

                    myPen = new Pen(Color.White, 1f);
                    p = new Point[2];
                    p[0] = new Point(imgRect.Left - GetSizeFromDpiInt(9) - 1, this.DisplayRectangle.Y + 1);
                    p[1] = new Point(imgRect.Left - GetSizeFromDpiInt(9) - 1, this.DisplayRectangle.Bottom - 1);
                    e.Graphics.DrawLine(myPen, p[0], p[1]);
                    myPen.Dispose();

                    myPen = new Pen(Color.White, 1f);
                    p = new Point[2];
                    p[0] = new Point(imgRect.Left - GetSizeFromDpiInt(9) + 1, this.DisplayRectangle.Y + 1);
                    p[1] = new Point(imgRect.Left - GetSizeFromDpiInt(9) + 1, this.DisplayRectangle.Bottom - 1);
                    e.Graphics.DrawLine(myPen, p[0], p[1]);
                    if (myPen != null)
                        myPen.Dispose();
                }
            }
            base.OnPaint(e);
		}
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (EnabledState)
            {
                // The main area stops 13 + scaled 9 from the right, the same width as rline in the
                // large skin, so the pointer's half always matches the painted split.
                Rectangle rect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 13 - GetSizeFromDpiInt(9), this.DisplayRectangle.Height);
                if (rect.Contains(e.Location))
                {
                    this.IsMouseOverButton = true;
                }
                else
                {
                    this.IsMouseOverButton = false;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // While the control is disabled, neither leaving nor moving changes the flag, so it
            // keeps whatever value it had.
            if (EnabledState)
                this.IsMouseOverButton = false;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Creates a child list that shares this button's view and has this button as its parent
        /// menu, stores it in ControlsList, and returns it. Dispose later releases it.
        /// </summary>
        public WellelinControl AddRibbonMenu(string newCaption)
        {
            RibbonOfficeMenuItems WellelinNewOfficeMenuSItems = new RibbonOfficeMenuItems(this.ParentOfficeMenuView, this);
            this.ControlsList = WellelinNewOfficeMenuSItems;
            return WellelinNewOfficeMenuSItems;
        }
    }
}
