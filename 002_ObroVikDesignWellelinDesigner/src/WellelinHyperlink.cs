/*
 * Draws a hyperlink-style designer control in one of two modes, chosen by whether image is set.
 * Without an image, it draws its caption in an underlined font coloured by enabled and hover
 * state, and it sizes itself to the measured caption. With an image, it draws the image at a
 * 6-pixel inset and, on hover or when disabled, a rounded frame behind it. SetControlMinimumSize
 * computes MinimumSize and then calls SetControlSize, which makes the control exactly that size.
 * The mouse handlers show a hand cursor while the control is enabled and hovered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinHyperlink : WellelinControl
    {
        public WellelinHyperlink(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;
            // The 25-unit height is scaled for the screen DPI by GetSizeFromDpiInt. The width
            // stays 0 until SetControlMinimumSize measures the caption.
            this.MinimumSize = new Size(0, GetSizeFromDpiInt(25));
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9), FontStyle.Underline);
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            // NoWrap keeps the caption on one line, which matches the single-line width that
            // SetControlMinimumSize measures.
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            IsMouseOverInvalidate = true;
            // Unlike WellelinItem, a hyperlink can be disabled and can take part in expand layout. It
            // starts with Expand set to Neither.
            EnabledStateAllowed = true;
            ExpandAllowed = true;
            Expand = ExpandEnum.Neither;
        }
        internal override void SetControlMinimumSize()
        {
            // In text mode, the width is the measured caption plus one pixel and the height is the
            // scaled 25. In image mode, the size is the scaled image plus 12 each way, 6 per side
            // to match OnPaint's inset, plus 3 more in height for the lines under the frame. A 32
            // by 32 image whose scaled size stays 32 gives 44 by 47.
            if (image == null)
            {
                Graphics g = this.CreateGraphics();
                SizeF stringSize = g.MeasureString(Caption, ControlFont);
                MinimumSize = new Size(Convert.ToInt32(stringSize.Width) + 1, GetSizeFromDpiInt(25));
                g.Dispose();
            }
            else
            {
                MinimumSize = new Size(GetSizeFromDpiInt(image.Size.Width) + 12, GetSizeFromDpiInt(image.Size.Height) + 12 + 3);
            }
            // The control is resized to the new minimum here, so callers need no separate
            // SetControlSize call.
            SetControlSize();
        }
        internal override void SetControlSize()
        {
            this.Size = MinimumSize;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled first in every mode. In image mode with the control
            // enabled, this same brush also fills the active area before the yellow base is drawn
            // over it.
            SolidBrush myBrush = new SolidBrush(GetBackgroundColor());
            System.Drawing.Drawing2D.LinearGradientBrush gradBrush = null;
            Pen myPen = null;
            e.Graphics.FillRectangle(myBrush, DisplayRectangle);
            if (image == null)
            {
                myBrush.Dispose();
                // Disabled takes priority over hover, so a disabled link is drawn in
                // NotEnabledColor even under the mouse.
                if (!EnabledState)
                    myBrush = new SolidBrush(WellelinService.NotEnabledColor);
                else if (IsMouseOver)
                    myBrush = new SolidBrush(Color.FromArgb(0xED, 0x66, 0x3E));
                else
                    myBrush = new SolidBrush(Color.Black);
                e.Graphics.DrawString(Caption, ControlFont, myBrush, DisplayRectangle, CurrFormat);
            }
            else
            {
                // The frame is drawn on hover, and also, in grey tones, whenever the control is
                // disabled.
                if (IsMouseOver || !EnabledState)
                {
                    // activeRectangle starts one pixel lower and is five pixels shorter, so its
                    // bottom is DisplayRectangle.Bottom - 4. That leaves room for the two lines
                    // drawn at Bottom - 4 and Bottom - 3.
                    Rectangle activeRectangle = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y + 1, DisplayRectangle.Width, DisplayRectangle.Height - 5);
                    Color baseColor = Color.FromArgb(0xFE, 0xE4, 0x86);
                    Color borderColor = Color.FromArgb(0xF3, 0xCF, 0x55);
                    Color lowColor = Color.FromArgb(0xFE, 0xF7, 0xE0);
                    if (!EnabledState)
                    {
                        lowColor = Color.FromArgb(250, 250, 250);
                        borderColor = Color.FromArgb(222, 223, 224);
                    }

                    if (!EnabledState)
                    {
                        myBrush.Dispose();
                        myBrush = new SolidBrush(Color.FromArgb(250, 250, 250));
                    }
                    e.Graphics.FillRectangle(myBrush, activeRectangle);
                    if (EnabledState) 
                    { 
                        myBrush.Dispose();
                        myBrush = new SolidBrush(baseColor);
                        // baseRectangle is inset by 2 on every side, so the base fill stays inside
                        // the two outlines drawn below.
                        Rectangle baseRectangle = new Rectangle(activeRectangle.X + 2, activeRectangle.Y + 2, activeRectangle.Width - 4, activeRectangle.Height - 4);
                        e.Graphics.FillRectangle(myBrush, baseRectangle);

                        // addH is the frame height divided by 3.5, so a height of 42 gives 12. The
                        // bottom band fades from baseColor to lowColor, and the top band fades
                        // from a lighter yellow to baseColor. Each brush rectangle is one pixel
                        // taller than the band it fills.
                        int addH = Convert.ToInt32(activeRectangle.Height / 3.5);
                        Rectangle lowInRectangle = new Rectangle(activeRectangle.Left, activeRectangle.Bottom - addH - 1, activeRectangle.Width, addH + 1);
                        gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(lowInRectangle, baseColor, lowColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                        Rectangle lowRectangle = new Rectangle(activeRectangle.Left, activeRectangle.Bottom - addH, activeRectangle.Width, addH);
                        e.Graphics.FillRectangle(gradBrush, lowRectangle);

                        lowInRectangle = new Rectangle(activeRectangle.Left, activeRectangle.Top, activeRectangle.Width, addH + 1);
                        gradBrush.Dispose();
                        gradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(lowInRectangle, Color.FromArgb(0xFE, 0xF0, 0xB9), baseColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                        lowRectangle = new Rectangle(activeRectangle.Left, activeRectangle.Top, activeRectangle.Width, addH);
                        e.Graphics.FillRectangle(gradBrush, lowRectangle);
                    }

                    myPen = new Pen(borderColor, 1);
                    // The outer outline uses nine points that trace the rectangle with each corner
                    // cut by a 2-pixel diagonal. The last point repeats the first, which closes
                    // the shape.
                    Point[] points = new Point[9];
                    points[0] = new Point(activeRectangle.X + 2, activeRectangle.Y);
                    points[1] = new Point(activeRectangle.Right - 3, activeRectangle.Y);
                    points[2] = new Point(activeRectangle.Right - 1, activeRectangle.Y + 2);
                    points[3] = new Point(activeRectangle.Right - 1, activeRectangle.Bottom - 3);
                    points[4] = new Point(activeRectangle.Right - 3, activeRectangle.Bottom - 1);
                    points[5] = new Point(activeRectangle.X + 2, activeRectangle.Bottom - 1);
                    points[6] = new Point(activeRectangle.X, activeRectangle.Bottom - 3);
                    points[7] = new Point(activeRectangle.X, activeRectangle.Y + 2);
                    points[8] = new Point(activeRectangle.X + 2, activeRectangle.Y);

                    e.Graphics.DrawLines(myPen, points);

                    myPen.Dispose();
                    // The inner outline is the same shape drawn one pixel inside, in lowColor.
                    myPen = new Pen(lowColor, 1);
                    points = new Point[9];
                    points[0] = new Point(activeRectangle.X + 3, activeRectangle.Y + 1);
                    points[1] = new Point(activeRectangle.Right - 4, activeRectangle.Y + 1);
                    points[2] = new Point(activeRectangle.Right - 2, activeRectangle.Y + 3);
                    points[3] = new Point(activeRectangle.Right - 2, activeRectangle.Bottom - 4);
                    points[4] = new Point(activeRectangle.Right - 4, activeRectangle.Bottom - 2);
                    points[5] = new Point(activeRectangle.X + 3, activeRectangle.Bottom - 2);
                    points[6] = new Point(activeRectangle.X + 1, activeRectangle.Bottom - 4);
                    points[7] = new Point(activeRectangle.X + 1, activeRectangle.Y + 3);
                    points[8] = new Point(activeRectangle.X + 3, activeRectangle.Y + 1);

                    e.Graphics.DrawLines(myPen, points);

                    // Two light grey lines under the frame, the second one pixel lower and one
                    // pixel shorter at each end, are drawn only while the control is enabled.
                    if (EnabledState)
                    {
                        myBrush.Dispose();
                        myPen.Dispose();
                        myBrush = new SolidBrush(Color.FromArgb(0xE1, 0xE2, 0xE2));
                        myPen = new Pen(myBrush, 1);
                        points = new Point[2];
                        points[0] = new Point(DisplayRectangle.X + 2, DisplayRectangle.Bottom - 4);
                        points[1] = new Point(DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 4);
                        e.Graphics.DrawLine(myPen, points[0], points[1]);

                        myBrush.Dispose();
                        myPen.Dispose();
                        myBrush = new SolidBrush(Color.FromArgb(0xF3, 0xF3, 0xF4));
                        myPen = new Pen(myBrush, 1);
                        points = new Point[2];
                        points[0] = new Point(DisplayRectangle.X + 3, DisplayRectangle.Bottom - 3);
                        points[1] = new Point(DisplayRectangle.Right - 3, DisplayRectangle.Bottom - 3);
                        e.Graphics.DrawLine(myPen, points[0], points[1]);
                    }
                }

                // The image is drawn at a 6-pixel inset at its DPI-scaled size. When the control
                // is disabled, a grayscale copy is drawn instead and disposed straight after.
                Rectangle destRectangle = new Rectangle(DisplayRectangle.Left + 6, DisplayRectangle.Top + 6, GetSizeFromDpiInt(image.Size.Width), GetSizeFromDpiInt(image.Size.Height));
                if (EnabledState)
                    e.Graphics.DrawImage(image, destRectangle);
                else
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                        e.Graphics.DrawImage(grayImage, destRectangle);
            }
            // Whatever brush or pen the branches left assigned is disposed here. Earlier ones were
            // disposed when they were replaced.
            if (myBrush != null)
                myBrush.Dispose();
            if (gradBrush != null)
                gradBrush.Dispose();
            if (myPen != null)
                myPen.Dispose();
            base.OnPaint(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (EnabledState)
                this.Cursor = Cursors.Hand;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The second check restores the arrow even when the control became disabled while the
            // hand cursor was showing.
            if (EnabledState || this.Cursor == Cursors.Hand)
                this.Cursor = Cursors.Arrow;
        }
    }
}
