/*
 * One option inside a WellelinRadioGroup: a 12-pixel radio glyph, taken from embedded bitmap
 * resources, beside a caption on one line. The glyph is chosen by priority: parent disabled, then
 * checked, then hover, then normal. The item's size is the measured caption plus a 22-unit glyph
 * column. Whenever its client size changes, it asks the parent to recompute its own minimum size,
 * so the group follows its items.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;
using System.IO;
using System.Reflection;

#pragma warning disable 0618

namespace ObroVik.Design.WellelinDesigner
{
    // ********************************************
    //   WellelinRadioGroupItem
    // ********************************************
    public class WellelinRadioGroupItem : WellelinControl
    {
        // Drag&Drop
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(WellelinRadioGroupItem));
            DragAndDropParents.Add(typeof(WellelinRadioGroup));
        }

        //**********************************************************************************************
        //
        //  Constructors
        //
        //**********************************************************************************************
        public WellelinRadioGroupItem(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;
            // Starts with zero width and a 22-unit scaled height, until a size pass measures the
            // caption.
            MinimumSize = new Size(0, GetSizeFromDpiInt(22));

            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(9));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            // No wrapping and no trimming keep the caption on one line, so the measured width must
            // fit all of the text.
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            IsMouseOverInvalidate = true;
        }

        //**********************************************************************************************
        //
        //  Methods
        //
        //**********************************************************************************************
        internal override void SetControlMinimumSize()
        {
            Graphics grfx = this.CreateGraphics();
            int ImageWidth = GetSizeFromDpiInt(22);

            SizeF TextSize = grfx.MeasureString(Caption, ControlFont);

            // For example, a caption measured at 50 wide at 96 DPI gives a width of 50 + 22 + 1 =
            // 73 and a height of 22.
            MinimumSize = new Size(Convert.ToInt32(TextSize.Width) + ImageWidth + 1, GetSizeFromDpiInt(22));

            grfx.Dispose();
        }

        internal override void SetControlSize()
        {
            // Unlike menu items, this item takes no width from its parent; its size is exactly the
            // measured minimum.
            this.Size = MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // back
            SolidBrush BackBrush = new SolidBrush(GetBackgroundColor());
            e.Graphics.FillRectangle(BackBrush, this.DisplayRectangle);
            BackBrush.Dispose();

            // The glyph is a fixed 12 pixels and is not scaled. It is centred vertically, e.g. a
            // height of 22 gives y = 5.
            Rectangle ImageRectangle = new Rectangle(0, Convert.ToInt32((this.Height - 12) / 2), 12, 12);
            string ImagePath = "";
            // A disabled parent takes priority over the item's own checked and hover states.
            if (this.Parent != null && !(this.Parent as WellelinControl).EnabledState)
            {
                ImagePath = ImagePath + "ObroVik.Design.resources.WellelinRadioGroupItem.enabled.bmp";
            }
            else if (Checked)
            {
                ImagePath = ImagePath + "ObroVik.Design.resources.WellelinRadioGroupItem.checked.bmp";
            }
            else if (IsMouseOver)
            {
                ImagePath = "ObroVik.Design.resources.WellelinRadioGroupItem.mouseover.bmp";
            }
            else
            {
                ImagePath = "ObroVik.Design.resources.WellelinRadioGroupItem.normal.bmp";
            }


            // The bitmap is loaded by its full manifest resource name from the assembly that
            // contains this code.
            Assembly a = Assembly.GetExecutingAssembly();
            Stream VImage = a.GetManifestResourceStream(ImagePath);
            Bitmap VBitmap = new Bitmap(VImage);
            // Magenta pixels in the bitmap become transparent, so the background shows around the
            // round glyph.
            VBitmap.MakeTransparent(Color.Magenta);
            e.Graphics.DrawImage(VBitmap, ImageRectangle);
            VBitmap.Dispose();

            // The caption starts 22 pixels in, past the glyph.
            Rectangle CaptionRectangle = new Rectangle(22, 0, this.DisplayRectangle.Width - 22, this.DisplayRectangle.Height);

            // The text colour follows the parent's enabled state, not the item's own.
            if (this.Parent != null && !(this.Parent as WellelinControl).EnabledState)
            {
                BackBrush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else
            {
                BackBrush = new SolidBrush(Color.Black);
            }
            e.Graphics.DrawString(Caption, ControlFont, BackBrush, CaptionRectangle, CurrFormat);

            // The stream is closed only after the bitmap built from it has been disposed, since
            // GDI+ needs the stream open for as long as the bitmap is in use.
            if (VImage != null) VImage.Dispose();
            if (BackBrush != null) BackBrush.Dispose();

            base.OnPaint(e);
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            // Asks the parent to re-measure so the group resizes to fit its items.
            base.OnClientSizeChanged(e);
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).SetControlMinimumSize();
            }
        }
    }
}
