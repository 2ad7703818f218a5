/*
 * A menu button inside a WellelinMenuGroup that sizes itself from its caption and optional helper
 * text. It paints a hover highlight, an icon and text in either a small or a large layout.
 * ParentGroup is first set by the constructor; once the button has a parent, SetControlMinimumSize
 * replaces it with the actual parent group. Its ItemSize picks the height (22 or 44 scaled), the
 * icon size (16 or 32) and a one-line layout versus a caption-plus-helper layout.
 * SetControlMinimumSize measures the text and then calls SetControlSize, which widens the button
 * to the parent's shared child width. OnPaint reads ParentGroup.ItemSize without a null check, so
 * ParentGroup must be set before the first paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;

#pragma warning disable 0618

namespace ObroVik.Design.WellelinDesigner
{
    // ********************************************
    //   WellelinMenuButton
    // ********************************************
    public class WellelinMenuButton : WellelinControl
    {
        /// <summary>
        /// The group whose ItemSize chooses the layout. It is set by the constructor and reassigned
        /// from Parent in SetControlMinimumSize.
        /// </summary>
        internal WellelinMenuGroup ParentGroup;

        /// <summary>
        /// A bold version of the control font, used for the caption in the large layout. This class
        /// creates it and disposes of it.
        /// </summary>
        private Font ControlFontBold;

        // Drag&Drop
        protected override void FillDragAndDropDefaultsLists()
        {
            // A button can swap places with the other menu item types and can only be dropped into
            // a WellelinMenuGroup.
            DragAndDropShuffles.Add(typeof(WellelinMenuButton));
            DragAndDropShuffles.Add(typeof(WellelinSubMenu));
            DragAndDropShuffles.Add(typeof(WellelinMenuCheckBox));
            DragAndDropShuffles.Add(typeof(WellelinMenuToggleButton));

            DragAndDropParents.Add(typeof(WellelinMenuGroup));
        }

        //**********************************************************************************************
        //
        //  Constructors
        //
        //**********************************************************************************************
        public WellelinMenuButton(WellelinView ParentView,  WellelinMenuGroup parentGroup)
        {
            ParentWellelinView = ParentView;
            ParentGroup = parentGroup;
            MinimumSize = new Size(0, 0);
            CaptionLeftInterspace = 35;
            // The font size is scaled through GetFontSizeFromDpi so the text follows the display
            // scaling.
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8.5f));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            // Word trimming ends clipped captions at a word boundary rather than in the middle of
            // a word.
            CurrFormat.Trimming = StringTrimming.Word;
            ControlFontBold = new Font("Segoe UI",GetFontSizeFromDpi(8.5f), FontStyle.Bold);

            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = true;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = true;

            // No parent exists yet, so no text is measured. At 96 DPI the width is max(0 + 35 +
            // 22, 82) = 82, and the height comes from the group passed in.
            SetControlMinimumSize();
        }

        protected override void Dispose(bool disposing)
        {
            if (ControlFontBold != null)
            {
                // Set to null after disposal so a second Dispose call skips it.
                ControlFontBold.Dispose();
                ControlFontBold = null;
            }
            base.Dispose(disposing);
        }



        //**********************************************************************************************
        //
        //  Methods
        //
        //**********************************************************************************************
        private int GetHeightFromParent()
        {
            // A small item is 22 scaled units high.
            int Res = Convert.ToInt32(GetSizeFromDpi(22));

            if (ParentGroup != null && ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                // A large item is 44 units high, or 52 at 96 DPI when helper text adds a second
                // text block.
                Res = Convert.ToInt32(GetSizeFromDpi(44));
                

                if (HelperText!= null && HelperText!="" )
                {
                    Res = Res + GetSizeFromDpiInt(8);
                }

            }

            return Res;
        }

        internal override void SetControlMinimumSize()
        {
            Graphics grfx = this.CreateGraphics();
            int ImageWidth = GetSizeFromDpiInt(22);

            SizeF TextSize;
            TextSize = new SizeF();
            SizeF HelperTextSize = new SizeF(0, 0);

            if (this.Parent != null)
            {
                // Reads the group again from the real parent, so the layout follows where the
                // button now sits, for example after it has been dropped into another group.
                ParentGroup = this.Parent as WellelinMenuGroup;

                if (ParentGroup.ItemSize == ItemSizesEnum.Large)
                {
                    // The large layout widens the image column by a plain 10 pixels to fit the
                    // bigger icon.
                    ImageWidth = ImageWidth + 10;
                    if (Caption != null)
                    {
                        // The caption is measured in the bold font that the large layout draws it
                        // with, against a height limit of one line plus 5.
                        TextSize = WellelinService.GetStringSizeByHeight(grfx, Caption, ControlFontBold, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);

                    }
                    if (HelperText != null)
                    {
                        // The helper text is measured against a two-line height, so its width is
                        // what the text needs when it wraps onto two lines.
                        HelperTextSize = WellelinService.GetStringSizeByHeight(grfx, HelperText, ControlFont, OneLineHeight * 2 + GetSizeFromDpiInt(5), CurrFormat);
                    }
                }
                else
                {
                    if (Caption != null)
                    {
                        TextSize = WellelinService.GetStringSizeByHeight(grfx, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    }
                }

            }

            // The width is at least 82. For example, at 96 DPI a small button with a 40-wide
            // caption needs max(40 + 35 + 22, 82) = 97.
            int MinWidth = Math.Max(Convert.ToInt32(TextSize.Width) + CaptionLeftInterspace + ImageWidth, 82);

            // In the large layout the helper text can be wider than the caption, so the width must
            // fit whichever is wider.
            MinWidth = Math.Max(MinWidth, Convert.ToInt32(HelperTextSize.Width) + CaptionLeftInterspace + ImageWidth);

            MinimumSize = new Size(MinWidth, GetHeightFromParent());

            grfx.Dispose();

            // Applies the new minimum at once, together with the parent's shared width.
            SetControlSize();
        }

        internal override void SetControlSize()
        {
            int MinWidth = 0;
            if (this.Parent != null)
            {
                MinWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }

            Size MinSize = MinimumSize;
            MinWidth = Math.Max(MinSize.Width, MinWidth);

            // Only the width can grow past the minimum; the height always equals the minimum
            // height.
            this.Size = new Size(MinWidth, MinimumSize.Height);

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // back
            SolidBrush BackBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(BackBrush, this.DisplayRectangle);
            if (BackBrush != null) BackBrush.Dispose();

            // border
            if (IsMouseOver && EnabledState)
            {
                Color BackColor2 = Color.FromArgb(254, 228, 134);
                Color BorderColor = Color.FromArgb(243, 207, 85);
                Color ColorGradient = Color.FromArgb(255, 255, 255);
                BackBrush = new SolidBrush(BackColor2);
                // A flat fill inset by 2 pixels, so the rounded border corners drawn later keep
                // the white background outside them.
                Rectangle R1 = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
                e.Graphics.FillRectangle(BackBrush, R1);

                // Each gradient band is about two-sevenths of the height, e.g. a height of 22
                // gives Convert.ToInt32(6.29) = 6 rows.
                int IGr2 = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);
                // The brush rectangle starts one pixel above the filled band, so the whole fill
                // lies inside the gradient's span rather than on its wrapped edge.
                Rectangle GrBG2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - IGr2 - 1, this.DisplayRectangle.Width, IGr2 + 1);
                LinearGradientBrush MyGr2 = new LinearGradientBrush(GrBG2, BackColor2, ColorGradient, LinearGradientMode.Vertical);
                Rectangle GrBG22 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - IGr2, this.DisplayRectangle.Width, IGr2);
                e.Graphics.FillRectangle(MyGr2, GrBG22);

                // A top band fades from a lighter yellow into the main highlight colour, matching
                // the bottom band that fades to white.
                GrBG2 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, IGr2 + 1);
                MyGr2.Dispose();
                MyGr2 = new LinearGradientBrush(GrBG2, Color.FromArgb(254, 240, 185), BackColor2, LinearGradientMode.Vertical);
                GrBG22 = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, IGr2);
                e.Graphics.FillRectangle(MyGr2, GrBG22);


                Pen BroderPen = new Pen(BorderColor, 1);
                // Nine points trace the outline with 2-pixel diagonal corners; the last point
                // repeats the first to close the loop for DrawLines.
                Point[] RectBorder = new Point[9];
                RectBorder[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
                RectBorder[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
                RectBorder[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
                RectBorder[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
                RectBorder[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
                RectBorder[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
                RectBorder[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
                RectBorder[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
                RectBorder[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);

                e.Graphics.DrawLines(BroderPen, RectBorder);

                BroderPen.Dispose();
                // A white inner outline, one pixel inside the gold one.
                BroderPen = new Pen(ColorGradient, 1);
                RectBorder = new Point[9];
                RectBorder[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
                RectBorder[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
                RectBorder[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
                RectBorder[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                RectBorder[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
                RectBorder[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
                RectBorder[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
                RectBorder[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
                RectBorder[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);

                e.Graphics.DrawLines(BroderPen, RectBorder);



                if (BackBrush != null) BackBrush.Dispose();
                if (MyGr2 != null) MyGr2.Dispose();
                if (BroderPen != null) BroderPen.Dispose();

            }

            // draw image
            int ImageHeight = 0;
            int leftShift = 0;
            // The large layout uses a 32-unit icon indented 7 pixels; the small layout uses 16
            // units indented 4.
            if (ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                ImageHeight = GetSizeFromDpiInt(32);
                leftShift = 7;
            }
            else
            {
                ImageHeight = GetSizeFromDpiInt(16);
                leftShift = 4;
            }

            Rectangle ImageRectangle = new Rectangle();
            if (image != null)
            {
                // The icon is centred vertically, e.g. (22 − 16) / 2 = 3 for a small item at 96
                // DPI.
                ImageRectangle = new Rectangle(this.DisplayRectangle.X + leftShift, (this.DisplayRectangle.Height - ImageHeight) / 2, ImageHeight, ImageHeight);

                if (EnabledState)
                {
                    e.Graphics.DrawImage(image, ImageRectangle);
                }
                else
                {
                    // A disabled button draws a grayscale copy, which is disposed of right after
                    // drawing.
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                    {
                        e.Graphics.DrawImage(grayImage, ImageRectangle);
                    }
                }
            }

            // draw text 1
            int Shift = GetSizeFromDpiInt(CaptionLeftInterspace);
            // The right margin is twice the icon indent, so text stops short of the edge.
            Rectangle TextRect = new Rectangle(this.DisplayRectangle.X + Shift, this.DisplayRectangle.Y, this.DisplayRectangle.Width - Shift - leftShift * 2, GetHeightFromParent());

            SolidBrush ForeBrush = null;
            if (!EnabledState)
                ForeBrush = new SolidBrush(WellelinService.NotEnabledColor);
            else
                ForeBrush = new SolidBrush(Color.FromArgb(59, 59, 59));


            // Reset on every paint, because the helper-text branch below changes the shared
            // CurrFormat to Near, and that setting would otherwise carry over to later paints.
            CurrFormat.LineAlignment = StringAlignment.Center;
            if (ParentGroup.ItemSize == ItemSizesEnum.Large)
            {
                // The large icon column is wider, so the text moves 10 more scaled units to the
                // right.
                Shift = Shift + GetSizeFromDpiInt(10);
                if (HelperText != null && HelperText != "")
                {
                    // The caption row starts 5 pixels down and is one bold line high.
                    TextRect = new Rectangle(this.DisplayRectangle.X + Shift, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - Shift - leftShift * 2, ControlFontBold.Height);
                    e.Graphics.DrawString(Caption, ControlFontBold, ForeBrush, TextRect, CurrFormat);

                    // The helper text starts 3 pixels below the caption row, fills the remaining
                    // height and is aligned to the top.
                    Rectangle TextRect2 = new Rectangle(this.DisplayRectangle.X + Shift, this.DisplayRectangle.Y + TextRect.Bottom + 3, this.DisplayRectangle.Width - Shift - leftShift * 2, this.Height - TextRect.Height - 3);
                    CurrFormat.LineAlignment = StringAlignment.Near;
                    e.Graphics.DrawString(HelperText, ControlFont, ForeBrush, TextRect2, CurrFormat);
                    
                }
                else
                {
                    // Without helper text, the bold caption is centred vertically in the full item
                    // height.
                    TextRect = new Rectangle(this.DisplayRectangle.X + Shift, this.DisplayRectangle.Y, this.DisplayRectangle.Width - Shift - leftShift * 2, GetHeightFromParent());
                    e.Graphics.DrawString(Caption, ControlFontBold, ForeBrush, TextRect, CurrFormat);
                }


            }
            else
            {
                // draw menu separator
                if (!IsMouseOver || !EnabledState)
                {
                    Pen bPenGroup = new Pen(Color.FromArgb(226, 228, 231), 1);
                    Point[] MenuGroupSeparator = new Point[2];
                    MenuGroupSeparator[0] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
                    MenuGroupSeparator[1] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);

                    e.Graphics.DrawLine(bPenGroup, MenuGroupSeparator[0], MenuGroupSeparator[1]);

                    if (bPenGroup != null) bPenGroup.Dispose();
                }
                // Small items use the regular font.
                e.Graphics.DrawString(Caption, ControlFont, ForeBrush, TextRect, CurrFormat);
            }

            if (ForeBrush != null) ForeBrush.Dispose();

            base.OnPaint(e);
        }
    }
}
