/*
 * A titled section inside a WellelinTaskGroup that draws a bold caption with a dashed underline
 * and stacks its task controls beneath it. Each paint works out CaptionRectangle and
 * ControlsRectangle from the measured caption. It then calls WellelinRecalcControls, which places
 * the visible LeftControls from top to bottom, sets the category's height and asks the parent task
 * group to lay itself out again. Setting MinimumSize also clears the width of the first column
 * that contains this category and makes that column's tab resize its columns.
 * AddWellelinTaskGroupTask adds new tasks, putting each one in both Controls and LeftControls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;

#pragma warning disable 0618

namespace ObroVik.Design.WellelinDesigner
{
    // ********************************************
    //   WellelinTaskGroupCategory
    // ********************************************
    [ToolboxItem(false)]
    [ComVisibleAttribute(false)]
    public class WellelinTaskGroupCategory : WellelinControl
    {
        internal WellelinTaskGroup ParentWellelinTaskGroup;
        /// <summary>
        /// Recomputed on every paint from the caption measured at the current width.
        /// </summary>
        internal Rectangle CaptionRectangle;

        /// <summary>
        /// The area below the caption where tasks are stacked. It stays empty until the first
        /// paint, so any layout done before then starts at a top of 0.
        /// </summary>
        private Rectangle controlsRectangle;

        internal Rectangle ControlsRectangle
        {
            get { return controlsRectangle; }
            set { controlsRectangle = value; }
        }

        // Drag&Drop
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(WellelinTaskGroupCategory));

            DragAndDropParents.Add(typeof(WellelinTaskGroup));

            // A category may not be dropped into this container type, even though task groups are
            // allowed as parents.
            DragAndDropForbiddenParents.Add(typeof(WellelinTaskFormGroupTaskControls));
        }

        //**********************************************************************************************
        //
        //  Constructors
        //
        //**********************************************************************************************
        public WellelinTaskGroupCategory(WellelinView ParentView, WellelinTaskGroup ParentControl)
        {
            ParentWellelinView = ParentView;
            ParentWellelinTaskGroup = ParentControl;
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(10), FontStyle.Bold);

        }

        //**********************************************************************************************
        //
        //  Methods
        //
        //**********************************************************************************************


        internal override void SetControlMinimumSize()
        {
            Graphics grfx = this.CreateGraphics();

            SizeF TextSize = grfx.MeasureString(Caption, ControlFont);

            grfx.Dispose();

            // The minimum height is 0, so only the width is limited: the caption width plus 1
            // pixel for rounding.
            MinimumSize = new Size(Convert.ToInt32(TextSize.Width) + 1, 0);

        }

        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set
            {
                // After storing the value, the enclosing column is rebuilt. Its width is set to
                // zero first, so the control-width reset and the column resize can fit the column
                // around the new minimum.
                base.MinimumSize = value;


                // Get first include column
                WellelinControl FirstCol = WellelinService.GetFirstIncludeColumn(this);

                if (FirstCol != null)
                {
                    FirstCol.MinimumSize = new Size(0, 0);
                    FirstCol.Width = 0;
                    FirstCol.WellelinResetControlsWidth();

                    // Only these two column types expose ParentWellelinTab; a column of any other
                    // type is reset but not resized.
                    if (FirstCol is WellelinSecondColumn)
                    {
                        (FirstCol as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                    }
                    else if (FirstCol is WellelinFirstColumn)
                    {
                        (FirstCol as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                    }
                }
            }
        }

        internal override void SetControlSize()
        {
            if (this.Parent != null)
            {
                // The category is 2 pixels narrower than its parent's shared child width, e.g. 200
                // gives 198.
                MinimumChildControlsWidth = ((this.Parent as WellelinControl).MinimumChildControlsWidth - 2);
            }
            else
            {
                MinimumChildControlsWidth = MinimumSize.Width;
            }

            // Only the width changes here; the height is set by WellelinRecalcControls.
            this.Size = new Size(MinimumChildControlsWidth, this.Height);

            WellelinResetControlsWidth();

            Invalidate();
        }

        internal override void WellelinRecalcControls()
        {
            int Top;
            Top = ControlsRectangle.Top;

            // Hidden tasks take up no space. Each visible task is placed 1 pixel in from the left
            // and followed by a 3-pixel gap.
            foreach (WellelinControl ch in LeftControls)
            {
                if (ch.Visible)
                {
                    ch.Location = new Point(ControlsRectangle.X + 1, Top);
                    Top += ch.Size.Height + 3;
                }

            }
            // For example, a controls top of 30 and two visible 24-high tasks put Top at 57 and
            // then 84, so the height becomes 88.
            this.Height = Top + 4;

            // The category's new height changes the parent group's layout, so the group is laid
            // out again.
            ParentWellelinTaskGroup.WellelinRecalcControls();

        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // back
            SolidBrush BackBrush = new SolidBrush(Color.White);

            // draw string
            StringFormat StringFmt = new StringFormat();
            StringFmt.Alignment = StringAlignment.Near;
            StringFmt.LineAlignment = StringAlignment.Near;

            // The caption is measured with the control width as a limit, so a wrapped caption
            // makes the caption rectangle taller.
            SizeF TextSize = e.Graphics.MeasureString(Caption, ControlFont, this.Width);

            CaptionRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.Width, Convert.ToInt32(TextSize.Height));

            // Tasks start 8 pixels below the caption, leaving room for the dashed underline drawn
            // 2 pixels below it.
            ControlsRectangle = new Rectangle(CaptionRectangle.X, CaptionRectangle.Bottom + 8, CaptionRectangle.Width, this.DisplayRectangle.Height - CaptionRectangle.Height - 10);

            e.Graphics.FillRectangle(BackBrush, this.DisplayRectangle);

            BackBrush.Dispose();
            BackBrush = new SolidBrush(Color.FromArgb(94, 94, 94));
            e.Graphics.DrawString(Caption, ControlFont, BackBrush, CaptionRectangle, StringFmt);

            Pen PenSeparator = new Pen(Color.FromArgb(215, 215, 215));

            float[] b2 = { 2, 2 };
            PenSeparator.DashPattern = b2;
            // The underline stops 7 pixels short of the right edge.
            e.Graphics.DrawLine(PenSeparator, CaptionRectangle.Left, CaptionRectangle.Bottom + 2, CaptionRectangle.Right - 7, CaptionRectangle.Bottom + 2);


            if (BackBrush != null) BackBrush.Dispose();
            if (PenSeparator != null) PenSeparator.Dispose();
            if (StringFmt != null) StringFmt.Dispose();

            base.OnPaint(e);

            // Layout runs after drawing because it depends on the ControlsRectangle just computed
            // during this paint.
            WellelinRecalcControls();
        }

        public WellelinControl AddWellelinTaskGroupTask(string newCaption)
        {
            WellelinTaskGroupTask newControl = new WellelinTaskGroupTask(this.ParentWellelinView, this);

            // The task height is the numeric value of the group's CurrentTaskSizes, scaled by DPI,
            // and the width is 2 pixels less than the category.
            newControl.Size = new Size(this.Width - 2, Convert.ToInt32(GetSizeFromDpi((int)ParentWellelinTaskGroup.CurrentTaskSizes)));
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            // A task must also be in LeftControls, because WellelinRecalcControls only positions items
            // from that list.
            LeftControls.Add(newControl);

            // Lays out the category at once so the new task appears in place without waiting for a
            // paint.
            WellelinRecalcControls();

            return newControl;
        }
    }
}
