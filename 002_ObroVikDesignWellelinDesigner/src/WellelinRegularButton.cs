/*
 * Draws and sizes a tall button with an optional image above a centered caption. Idle or disabled
 * buttons get a plain gradient look; an enabled button under the mouse gets a warm highlighted
 * look. Sizing runs in two steps: SetControlMinimumSize measures the caption to get a minimum
 * width, then SetControlSize widens the button to its WellelinTab's largest primary item width
 * when a tab exists. Size changes and disposal both ask the tab to recompute primary item sizes,
 * using the view's ResetActivated flag so the recomputation does not start again from within
 * itself. Both also adjust the hosting parent control.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinRegularButton : WellelinControl
    {

        protected override void FillDragAndDropDefaultsLists()
        {
            // Only a WellelinGroupPrimaryItem is accepted as a drop target for this button.
            DragAndDropParents.Add(typeof(WellelinGroupPrimaryItem));
        }

        public WellelinRegularButton(WellelinView ParentView) : base()
        {
            ParentWellelinView = ParentView;
            // Height is fixed at 82 scaled pixels. Width starts at 0 until SetControlMinimumSize
            // measures the caption.
            this.MinimumSize = new Size(0, GetSizeFromDpiInt(82));
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9f));
            // Caption text is centered both ways and trimmed at word boundaries when it does not
            // fit its rectangle.
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.Word;

            // Hover repaints are needed because OnPaint draws a different look while IsMouseOver
            // is true.
            IsMouseOverInvalidate = true;
            EnabledStateAllowed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (this.Parent != null)
            {
                // A WellelinGroupPrimaryItem host has its PrimaryItem reference cleared, so it no
                // longer points at the disposed button.
                if (this.Parent is WellelinGroupPrimaryItem)
                    ((WellelinGroupPrimaryItem)this.Parent).PrimaryItem = null;
                WellelinTab CurrentTab = GetParentTab();
                if ((CurrentTab != null))
                {
                    // ResetActivated prevents re-entry. If the recomputation resizes buttons,
                    // their OnClientSizeChanged sees the flag set and does not start it again. The
                    // flag is cleared afterwards.
                    if (ParentWellelinView.ResetActivated == false)
                    {
                        ParentWellelinView.ResetActivated = true;
                        CurrentTab.ReSetPrimaryItemsMinimumSize();
                        ParentWellelinView.ResetActivated = false;
                    }
                }
                // The emptied parent is shrunk to 5 by 30.
                this.Parent.Size = new Size(5, 30);
            }
            base.Dispose(disposing);
        }

        internal override void SetControlMinimumSize()
        {
            Graphics g = this.CreateGraphics();
            // The caption is measured by WellelinService.GetStringSizeByHeight against a height of
            // two OneLineHeight units.
            int SizeOneControl = OneLineHeight * 2;
            SizeF currSize = WellelinService.GetStringSizeByHeight(g, this.Caption, this.ControlFont, SizeOneControl, CurrFormat);

            // Convert.ToInt32 rounds the measured width, and 20 is added. The result never drops
            // below the scaled 82: if that scaled value is 82, a 100-pixel caption gives 120 and a
            // 50-pixel caption gives 82.
            int newLength = Math.Max(Convert.ToInt32(currSize.Width) + 20, GetSizeFromDpiInt(82));
            MinimumSize = new Size(newLength, GetSizeFromDpiInt(82));

            g.Dispose();
        }

        internal override void SetControlSize()
        {
            // Inside a tab the width comes from GetMaximumPrimaryItemWidth, so buttons in the same
            // tab share one width. Outside a tab the button keeps its minimum size.
            WellelinTab CurrentTab = GetParentTab();
            if (CurrentTab != null)
                this.Size = new Size(CurrentTab.GetMaximumPrimaryItemWidth(), MinimumSize.Height);
            else
                this.Size = MinimumSize;
            this.Invalidate();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            WellelinTab CurrentTab = GetParentTab();
            // Uses the same ResetActivated guard as Dispose, so only the outermost size change
            // triggers the tab recomputation.
            if ((CurrentTab != null) && (ParentWellelinView.ResetActivated == false))
            {
                ParentWellelinView.ResetActivated = true;
                CurrentTab.ReSetPrimaryItemsMinimumSize();
                ParentWellelinView.ResetActivated = false;
            }
            // The hosting parent is kept one pixel wider than the button.
            if (this.Parent != null)
                this.Parent.Width = this.Width + 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawing order is background, button face, bottom shadow lines, image, then caption.
            // Brushes and pens are replaced many times, and each is disposed before it is
            // replaced.
            SolidBrush myBrush = new SolidBrush(GetBackgroundColor());
            Pen myPen = null;
            LinearGradientBrush myLinearBrush = null;
            Point[] MyPoints;

            Color ButtonColor;
            Color BorderColor;
            Color GlowColor;

            ButtonColor = Color.White;
            BorderColor = Color.White;
            GlowColor = Color.White;


            e.Graphics.FillRectangle(myBrush, this.DisplayRectangle);

            // ButtonRectangle starts one pixel down and is five pixels shorter. Its Bottom is
            // DisplayRectangle.Bottom - 4 and its last row is Bottom - 5, leaving a strip below
            // for the shadow lines.
            Rectangle ButtonRectangle = new Rectangle(this.DisplayRectangle.X,this.DisplayRectangle.Y + 1,this.DisplayRectangle.Width,this.DisplayRectangle.Height-5);


            // Idle or disabled look: the face is a vertical gradient from white to ButtonColor.
            // The top edge is drawn in GlowColor, the bottom edge in BorderColor, and the sides
            // with a pen that fades between the two.
            if ((!IsMouseOver) || (!EnabledState))
            {
                ButtonColor = Color.FromArgb(237, 239, 241);
                BorderColor = Color.FromArgb(161, 162, 164);
                GlowColor = Color.FromArgb(222, 223, 224);
                // Disabled buttons use GlowColor for the border too, so the whole frame is equally
                // faint.
                if (!EnabledState)
                    BorderColor = GlowColor;
                // Disabled buttons get a flat white face, since both gradient ends are white.
                if (!EnabledState)
                    myLinearBrush = new LinearGradientBrush(this.DisplayRectangle, Color.White, Color.White, LinearGradientMode.Vertical);
                else
                    myLinearBrush = new LinearGradientBrush(this.DisplayRectangle, Color.White, ButtonColor, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(myLinearBrush, ButtonRectangle);

                myPen = new Pen(GlowColor, 1);

                MyPoints = new Point[4];
                MyPoints[0] = new Point(ButtonRectangle.X, ButtonRectangle.Y + 2);
                MyPoints[1] = new Point(ButtonRectangle.X + 2, ButtonRectangle.Y);
                MyPoints[2] = new Point(ButtonRectangle.Right - 3, ButtonRectangle.Y);
                MyPoints[3] = new Point(ButtonRectangle.Right - 1, ButtonRectangle.Y + 2);

                e.Graphics.DrawLines(myPen, MyPoints);

                myPen.Dispose();
                myPen = new Pen(BorderColor, 1);

                MyPoints = new Point[4];
                MyPoints[0] = new Point(ButtonRectangle.Right - 1, ButtonRectangle.Bottom - 3);
                MyPoints[1] = new Point(ButtonRectangle.Right - 3, ButtonRectangle.Bottom - 1);
                MyPoints[2] = new Point(ButtonRectangle.X + 2, ButtonRectangle.Bottom - 1);
                MyPoints[3] = new Point(ButtonRectangle.X, ButtonRectangle.Bottom - 3);

                e.Graphics.DrawLines(myPen, MyPoints);

                myLinearBrush.Dispose();
                // The side pen is built from a vertical gradient over ButtonRectangle, so the
                // sides fade from GlowColor at the top to BorderColor at the bottom.
                myLinearBrush = new LinearGradientBrush(ButtonRectangle, GlowColor, BorderColor, LinearGradientMode.Vertical);
                myPen.Dispose();
                myPen = new Pen(myLinearBrush, 1);

                MyPoints = new Point[2];
                MyPoints[0] = new Point(ButtonRectangle.X, ButtonRectangle.Y + 2);
                MyPoints[1] = new Point(ButtonRectangle.X, ButtonRectangle.Bottom - 3);
                e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);

                MyPoints = new Point[2];
                MyPoints[0] = new Point(ButtonRectangle.Right - 1, ButtonRectangle.Y + 2);
                MyPoints[1] = new Point(ButtonRectangle.Right - 1, ButtonRectangle.Bottom - 3);
                e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);
            }
            else
            {
                // Внешняя обводка
                ButtonColor = Color.FromArgb(254, 228, 134);
                // Hover look on an enabled button: ButtonColor fills the face, gradient bands
                // cover its top and bottom, and a closed border with an inner glow outline frames
                // it.
                BorderColor = Color.FromArgb(243, 207, 85);
                GlowColor = Color.FromArgb(254, 247, 224);

                // The face is first reset to the background color. The next fill is inset two
                // pixels, leaving a rim that the two outlines draw over.
                e.Graphics.FillRectangle(myBrush, ButtonRectangle);


                myBrush.Dispose();
                myBrush = new SolidBrush(ButtonColor);
                Rectangle rect = new Rectangle(ButtonRectangle.X + 2, ButtonRectangle.Y + 2, ButtonRectangle.Width - 4, ButtonRectangle.Height - 4);
                e.Graphics.FillRectangle(myBrush, rect);


                // Each band is ButtonRectangle.Height / 3.5 tall, rounded, so a 77-pixel face
                // gives 22. Each gradient brush rectangle is one pixel taller than the band it
                // fills.
                int YPosition = Convert.ToInt32(ButtonRectangle.Height / 3.5);

                Rectangle LinearRect = new Rectangle(ButtonRectangle.Left, ButtonRectangle.Bottom - YPosition - 1, ButtonRectangle.Width, YPosition + 1);
                // The bottom band fades from ButtonColor down into GlowColor.
                myLinearBrush = new LinearGradientBrush(LinearRect, ButtonColor, GlowColor, LinearGradientMode.Vertical);

                Rectangle app = new Rectangle(ButtonRectangle.Left, ButtonRectangle.Bottom - YPosition, ButtonRectangle.Width, YPosition);
                e.Graphics.FillRectangle(myLinearBrush, app);

                LinearRect = new Rectangle(ButtonRectangle.Left, ButtonRectangle.Top, ButtonRectangle.Width, YPosition + 1);
                myLinearBrush.Dispose();
                // The top band fades from a fixed lighter color into ButtonColor.
                myLinearBrush = new LinearGradientBrush(LinearRect, Color.FromArgb(254, 240, 185), ButtonColor, LinearGradientMode.Vertical);

                app = new Rectangle(ButtonRectangle.Left, ButtonRectangle.Top, ButtonRectangle.Width, YPosition);
                e.Graphics.FillRectangle(myLinearBrush, app);

                myPen = new Pen(BorderColor, 1);

                // Nine points close the outline by repeating the first point, tracing a border
                // with two-pixel chamfered corners. The next outline repeats this one pixel
                // further in, in GlowColor.
                MyPoints = new Point[9];
                MyPoints[0] = new Point(ButtonRectangle.X + 2, ButtonRectangle.Y);
                MyPoints[1] = new Point(ButtonRectangle.Right - 3, ButtonRectangle.Y);
                MyPoints[2] = new Point(ButtonRectangle.Right - 1, ButtonRectangle.Y + 2);
                MyPoints[3] = new Point(ButtonRectangle.Right - 1, ButtonRectangle.Bottom - 3);
                MyPoints[4] = new Point(ButtonRectangle.Right - 3, ButtonRectangle.Bottom - 1);
                MyPoints[5] = new Point(ButtonRectangle.X + 2, ButtonRectangle.Bottom - 1);
                MyPoints[6] = new Point(ButtonRectangle.X, ButtonRectangle.Bottom - 3);
                MyPoints[7] = new Point(ButtonRectangle.X, ButtonRectangle.Y + 2);
                MyPoints[8] = new Point(ButtonRectangle.X + 2, ButtonRectangle.Y);

                e.Graphics.DrawLines(myPen, MyPoints);

                myPen.Dispose();
                myPen = new Pen(GlowColor, 1);

                MyPoints = new Point[9];
                MyPoints[0] = new Point(ButtonRectangle.X + 3, ButtonRectangle.Y + 1);
                MyPoints[1] = new Point(ButtonRectangle.Right - 4, ButtonRectangle.Y + 1);
                MyPoints[2] = new Point(ButtonRectangle.Right - 2, ButtonRectangle.Y + 3);
                MyPoints[3] = new Point(ButtonRectangle.Right - 2, ButtonRectangle.Bottom - 4);
                MyPoints[4] = new Point(ButtonRectangle.Right - 4, ButtonRectangle.Bottom - 2);
                MyPoints[5] = new Point(ButtonRectangle.X + 3, ButtonRectangle.Bottom - 2);
                MyPoints[6] = new Point(ButtonRectangle.X + 1, ButtonRectangle.Bottom - 4);
                MyPoints[7] = new Point(ButtonRectangle.X + 1, ButtonRectangle.Y + 3);
                MyPoints[8] = new Point(ButtonRectangle.X + 3, ButtonRectangle.Y + 1);

                e.Graphics.DrawLines(myPen, MyPoints);
            }

            // Enabled buttons get two shadow lines right under the face, at Bottom - 4 and Bottom
            // - 3. The lower line is one pixel shorter at each end.
            if (EnabledState)
            {
                myBrush.Dispose();
                myBrush = new SolidBrush(Color.FromArgb(225, 226, 226));
                myPen.Dispose();
                myPen = new Pen(myBrush, 1);
                MyPoints = new Point[2];
                MyPoints[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 4);
                MyPoints[1] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
                e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);

                myBrush.Dispose();
                myBrush = new SolidBrush(Color.FromArgb(243, 243, 244));
                myPen.Dispose();
                myPen = new Pen(myBrush, 1);
                MyPoints = new Point[2];
                MyPoints[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 3);
                MyPoints[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 3);
                e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);

            }

            Rectangle ImgRectangle = new  Rectangle();

            int ImageHeight = 0;
            // The image is a square whose side is the scaled image width, capped at the scaled 32.
            // It sits 10 pixels from the top and is centered horizontally: with a 91-wide face and
            // a side of 32, x = (91 - 32) / 2 = 29, because the integer division drops the half.
            if (image != null)
            {
                ImageHeight = Math.Min(GetSizeFromDpiInt(image.Width), GetSizeFromDpiInt(32));
                ImgRectangle = new Rectangle(Convert.ToInt32((ButtonRectangle.Width - ImageHeight) / 2), 10, ImageHeight, ImageHeight);

                // Disabled buttons draw a grayscale copy from WellelinService.ConvertToGrayscale,
                // which is disposed right after drawing.
                if (EnabledState)
                    e.Graphics.DrawImage(image, ImgRectangle);
                else
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, ImgRectangle);
            }


            Rectangle TextRectangle;

            // The caption starts 5 pixels below the image, inset 5 pixels on each side. With the
            // image bottom at 42 and a 77-pixel face, the text area starts at y = 47 and is 20
            // pixels tall. Without an image it starts at y = 10 and is 20 pixels shorter than the
            // face.
            if (image != null)
            {
                TextRectangle = new Rectangle(5, ImgRectangle.Bottom + 5, ButtonRectangle.Width - 10, ButtonRectangle.Height - ImgRectangle.Bottom - 15);
            }
            else
            {
                TextRectangle = new Rectangle(5, 10, ButtonRectangle.Width - 10, ButtonRectangle.Height - 20);
            }

            myBrush.Dispose();
            // Disabled captions use WellelinService.NotEnabledColor instead of black.
            if (EnabledState)
                myBrush = new SolidBrush(Color.Black);
            else
                myBrush = new SolidBrush(WellelinService.NotEnabledColor);

            e.Graphics.DrawString(this.Caption, this.ControlFont, myBrush, TextRectangle, CurrFormat);

            myBrush.Dispose();
            // The last brush and pen objects are disposed here; the earlier ones are disposed
            // before being replaced.
            myPen.Dispose();
            myLinearBrush.Dispose();
            // Base painting runs last, after the whole button has been drawn.
            base.OnPaint(e);

        }

    }
}
