/*
 * Draws a small color swatch: a white base overlaid with DisplayColor, framed by a grey border
 * that turns orange, with a pale inner ring, while the mouse is over it. Its size comes from
 * ElementDimension, which is a RibbonTabGallery parent's ElementSize or a 13 by 13 default. That
 * size is passed through GetSizeFromDpiInt into MinimumSize, and SetControlSize then sets Size to
 * that minimum. Setting DisplayColor repaints only when the new value differs from the current
 * one.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonTabColor : WellelinControl
    {
        private Color displayColor = Color.Transparent;
        internal int BorderWidth = 1;

        public Color DisplayColor
        {
            get
            {
                return this.displayColor;
            }

            set
            {
                // Returning early on an equal color skips the Invalidate, so an unchanged value
                // causes no repaint.
                if (this.displayColor == value)
                    return;

                this.displayColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Only RibbonTabColor is added to DragAndDropShuffles, and only RibbonTabColorPicker to
        /// DragAndDropParents.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonTabColor));

            DragAndDropParents.Add(typeof(RibbonTabColorPicker));
        }

        public Size ElementDimension
        {
            get
            {
                // A RibbonTabGallery parent supplies the swatch size through its ElementSize; any
                // other parent, or none, gives 13 by 13 before scaling.
                if (this.Parent != null && this.Parent is RibbonTabGallery)
                {
                    return (this.Parent as RibbonTabGallery).ElementSize;
                }
                else
                {
                    return new Size(13, 13);
                }
            }
        }

        public RibbonTabColor(RibbonTabView ParentView)
        {
            this.ParentRibbonTabView = ParentView;

            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.AllowedCloseMenuIfSelected = false;
            this.IsMouseOverInvalidate = true;

            this.IsDragAndDropAllowed = true;
            this.HelperTextAllowed = false;

            this.CheckedStateAllowed = false;

            // Runs after the flags above are set and sizes the swatch from ElementDimension;
            // SetControlMinimumSize in turn calls SetControlSize.
            this.SetControlMinimumSize();
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
            this.Cursor = Cursors.Hand;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        internal override void SetControlMinimumSize()
        {
            int NewWidth = this.GetSizeFromDpiInt(this.ElementDimension.Width);      //13
            int NewHeight = this.GetSizeFromDpiInt(this.ElementDimension.Height);    //13

            this.MinimumSize = new System.Drawing.Size(NewWidth, NewHeight);

            this.SetControlSize();
        }

        internal override void SetControlSize()
        {
            // Size is set equal to MinimumSize, so the swatch takes exactly its computed minimum
            // size.
            this.Size = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height);

            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // White is painted first so that a transparent or partly transparent DisplayColor,
            // such as the Transparent default, shows over white rather than over the parent.
            SolidBrush CurrSolidBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(CurrSolidBrush, this.DisplayRectangle);
            if (CurrSolidBrush != null) CurrSolidBrush.Dispose();
            CurrSolidBrush = null;

            CurrSolidBrush = new SolidBrush(this.DisplayColor);
            e.Graphics.FillRectangle(CurrSolidBrush, this.DisplayRectangle);
            if (CurrSolidBrush != null) CurrSolidBrush.Dispose();
            CurrSolidBrush = null;

            Color ColorBorder = Color.FromArgb(226, 228, 231);

            if (this.IsMouseOver)
                ColorBorder = Color.FromArgb(242, 148, 54);

            Pen CurrPen = new Pen(ColorBorder, 1);
            // One pixel is taken off width and height because a 1-pixel pen rectangle covers Width
            // + 1 pixels. For a 13 by 13 swatch the rectangle 0,0,12,12 covers pixels 0 to 12 and
            // stays inside the control.
            Rectangle BorderRectangle = new Rectangle(this.DisplayRectangle.X,
                                            this.DisplayRectangle.Y,
                                            this.DisplayRectangle.Width - 1,
                                            this.DisplayRectangle.Height - 1);

            e.Graphics.DrawRectangle(CurrPen, BorderRectangle);

            if (CurrPen != null)
                CurrPen.Dispose();

            CurrPen = null;

            // On hover a second, paler ring is drawn one pixel inside the orange border. For 13 by
            // 13 its rectangle is 1,1,10,10, which covers pixels 1 to 11.
            if (this.IsMouseOver)
            {
                CurrPen = new Pen(Color.FromArgb(255, 226, 148), 1);
                Rectangle ControlRectangle = new Rectangle(this.DisplayRectangle.X + 1,
                                                this.DisplayRectangle.Y + 1,
                                                this.DisplayRectangle.Width - 3,
                                                this.DisplayRectangle.Height - 3);

                e.Graphics.DrawRectangle(CurrPen, ControlRectangle);

                if (CurrPen != null)
                    CurrPen.Dispose();

                CurrPen = null;
            }

            base.OnPaint(e);
        }
    }
}
