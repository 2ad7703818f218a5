/*
 * Draws one command bar menu row as caption text on a white background, switching to a blue fill
 * with white text while the mouse is over it. The constructor links the item to its owning
 * CommandBarView, picks a DPI-scaled font, and sets up a single-line string format with the text
 * centred vertically. Height comes from SetControlMinimumSize and width from the parent in
 * SetControlSize. SetControlSize reads MinimumSize, so the minimum size has to be set first.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;

namespace ObroVik.Design.WellelinDesigner
{
    public class CommandBarItem : WellelinControl
    {
        protected override void FillDragAndDropDefaultsLists()
        {
        }

		public CommandBarItem(CommandBarView ParentView)
			:base()
		{
            ParentCommandBarView = ParentView;
            MinimumSize = new Size(0, 0);
            ControlFont = new Font("Tahoma", GetFontSizeFromDpi(8.25F));

            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            // NoWrap with no trimming keeps the caption on one line, and the text is cut off at
            // the text rectangle instead of being shortened.
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;

            IsMouseOverInvalidate = true;
            IsSelectedAllowed = false;
            AllowedCloseMenuIfSelected = false;
        }

        internal override void SetControlMinimumSize()
        {
            Graphics g = this.CreateGraphics();
            SizeF textSize = g.MeasureString(Caption, ControlFont);
            g.Dispose();

            // The height is a fixed 13 scaled by GetSizeFromDpiInt, and the width stays 0 so that
            // SetControlSize decides it.
            MinimumSize = new Size(0, GetSizeFromDpiInt(13));
        }

        internal override void SetControlSize()
        {
            // Inside a parent, the item spans the parent's MinimumChildControlsWidth less 4. This
            // cast assumes the parent is a WellelinControl.
            if (this.Parent != null)
                this.Size = new Size((this.Parent as WellelinControl).MinimumChildControlsWidth - 4, MinimumSize.Height);
            else
                this.Size = MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush currBrush = new SolidBrush(Color.White);

            if (IsMouseOver)
            {
                currBrush.Dispose();
                currBrush = new SolidBrush(Color.FromArgb(49, 106, 197));
            }
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            e.Graphics.FillRectangle(currBrush, this.DisplayRectangle);

            // The text area is inset by 1 on every side. For example, a 100 by 13 display area
            // gives a 98 by 11 rectangle at (1,1).
            Rectangle TXT = new Rectangle(1, 1, this.DisplayRectangle.Width - 2, this.DisplayRectangle.Height - 2);
            currBrush.Dispose();

            if (IsMouseOver)
            {
                currBrush = new SolidBrush(Color.White);
            }
            else
            {
                currBrush = new SolidBrush(Color.Black);
            }

            e.Graphics.DrawString(this.Caption, ControlFont, currBrush,
                TXT, CurrFormat);

            if (currBrush != null)
                currBrush.Dispose();

            base.OnPaint(e);
        }
	}
}
