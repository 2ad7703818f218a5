/*
 * Draws a plain text entry inside an item container: a white row with black text that turns blue
 * with white text under the mouse. Its height comes from the measured caption, and its width
 * follows the parent's MinimumChildControlsWidth. Any change to its client size asks the parent to
 * recompute its own minimum size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinItem : WellelinControl
    {
        protected override void FillDragAndDropDefaultsLists()
        {
            // Adds WellelinItem to the shuffle list and WellelinItemsContainer to the parent list
            // that drag and drop reads.
            DragAndDropShuffles.Add(typeof(WellelinItem));
            DragAndDropParents.Add(typeof(WellelinItemsContainer));
        }
        public WellelinItem(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;
            this.MinimumSize = new Size(0, 0);
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8));
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            IsMouseOverInvalidate = true;
            AllowedCloseMenuIfSelected = false;
        }
        internal override void SetControlMinimumSize()
        {
            Graphics g = this.CreateGraphics();
            SizeF stringSize = g.MeasureString(Caption, ControlFont);
            g.Dispose();
            // The extra 10 pixels of width make room for OnPaint's 5-pixel text offset. Unlike the
            // hyperlink, this method does not resize the control itself.
            MinimumSize = new Size(Convert.ToInt32(stringSize.Width) + 10, Convert.ToInt32(stringSize.Height) + 2);
        }
        internal override void SetControlSize()
        {
            if (this.Parent != null)
                this.Size = new Size((this.Parent as WellelinControl).MinimumChildControlsWidth - 2, MinimumSize.Height);
            else
                this.Size = MinimumSize;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush myBrush = new SolidBrush(Color.White);
            if (IsMouseOver)
            {
                myBrush.Dispose();
                myBrush = new SolidBrush(Color.FromArgb(0x33, 0x99, 0xFF));
            }
            e.Graphics.FillRectangle(myBrush, DisplayRectangle);
            myBrush.Dispose();

            Rectangle textRect = new Rectangle(5, 2, DisplayRectangle.Width - 2, DisplayRectangle.Height - 2);
            if (IsMouseOver)
                myBrush = new SolidBrush(Color.White);
            else
                myBrush = new SolidBrush(Color.Black);
            e.Graphics.DrawString(Caption, ControlFont, myBrush, textRect, CurrFormat);
            if (myBrush != null)
                myBrush.Dispose();
            base.OnPaint(e);
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            if (this.Parent != null)
                (this.Parent as WellelinControl).SetControlMinimumSize();
        }
    }
}
