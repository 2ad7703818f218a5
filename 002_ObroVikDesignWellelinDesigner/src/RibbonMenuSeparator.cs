/*
 * Draws a separator strip for a ribbon menu: a solid vertical line at the edge of the image column
 * and a dashed horizontal line across the text area. The constructor sets the item flags and then
 * runs SetControlMinimumSize. That method works out a DPI-scaled minimum width from the caption
 * interspace plus the image column, and a fixed height. It then calls SetControlSize, which widens
 * the strip to the parent's MinimumChildControlsWidth so it lines up with the other items. OnPaint
 * moves both lines further right when the parent RibbonMenuItems, or that parent's own menu, uses
 * large items.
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
    //   RibbonMenuSeparator
    // ********************************************
    public class RibbonMenuSeparator : WellelinControl
    {
        // Drag&Drop
        protected override void FillDragAndDropDefaultsLists()
        {
            // Types this separator may trade places with while being dragged inside a menu.
            DragAndDropShuffles.Add(typeof(RibbonMenuButton));
            DragAndDropShuffles.Add(typeof(RibbonMenuSeparator));
            DragAndDropShuffles.Add(typeof(RibbonMenuCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonMenuItems));
            DragAndDropShuffles.Add(typeof(RibbonMenuGallery));

            // A separator can only be dropped into a RibbonMenuItems container.
            DragAndDropParents.Add(typeof(RibbonMenuItems));
        }

        //**********************************************************************************************
        //
        //  Constructors
        //
        //**********************************************************************************************
        public RibbonMenuSeparator(RibbonMenuView ParentView)
        {
            // This item belongs to a ribbon view rather than a Wellelin view, so the Wellelin view
            // reference is cleared.
            ParentWellelinView = null;
            ParentRibbonView = ParentView;
            MinimumSize = new Size(0, 0);
            // Stored unscaled at 35; every use in this class passes it through GetSizeFromDpiInt.
            CaptionLeftInterspace = 35;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = false;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = false;

            // Runs before the control has a parent, so SetControlSize sees no parent width and the
            // size is just the computed minimum.
            SetControlMinimumSize();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        //**********************************************************************************************
        //
        //  Methods
        //
        //**********************************************************************************************
        private int GetHeightFromParent()
        {
            // The height does not depend on the parent: it is always 5 units, DPI-scaled.
            int Res = GetSizeFromDpiInt(5);

            return Res;
        }

        internal override void SetControlMinimumSize()
        {
            Graphics grfx = this.CreateGraphics();
            int ImageWidth = GetSizeFromDpiInt(22);

            // Both the interspace and the image width are scaled, so at 96 DPI this gives 35 + 22
            // = 57.
            int MinWidth = GetSizeFromDpiInt(CaptionLeftInterspace) + ImageWidth;

            // The width covers the scaled interspace and the image column, e.g. 57 at 96 DPI.
            MinimumSize = new Size(MinWidth, GetHeightFromParent());

            grfx.Dispose();

            SetControlSize();
        }

        internal override void SetControlSize()
        {
            int MinWidth = 0;
            if (this.Parent != null)
            {
                // The parent's shared child width lets the separator match its sibling items.
                MinWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }

            Size MinSize = MinimumSize;
            // Takes the larger of the two widths. For example, a minimum of 57 and a parent value
            // of 120 give a width of 120; with no parent the 0 loses and 57 is used.
            MinWidth = Math.Max(MinSize.Width, MinWidth);

            this.Size = new Size(MinWidth, MinimumSize.Height);

            Invalidate();
        }

        /// <summary>
        /// True only when the direct parent is a RibbonMenuItems with Large items, or when that
        /// parent's ParentMenu is a RibbonMenuItems with Large items. Any other parent gives false.
        /// </summary>
        private bool isLargeSize()
        {
            bool Res = false;
            if (this.Parent != null)
            {
                RibbonMenuItems ParentRMItems = this.Parent as RibbonMenuItems;
                if (ParentRMItems != null)
                {
                    if (ParentRMItems.ItemSize == ItemSizesEnum.Large)
                    {
                        Res = true;
                    }
                    else if (ParentRMItems.ParentMenu != null && ParentRMItems.ParentMenu is RibbonMenuItems && (ParentRMItems.ParentMenu as RibbonMenuItems).ItemSize == ItemSizesEnum.Large)
                    {
                        Res = true;
                    }
                }
            }
            return Res;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // back
            SolidBrush BackBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(BackBrush, this.DisplayRectangle);
            if (BackBrush != null) BackBrush.Dispose();

            SolidBrush ForeBrush = null;
            // Horizontal start of the text area. At 96 DPI it is 35, or 45 once the large-item
            // shift of 10 below is added. ShiftRight is a plain 4 pixels, not scaled.
            int Shift = GetSizeFromDpiInt(CaptionLeftInterspace);
            int ShiftRight = 4;
            if (isLargeSize())
            {
                Shift = Shift + GetSizeFromDpiInt(10);
            }
            // Only the left edge of this rectangle is used below, as the anchor for both lines.
            Rectangle TextRect = new Rectangle(this.DisplayRectangle.X + Shift, this.DisplayRectangle.Y, this.DisplayRectangle.Width - Shift - ShiftRight * 2, GetHeightFromParent());

            if (!EnabledState)
                ForeBrush = new SolidBrush(WellelinService.NotEnabledColor);
            else
                ForeBrush = new SolidBrush(Color.FromArgb(59, 59, 59));

            Pen bPenGroup = new Pen(Color.FromArgb(226, 228, 231), 1);
            Point[] MenuGroupSeparator = new Point[2];
            // The vertical line sits 12 scaled units left of the text start, e.g. x = 35 − 12 = 23
            // at 96 DPI in the normal size.
            MenuGroupSeparator[0] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Y);
            MenuGroupSeparator[1] = new Point(TextRect.Left - GetSizeFromDpiInt(12), this.DisplayRectangle.Bottom);


            e.Graphics.DrawLine(bPenGroup, MenuGroupSeparator[0], MenuGroupSeparator[1]);

            bPenGroup.Dispose();
            bPenGroup = new Pen(Color.FromArgb(199, 200, 201), 1);
            // Dashes and gaps each two pen widths long give the dotted look.
            float[] b2 = { 2, 2 };
            bPenGroup.DashPattern = b2;


            MenuGroupSeparator = new Point[2];
            // The horizontal line runs at mid-height, using integer division. A height of 5 puts
            // it at y = 2, and it runs from the text start to the right edge.
            MenuGroupSeparator[0] = new Point(TextRect.Left, Convert.ToInt32(this.DisplayRectangle.Height / 2));
            MenuGroupSeparator[1] = new Point(this.DisplayRectangle.Right, Convert.ToInt32(this.DisplayRectangle.Height / 2));
            e.Graphics.DrawLine(bPenGroup, MenuGroupSeparator[0], MenuGroupSeparator[1]);

            if (bPenGroup != null) bPenGroup.Dispose();
            if (ForeBrush != null) ForeBrush.Dispose();

            // Calling the base after drawing still raises any attached Paint handlers.
            base.OnPaint(e);
        }
    }
}
