/*
 * Draws one submenu entry of a menu group. Hovering over it opens a child menu of type
 * WellelinPrimaryMenuItems, held in ControlsList. The constructor sets fonts and text format,
 * measures a minimum size and creates the child menu last. OpenMenu, CloseMenu, ReOpenMenu and
 * AddWellelinMenuGroup all forward to that child menu. SetControlMinimumSize measures caption and
 * helper text according to the group's ItemSize. SetControlSize widens the entry to its parent's
 * shared child width and then calls ReOpenMenu on the child menu. OnPaint draws a highlight while
 * hovered or while the child menu is shown, then the icon, the text, a separator in small mode and
 * an arrow bitmap loaded from the assembly's resources. IsSelectedControlInChildMenus stops hover
 * from opening the menu while a selection is held elsewhere in the same menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner 
{
    public class WellelinSubMenu : WellelinControl
    {
        #region protected-funcs
        /// <summary>
        /// Registers the types this entry can swap places with during drag and drop: menu buttons,
        /// submenus, menu check boxes and toggle buttons. It also registers WellelinMenuGroup as
        /// the only type it can be dropped into.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(WellelinMenuButton));
            DragAndDropShuffles.Add(typeof(WellelinSubMenu));
            DragAndDropShuffles.Add(typeof(WellelinMenuCheckBox));
            DragAndDropShuffles.Add(typeof(WellelinMenuToggleButton));
            DragAndDropParents.Add(typeof(WellelinMenuGroup));
        }
        #endregion

        #region internal
        /// <summary>
        /// The constructor sets ParentGroup, and SetControlMinimumSize replaces it from Parent when
        /// a parent exists. OnPaint reads ItemSize from it, so it must be set before the first
        /// paint.
        /// </summary>
        internal WellelinMenuGroup ParentGroup;
        /// <summary>
        /// The child menu. It is created at the end of the constructor and disposed and nulled in
        /// Dispose. OnMouseEnter and OnPaint read its IsMenuShown directly, so they assume it
        /// exists.
        /// </summary>
        internal WellelinPrimaryMenuItems ControlsList;
        #endregion
        
        #region private-fields
        /// <summary>
        /// Used for the caption in large item size. This entry owns the font and disposes it.
        /// </summary>
        private Font ControlFontBold;
        #endregion

        #region public-fields
        public WellelinSubMenu(WellelinView ParentView, WellelinMenuGroup parentGroup)
        {
            ParentWellelinView = ParentView;
            ParentGroup = parentGroup;

            this.MinimumSize = new Size(0, 0);

            // Left offset of the caption, leaving room for the icon column. OnPaint and
            // SetControlMinimumSize both pass it through GetSizeFromDpiInt.
            CaptionLeftInterspace = 35;

            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5F));
         
            // CurrFormat left-aligns text, centers it vertically and trims at word boundaries.
            // OnPaint sets LineAlignment to Near for helper text and sets it back to Center at the
            // start of each paint.
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;

            ControlFontBold = new Font("Segoe UI", GetFontSizeFromDpi(8.5F), FontStyle.Bold);

            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;
            AllowedCloseMenuIfSelected = false;

            EnabledStateAllowed = true;
            
            // SetControlMinimumSize runs before ControlsList exists. It ends in SetControlSize and
            // then ReOpenMenu, which does nothing here only because ReOpenMenu checks for null.
            SetControlMinimumSize();
            ControlsList = new WellelinPrimaryMenuItems(ParentView, this);
        }
        
        /// <summary>
        /// The child menu and the bold font are disposed whatever the value of disposing, before
        /// the base class disposes. Both are nulled, so a second call skips them.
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
        /// All three menu calls forward to the child menu, and each does nothing when ControlsList
        /// is null: during construction or after Dispose.
        /// </summary>
        internal override void ReOpenMenu()
        {
            if(ControlsList != null)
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
        /// With FirstStep true, this searches the groups of the nearest enclosing
        /// WellelinPrimaryMenuItems for a selected control other than this entry, recursing into
        /// sibling submenus. With FirstStep false, it searches this entry's own child menu, at any
        /// depth. Only two levels are scanned per list: groups and their direct children.
        /// </summary>
        internal bool IsSelectedControlInChildMenus(bool FirstStep)
        {
            WellelinControl CurrList = null;
            if (FirstStep)
            {
                List<Type> IncludeParents = new List<Type>();
                IncludeParents.Add(typeof(WellelinPrimaryMenuItems));

                // The nearest ancestor of type WellelinPrimaryMenuItems is the menu that contains
                // this entry.
                CurrList = WellelinService.GetFirstIncludeParentType(this, IncludeParents);
            }
            else
                CurrList = ControlsList;

            if (CurrList != null)
            {
                foreach (WellelinControl ctr in CurrList.LeftControls)
                {
                    // Top-level items of the list count only when this entry's own child menu is
                    // searched.
                    if (ctr == ParentWellelinView.SelectedControl && FirstStep == false)
                        return true;

                    if (ctr is WellelinMenuGroup)
                    {
                        foreach (WellelinControl subCtr in ctr.LeftControls)
                        {
                            if (subCtr == ParentWellelinView.SelectedControl)
                            {
                                // When the enclosing menu is searched, any other selected item in
                                // its groups counts, but this entry being selected does not.
                                if (FirstStep && subCtr != this)
                                    return true;
                            }
                            if(subCtr == ParentWellelinView.SelectedControl && FirstStep == false)
                                return true;
                            if (subCtr is WellelinSubMenu)
                            {
                                // This entry is not recursed into from the first step, so its own
                                // child menu is never searched through this path.
                                if ((FirstStep == false) || (FirstStep == true && subCtr != this))
                                {
                                    if ((subCtr as WellelinSubMenu).IsSelectedControlInChildMenus(false))
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The child menu opens on hover only when it is not already shown and no other item of
            // the enclosing menu, or inside a sibling submenu, is selected.
            if (ControlsList.IsMenuShown == false && IsSelectedControlInChildMenus(true) == false)
                OpenMenu();
            
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// The height is 22 scaled by DPI, or 44 scaled for a large ItemSize. A non-empty helper
        /// text adds 8 more scaled units in large mode only.
        /// </summary>
        private int GetHeightFromParent()
        {
            int DefHeight = Convert.ToInt32(GetSizeFromDpi(22F));

            if (ParentGroup != null && ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                DefHeight = Convert.ToInt32(GetSizeFromDpi(44F));
                if (HelperText != null && HelperText != "")
                    DefHeight += GetSizeFromDpiInt(8);
            }

            return DefHeight;
        }

        /// <summary>
        /// Example: a caption 60 wide, scaled CaptionLeftInterspace 35 and addIndent 22 give 117.
        /// That is above the scaled floor of 82, so the minimum width is 117. Large mode adds 10
        /// unscaled pixels to addIndent, and helper text can widen the result the same way. Without
        /// a parent, captionSize stays zero and the floor decides.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            // This Graphics is used only to measure text, and it is disposed before SetControlSize
            // runs.
            Graphics gr = this.CreateGraphics();

            int addIndent = GetSizeFromDpiInt(22);
            SizeF captionSize = new SizeF();
            SizeF helperSize = new SizeF(0, 0);

            if (this.Parent != null)
            {
                // Re-reads the group from the real parent. The as cast gives null if the parent is
                // not a WellelinMenuGroup, and the next line then throws.
                ParentGroup = this.Parent as WellelinMenuGroup;
                // Large mode measures the caption in the bold font at one line height and the
                // helper text at two line heights. Small mode measures only the caption, in the
                // regular font, with 5 unscaled pixels added to the line height.
                if (ParentGroup.ItemSize == ItemSizesEnum.Large)
                {
                    addIndent += 10;
                    if (Caption != null)
                        captionSize = WellelinService.GetStringSizeByHeight(gr, Caption, ControlFontBold, 
                                                                OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    if (HelperText != null)
                        helperSize = WellelinService.GetStringSizeByHeight(gr, HelperText, ControlFont, 
                                                                OneLineHeight*2 + GetSizeFromDpiInt(5), CurrFormat);
                }
                else
                    captionSize = WellelinService.GetStringSizeByHeight(gr, Caption, ControlFont, OneLineHeight + 5, CurrFormat);
            }


            int calcMinWidth = Math.Max(Convert.ToInt32(captionSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + addIndent, 
                                                                        GetSizeFromDpiInt(82));
            calcMinWidth = Math.Max(calcMinWidth, Convert.ToInt32(helperSize.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) + addIndent);

            MinimumSize = new Size(calcMinWidth, GetHeightFromParent());

            gr.Dispose();
            SetControlSize();
        }

        /// <summary>
        /// The entry takes the larger of its own minimum width and the parent's
        /// MinimumChildControlsWidth. Example: a minimum of 117 and a parent value of 150 give 150,
        /// so entries in one group can share a width. The height is always MinimumSize.Height.
        /// </summary>
        internal override void SetControlSize()
        {
            int parentWidth = 0;
            if (this.Parent != null)
                parentWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;

            Size ownSize = MinimumSize;
            parentWidth = Math.Max(ownSize.Width, parentWidth);

            this.Size = new Size(parentWidth, MinimumSize.Height);
            this.Invalidate();
            ReOpenMenu();
        }

        /// <summary>
        /// Forwards to the child menu and returns false when there is none.
        /// </summary>
        public bool IsIncludeParent(WellelinControl IncludedParent)
        {
            if (this.ControlsList == null)
                return false;

            bool isInclude = this.ControlsList.IsIncludeParent(IncludedParent);
            return isInclude;
        }
        #endregion

        #region protected
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush bush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(bush, this.DisplayRectangle);

            if (bush != null)
                bush.Dispose();

            // The highlight is drawn only for an enabled entry, while the mouse is over it or its
            // child menu is shown.
            if (IsMouseOver || ControlsList.IsMenuShown)
            {
                if (EnabledState)
                {
                    Color Light = Color.FromArgb(254, 228, 134);
                    Color Border = Color.FromArgb(243, 207, 85);
                    Color White = Color.FromArgb(255, 255, 255);

                    SolidBrush whiteBush = new SolidBrush(Light);
                    // The base fill is inset 2 pixels on every side, inside the rounded border
                    // drawn below.
                    Rectangle r = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, 
                                                this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
                    e.Graphics.FillRectangle(whiteBush, r);

                    // Each gradient band is a third and a half of the height. Example: a height of
                    // 22 gives 22 / 3.5 = 6.29, which rounds to 6. The bottom band fades to white,
                    // and the top band fades from a paler tone into the fill colour. Each brush
                    // rectangle is one pixel taller than the area it fills.
                    int Gradinent1Height = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);
                    Rectangle r2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - Gradinent1Height - 1, this.DisplayRectangle.Width, Gradinent1Height + 1);
                    LinearGradientBrush gbush1 = new LinearGradientBrush(r2, Light, White, LinearGradientMode.Vertical);
                    Rectangle r3 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - Gradinent1Height, this.DisplayRectangle.Width, Gradinent1Height);
                    e.Graphics.FillRectangle(gbush1, r3);

                    gbush1.Dispose();
                    r2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, Gradinent1Height + 1);
                    gbush1 = new LinearGradientBrush(r2, Color.FromArgb(254, 240, 185), Light, LinearGradientMode.Vertical);
                    r3 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, Gradinent1Height);
                    e.Graphics.FillRectangle(gbush1, r3);

                    Pen bPen = new Pen(Border, 1F);
                    // Nine points trace a closed outline with corners cut by 2 pixels, the last
                    // point repeating the first. The second outline is inset by 1 pixel and drawn
                    // in white.
                    Point[] BorderPoints = new Point[9];
                    BorderPoints[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                    BorderPoints[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                    BorderPoints[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                    BorderPoints[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                    BorderPoints[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                    BorderPoints[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                    BorderPoints[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                    BorderPoints[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                    BorderPoints[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                    e.Graphics.DrawLines(bPen, BorderPoints);

                    // This replaces the border pen. The first pen and gradient brush are disposed
                    // before being replaced, and the last ones below.
                    bPen.Dispose();
                    bPen = new Pen(White, 1F);
                    BorderPoints = new Point[9];
                    BorderPoints[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                    BorderPoints[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                    BorderPoints[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                    BorderPoints[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                    BorderPoints[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                    BorderPoints[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                    BorderPoints[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                    BorderPoints[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                    BorderPoints[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                    e.Graphics.DrawLines(bPen, BorderPoints);

                    if (whiteBush != null)
                        whiteBush.Dispose();

                    if (gbush1 != null)
                        gbush1.Dispose();

                    if (bPen != null)
                        bPen.Dispose();
                }
            }

            // The icon is 32 scaled pixels in large mode and 16 in small mode, with an unscaled
            // left indent of 7 or 4. It is centered vertically.
            Rectangle imgRect = new Rectangle();
            int imgSize = 0;
            int imgLeftIndent = 0;
            if (ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                imgSize = GetSizeFromDpiInt(32);
                imgLeftIndent = 7;
            }
            else
            {
                imgSize = GetSizeFromDpiInt(16);
                imgLeftIndent = 4;
            }

            if (image != null)
            {
                imgRect = new Rectangle(this.DisplayRectangle.X + imgLeftIndent, (this.DisplayRectangle.Height - imgSize) / 2, imgSize, imgSize);
                // A disabled entry draws a grayscale copy, disposed straight after drawing.
                if (EnabledState)
                    e.Graphics.DrawImage(image, imgRect);
                else
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, imgRect);
            }
            
            int textLeftIndent = GetSizeFromDpiInt(CaptionLeftInterspace);
            // The text area starts at the scaled CaptionLeftInterspace and gives up twice the icon
            // indent on the right. Its height comes from GetHeightFromParent.
            Rectangle r4 = new Rectangle(this.DisplayRectangle.X + textLeftIndent, this.DisplayRectangle.Y,
                                                this.DisplayRectangle.Width - textLeftIndent - (imgLeftIndent * 2),
                                                GetHeightFromParent());

            SolidBrush textBush;
            if (!EnabledState)
                textBush = new SolidBrush(WellelinService.NotEnabledColor);
            else
                textBush = new SolidBrush(Color.FromArgb(59, 59, 59));

            // LineAlignment is set back to Center because the helper-text branch sets it to Near
            // on a previous paint.
            CurrFormat.LineAlignment = StringAlignment.Center;

            if (ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                textLeftIndent += GetSizeFromDpiInt(10);
                if (HelperText != null && HelperText != "")
                {
                    // With helper text, the bold caption is drawn 5 pixels from the top at one
                    // font height. The helper text is drawn 3 pixels below it in the regular font
                    // and aligned to the top of the rest of the height.
                    r4 = new Rectangle( this.DisplayRectangle.X + textLeftIndent,
                                        this.DisplayRectangle.Y + 5, 
                                        this.DisplayRectangle.Width - textLeftIndent - (imgLeftIndent * 2), ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, textBush, r4, CurrFormat);

                    Rectangle r5 = new Rectangle(this.DisplayRectangle.X + textLeftIndent,
                                        this.DisplayRectangle.Y + r4.Bottom + 3, 
                                        this.DisplayRectangle.Width - textLeftIndent - (imgLeftIndent * 2), this.Height - r4.Height - 3);
                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(HelperText, ControlFont, textBush, r5, CurrFormat);
                }
                else
                {
                    r4 = new Rectangle(this.DisplayRectangle.X + textLeftIndent, this.DisplayRectangle.Y,
                                                this.DisplayRectangle.Width - textLeftIndent - (imgLeftIndent * 2), GetHeightFromParent());
                    e.Graphics.DrawString(Caption, ControlFontBold, textBush, r4, CurrFormat);
                }
            }
            else
            {
                // Small mode draws a vertical separator 12 scaled pixels left of the text, except
                // while the entry is highlighted and enabled.
                if ((IsMouseOver == false && ControlsList.IsMenuShown == false) || EnabledState == false)
                {
                    Pen linePen = new Pen(Color.FromArgb(226, 228, 231), 1F);
                    Point[] arrPoints = new Point[2];
                    arrPoints[0] = new Point(r4.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    arrPoints[1] = new Point(r4.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);
                    e.Graphics.DrawLine(linePen, arrPoints[0], arrPoints[1]);

                    if (linePen != null)
                        linePen.Dispose();
                }

                e.Graphics.DrawString(Caption, ControlFont, textBush, r4, CurrFormat);
            }
            
            if(textBush != null)
                textBush.Dispose();
            
            // The arrow bitmap is loaded from the embedded resource on every paint. Magenta
            // becomes transparent, and the arrow is placed 13 pixels from the right edge and
            // centered vertically. The bitmap and stream are disposed after drawing.
            Assembly assem = Assembly.GetExecutingAssembly();
            var stream = assem.GetManifestResourceStream("ObroVik.Design.resources.WellelinSubMenu.arrow.bmp");
            Bitmap arrowMenu = new Bitmap(stream);
            arrowMenu.MakeTransparent(Color.Magenta);

            imgRect = new Rectangle(this.DisplayRectangle.Right - 13,
                Convert.ToInt32((this.DisplayRectangle.Height - arrowMenu.Height) / 2),
                arrowMenu.Width, arrowMenu.Height);
            e.Graphics.DrawImage(arrowMenu, imgRect);

            arrowMenu.Dispose();
            stream.Dispose();
            // base.OnPaint runs last, so anything the base draws goes over this entry's drawing.
            base.OnPaint(e);
        }
        #endregion

        #region public
        /// <summary>
        /// The new group is added to the child menu, not to this entry.
        /// </summary>
        public WellelinControl AddWellelinMenuGroup(string newCaption)
        {
            return this.ControlsList.AddWellelinMenuGroup(newCaption);
        }
        #endregion
    }

}
