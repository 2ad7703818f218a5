/*
 * Shows one image at its DPI-scaled pixel size, drawn in gray when disabled. Size always equals
 * MinimumSize, which comes from the image or from a 10×10 placeholder. The constructor sizes the
 * control right away.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinImageControl : WellelinControl
    {
        public WellelinImageControl(WellelinView ParentView)
            : base()
        {
            this.ParentWellelinView = ParentView;
            this.EnabledStateAllowed = true;

            this.SetControlMinimumSize();
            this.SetControlSize();
        }

        internal override void SetControlMinimumSize()
        {
            // With no image, the control reserves a scaled 10×10 square; otherwise each image
            // dimension is scaled separately.
            if (image == null)
            {
                MinimumSize = new Size(GetSizeFromDpiInt(10), GetSizeFromDpiInt(10));
            }
            else
            {
                MinimumSize = new Size(GetSizeFromDpiInt(image.Size.Width), GetSizeFromDpiInt(image.Size.Height));
            }
            SetControlSize();
        }
        internal override void SetControlSize()
        {
            this.Size = MinimumSize;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled first, then the image is stretched to the display
            // rectangle. A disabled control draws a grayscale copy from WellelinService, and that
            // copy is disposed after each paint.
            SolidBrush bg = new SolidBrush(this.GetBackgroundColor());
            e.Graphics.FillRectangle(bg, this.DisplayRectangle);
            if (image != null)
            {
                if (EnabledState)
                {
                    e.Graphics.DrawImage(image, this.DisplayRectangle);
                }
                else
                {
                    using (Image grayImage = WellelinService.ConvertToGrayscale(image))
                    {
                        e.Graphics.DrawImage(grayImage, this.DisplayRectangle);
                    }
                }
            }
            if (bg != null) { bg.Dispose(); }

            base.OnPaint(e);
        }
    }
}
