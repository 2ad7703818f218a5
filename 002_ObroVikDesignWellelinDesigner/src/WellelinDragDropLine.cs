/*
 * Shows a thin drop marker inside the designer view that marks where a dragged control would land.
 * The constructor adds the marker to the view, hidden. ShowInPoint takes a container, a control
 * inside it (or null) and a screen pointer position, and works out the marker's position in view
 * coordinates. SetWidthToControl then sizes it as a horizontal bar across the container, or as a
 * vertical bar when the container lays its children out horizontally. ShowInPoint records the drop
 * target in ShownForControl and ShownForParent, and Close hides the marker and clears both.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinDragDropLine : WellelinControl
    {
        #region internal-fields
        internal bool IsMenuShown;
        /// <summary>
        /// Set by ShowInPoint to the control the marker was placed before (or to the container
        /// itself) and to that container. Close sets both back to null, so they describe the
        /// current target only while the marker is visible.
        /// </summary>
        internal WellelinControl ShownForControl;
        internal WellelinControl ShownForParent;
        #endregion

        #region internal-funcs
        /// <summary>
        /// The marker becomes a child of the view, so its Location is in view client coordinates.
        /// It starts hidden, does not repaint on hover and cannot itself be dragged.
        /// </summary>
        internal WellelinDragDropLine(WellelinView parentView)
        {
            ParentWellelinView = parentView;
            
            parentView.Controls.Add(this);
            Visible = false;

            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = false;

            this.Location = new Point(0, 0);
            SetControlMinimumSize();
            SetControlSize();
        }

        /// <summary>
        /// MouseLocation arrives in screen coordinates and is converted to the container's client
        /// coordinates. With the container as target, the marker moves past every child that lies
        /// above the pointer. For example, with children whose bottoms are 40, 80 and 120 in
        /// LeftControls order and a pointer at Y=90, controlYPos is set to 40 and then 80, and ends
        /// at 80.
        /// </summary>
        internal void ShowInPoint(WellelinControl inPointControl, WellelinControl ParentControl, Point MouseLocation)
        {
            Point newLocation = new Point(0, 1);
            MouseLocation = ParentControl.PointToClient(MouseLocation);
            // No control before the drop (the pointer is over the first child): placed as on the
            // container itself.
            if (inPointControl == null)
                inPointControl = ParentControl;

            if (inPointControl == ParentControl)
            {
                int controlYPos = 0;
                int controlXPos = 1;

                // The starting Y for a drop onto the container depends on its type. It is the
                // title area for a first column, the caption height for a menu group,
                // ControlsRectangle.Top for the task group types and TopControlsInterspace for
                // anything else.
                if (ParentControl is WellelinFirstColumn)
                    controlYPos = ParentControl.DisplayRectangle.Y + 18 + (ParentControl as WellelinFirstColumn).GetTitleHeight();
                else if (ParentControl is WellelinMenuGroup)
                    controlYPos = (ParentControl as WellelinMenuGroup).CaptionHeight;
                else if (ParentControl is WellelinTaskFormGroup)
                    controlYPos = (ParentControl as WellelinTaskFormGroup).ControlsRectangle.Top;
                else if (ParentControl is WellelinTaskFormGroupCategory)
                    controlYPos = (ParentControl as WellelinTaskFormGroupCategory).ControlsRectangle.Top;
                else if (ParentControl is WellelinTaskGroup)
                    controlYPos = (ParentControl as WellelinTaskGroup).ControlsRectangle.Top;
                else if (ParentControl is WellelinTaskGroupCategory)
                    controlYPos = (ParentControl as WellelinTaskGroupCategory).ControlsRectangle.Top;
                else
                    controlYPos = ParentControl.TopControlsInterspace;

                if (ParentControl is WellelinLayoutContainer && (ParentControl as WellelinLayoutContainer).ChildrenLayout == 
                                                                                    ChildrenLayoutEnum.Horizontal)
                {// обработка перетаскивания на середину для горизонтального расположения
                    // Horizontal layout uses the same scan along X: the marker goes to the right
                    // edge of the last child the pointer is past, plus 5 pixels.
                    foreach (WellelinControl ctr in ParentControl.LeftControls)
                    {
                        if (MouseLocation.X > ctr.Right)
                            controlXPos = ctr.Right;
                    }
                    newLocation = ParentControl.PointToScreen(new Point(controlXPos + 5, controlYPos));
                }
                else
                {
                    foreach (WellelinControl ctr in ParentControl.LeftControls)
                    {
                        if (MouseLocation.Y > ctr.Bottom)
                            controlYPos = ctr.Bottom;
                    }
                    newLocation = ParentControl.PointToScreen(new Point(ParentControl.LeftControlsInterspace, controlYPos));
                }
                // The point went to screen coordinates through the container, and comes back into
                // the view's client coordinates because the view is the marker's parent.
                newLocation = ParentWellelinView.PointToClient(newLocation);
                SetWidthToControl(ParentControl);
            }
            else
            {
                // The target's Location is in the container's client coordinates. The marker sits
                // on the target's top-left corner, or 5 pixels to its left in horizontal layout.
                newLocation = ParentControl.PointToScreen(inPointControl.Location);
                if (ParentControl is WellelinLayoutContainer && (ParentControl as WellelinLayoutContainer).ChildrenLayout ==
                                                                                        ChildrenLayoutEnum.Horizontal)
                    newLocation = ParentControl.PointToScreen(new Point(inPointControl.Location.X - 5, inPointControl.Location.Y));
                newLocation = ParentWellelinView.PointToClient(newLocation);
                SetWidthToControl(ParentControl);
            }
            Visible = true;
            this.Location = newLocation;
            // BringToFront keeps the marker above the view's other child controls.
            this.BringToFront();
            ShownForControl = inPointControl;
            ShownForParent = ParentControl;
        }

        internal void Close()
        {
            Visible = false;
            ShownForControl = null;
            ShownForParent = null;
        }

        /// <summary>
        /// Example: a container 200 wide with LeftControlsInterspace 10 gives a 190 by 2 bar. The
        /// view uses its left panel width instead, and horizontal layout gives a 2-pixel-wide bar
        /// as tall as the container.
        /// </summary>
        internal void SetWidthToControl(WellelinControl WidthControl)
        {
            int newWidth = WidthControl.Width - WidthControl.LeftControlsInterspace;
            int newHeight = 2;
            if (WidthControl is WellelinView)
            {
                newWidth = (WidthControl as WellelinView).LeftPanelRectangle.Width;
            }
            else if (WidthControl is WellelinLayoutContainer && (WidthControl as WellelinLayoutContainer).ChildrenLayout ==
                                                                                            ChildrenLayoutEnum.Horizontal)
            {
                newWidth = 2;
                newHeight = WidthControl.Height;
            }
            this.Size = new Size(newWidth, newHeight);
            this.Invalidate();
        }

        internal override void SetControlMinimumSize()
        {
            MinimumSize = new Size(1, 2);
        }

        internal override void SetControlSize()
        {
            this.Size = MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Fills the whole bar in black at alpha 200, so content beneath shows through
            // slightly.
            SolidBrush bush = new SolidBrush(Color.FromArgb(200, Color.Black));
            e.Graphics.FillRectangle(bush, this.DisplayRectangle);
            bush.Dispose();
        }
        #endregion
    }
}
