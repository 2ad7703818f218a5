using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Designer surface for a Quick Access Toolbar separator: a thin vertical line between the
    /// toolbar buttons.
    /// </summary>
    public class RibbonQATSeparator : WellelinControl
    {
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonQATButton));
            DragAndDropShuffles.Add(typeof(RibbonQATSeparator));

            DragAndDropParents.Add(typeof(RibbonQATView));
        }

        public RibbonQATSeparator(RibbonQATView ParentView)
            : base()
        {
            ParentRibbonQATView = ParentView;
            HelperTextAllowed = false;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            EnabledStateAllowed = false;
            ExpandAllowed = false;
            SetControlMinimumSize();
        }

        /// <summary>
        /// 6 by 22 unscaled pixels, the height of a toolbar button.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            MinimumSize = new Size(GetSizeFromDpiInt(6f), GetSizeFromDpiInt(22f));
        }

        internal override void SetControlSize()
        {
            this.Size = MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle RectDisplay = this.DisplayRectangle;
            int x = RectDisplay.X + RectDisplay.Width / 2;
            using (Pen dark = new Pen(Color.FromArgb(177, 186, 196)))
                e.Graphics.DrawLine(dark, x - 1, RectDisplay.Y + 3, x - 1, RectDisplay.Bottom - 4);
            using (Pen light = new Pen(Color.White))
                e.Graphics.DrawLine(light, x, RectDisplay.Y + 3, x, RectDisplay.Bottom - 4);
            base.OnPaint(e);
        }
    }
}
