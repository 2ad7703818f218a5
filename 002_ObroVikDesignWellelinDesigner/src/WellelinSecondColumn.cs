/*
 * A white column owned by a tab that stacks groups and task groups vertically. It indents them by
 * 25 pixels and starts them 18 pixels down, without DPI scaling. Drag and drop is disabled and it
 * registers no drag-and-drop types. Adding a child runs WellelinRecalcControls to position the
 * children and then WellelinResetControlsWidth. That method sets MinimumChildControlsWidth from
 * the widest child, with a floor taken from the column's own minimum width, then has each child
 * size itself. Moving the column reopens the view's most recently opened menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
    [ComVisible(false)]
    [ToolboxItem(false)]
    public class WellelinSecondColumn : WellelinControl
    {
        internal WellelinTab ParentWellelinTab = null;

        /// <summary>
        /// Left empty, so no drag-and-drop type lists are filled, which matches
        /// IsDragAndDropAllowed being false.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
        }

        internal WellelinSecondColumn(WellelinView ParentView, WellelinTab ParentTab)
            : base()
        {
            this.LeftControlsInterspace = 25;
            this.TopControlsInterspace = 18;
            this.IsDragAndDropAllowed = false;
            this.ParentWellelinView = ParentView;
            this.ParentWellelinTab = ParentTab;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush whiteBrush = new SolidBrush(Color.White))
            {
                e.Graphics.FillRectangle(whiteBrush, this.ClientRectangle);
            }
            base.OnPaint(e);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // When the column moves, any menu still recorded as open on the view is reopened.
            if (this.ParentWellelinView.LatestOpenedMenu != null)
            {
                this.ParentWellelinView.LatestOpenedMenu.ReOpenMenu();
            }
            base.OnLocationChanged(e);
        }

        internal void ResizeHeightChildControls()
        {
        }

        internal override void SetControlMinimumSize()
        {
        }

        /// <summary>
        /// Returns the largest value reported by any child, or 0 when there are no children.
        /// </summary>
        internal override int GetMinimumChildControlsWidth()
        {
            int MinimumChildControlsWidth = 0;
            foreach (WellelinControl ctrl in this.LeftControls)
            {
                MinimumChildControlsWidth = Math.Max(MinimumChildControlsWidth, ctrl.GetMinimumChildControlsWidth());
            }
            return MinimumChildControlsWidth;
        }

        // recalc control's width, based on Minimal Width of all subcontrols
        internal override void WellelinResetControlsWidth()
        {
            // The view can turn this recalculation off. In that case children keep their current
            // sizes.
            if (!this.ParentWellelinView.UpdateControlsSizes)
                return;

            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();

            // The floor removes the left indent plus 3 from the column's minimum width. A minimum
            // width of 300 gives 300-28=272, so a widest child of 200 is raised to 272.
            int clMinWidth = this.MinimumSize.Width - (this.LeftControlsInterspace + 3);

            if (this.MinimumChildControlsWidth < clMinWidth)
                this.MinimumChildControlsWidth = clMinWidth;

            foreach (WellelinControl ctrl in this.LeftControls)
            {
                ctrl.SetControlSize();

                // A group's size depends on where its own children sit, so it is laid out and then
                // sized again after the first pass.
                if (ctrl is WellelinGroup)
                {
                    ctrl.WellelinRecalcControls();
                    ctrl.SetControlSize();
                }
            }
        }

        internal override void WellelinRecalcControls()
        {
            // Layout is suspended so that moving every child causes a single layout pass.
            this.SuspendLayout();

            int iPosY;

            iPosY = this.DisplayRectangle.Y + this.TopControlsInterspace;

            foreach (WellelinControl ctrl in this.LeftControls)
            {
                if (ctrl.Visible)
                {
                    ctrl.Location =
                        new Point(this.DisplayRectangle.X + this.LeftControlsInterspace,
                                    iPosY);
                    iPosY += ctrl.Size.Height;
                }
            }

            this.ResumeLayout();
        }

        public WellelinControl AddWellelinGroup(string newCaption)
        {
            WellelinGroup ctrl = new WellelinGroup(this.ParentWellelinView);
            ctrl.Caption = newCaption;
            this.LeftControls.Add(ctrl);
            this.Controls.Add(ctrl);
            // Positions are assigned before widths are reset. The two steps are repeated for every
            // added child.
            this.WellelinRecalcControls();
            this.WellelinResetControlsWidth();
            return ctrl;
        }

        public WellelinControl AddWellelinTaskGroup(string newCaption)
        {
            WellelinTaskGroup ctrl = new WellelinTaskGroup(this.ParentWellelinView);
            ctrl.Caption = newCaption;
            this.LeftControls.Add(ctrl);
            this.Controls.Add(ctrl);
            this.WellelinRecalcControls();
            this.WellelinResetControlsWidth();

            return ctrl;
        }
    }
}
