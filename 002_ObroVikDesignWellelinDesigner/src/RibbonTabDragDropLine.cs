/*
 * Draws a thin coloured bar on a ribbon tab view that marks where a dragged item would land.
 * ShowInPoint takes a target child or its container, computes a screen point for the container's
 * layout type, converts it into the tab view's client coordinates, and shapes the bar through
 * SetWidthToControl. The bar is vertical for horizontal layouts and horizontal for stacked lists.
 * Close hides the bar and forgets its targets. A drop made onto the bar itself is passed on to the
 * control beneath it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    #region RibbonTabDragDropLine

    public class RibbonTabDragDropLine : WellelinControl
	{
		internal bool IsMenuShown;
		/// <summary>
		/// Set by ShowInPoint to the control the bar was placed for, or to the container when the
		/// drop is at its end; cleared by Close. ShownForParent below follows the same pattern for
		/// the container.
		/// </summary>
		internal WellelinControl ShownForControl;
		internal WellelinControl ShownForParent;

		#region Initialize

		/// <summary>
		/// Adds the bar to the tab view hidden; it appears only through ShowInPoint.
		/// </summary>
		internal RibbonTabDragDropLine(RibbonTabView parentView)
		{
			this.ParentRibbonTabView = parentView;
			parentView.Controls.Add(this);
			this.Visible = false;
			this.IsMouseOverInvalidate = false;
			this.IsDragAndDropAllowed = false;

			this.Location = new Point(0, 0);
			this.SetControlMinimumSize();
			this.SetControlSize();
        }

        #endregion Initialize

        #region Methods

        /// <summary>
        /// MouseLocation arrives in screen coordinates and is converted to the container's client
        /// coordinates. If the target is the container, the bar follows the last child the pointer
        /// has passed; otherwise it sits at the target child. The result goes through screen
        /// coordinates into tab view client coordinates.
        /// </summary>
        internal void ShowInPoint(WellelinControl inPointControl, WellelinControl ParentControl, Point MouseLocation)
        {
            Point _point = new Point(0, 1);
            MouseLocation = ParentControl.PointToClient(MouseLocation);
            // No control before the drop (the pointer is over the first child): placed as on the
            // container itself.
            if (inPointControl == null)
                inPointControl = ParentControl;

            if (inPointControl == ParentControl)
            {
                int tempPropLeftInt = 1;
                int tempPropTopInt = 0;

                // Tab view: the bar goes at the top of the bottom strip, at the right edge of the
                // last child in list order that ends left of the pointer. With children ending at
                // 80, 160 and 240 and the pointer at 170, x is 160.
                if (ParentControl is RibbonTabView)
                {
                    tempPropTopInt = (ParentControl as RibbonTabView).BottomRectangle.Y;
                    foreach (WellelinControl _wellelinControlTemp in ParentControl.LeftControls)
                    {
                        if (MouseLocation.X > _wellelinControlTemp.Right)
                        {
                            tempPropLeftInt = _wellelinControlTemp.Right;
                        }
                    }
                    _point = ParentControl.PointToScreen(new Point(tempPropLeftInt, tempPropTopInt));
                    this.SetWidthToControl(ParentControl, inPointControl);
                }
                else if (ParentControl is RibbonTabMenuItems)
                {
                    foreach (WellelinControl _wellelinControlTemp in ParentControl.LeftControls)
                    {
                        if (MouseLocation.Y > _wellelinControlTemp.Bottom)
                        {
                            tempPropTopInt = _wellelinControlTemp.Bottom;
                        }
                    }
                    _point = ParentControl.PointToScreen(new Point(tempPropLeftInt, tempPropTopInt));
                    this.SetWidthToControl(ParentControl, inPointControl);
                }
                else if (ParentControl is RibbonTabMenuSection)
                {
                    tempPropTopInt = this.GetSizeFromDpiInt((ParentControl as RibbonTabMenuSection).CaptionHeight);
                    foreach (WellelinControl _wellelinControlTemp in ParentControl.LeftControls)
                    {
                        if (MouseLocation.Y > _wellelinControlTemp.Bottom)
                        {
                            tempPropTopInt = _wellelinControlTemp.Bottom;
                        }
                    }
                    _point = ParentControl.PointToScreen(new Point(tempPropLeftInt, tempPropTopInt));
                    this.SetWidthToControl(ParentControl, inPointControl);
                }
                else if (ParentControl is RibbonTabColorPicker || ParentControl is RibbonTabGallery)
                {
                    WellelinControl ctrl = null;
                    int borders = 0;
                    int cols = 10;
                    if (ParentControl is RibbonTabColorPicker)
                    {
                        borders = this.GetSizeFromDpiInt((ParentControl as RibbonTabColorPicker).BordersIndent);
                        cols = ParentControl.ControlsCount < (ParentControl as RibbonTabColorPicker).Columns ? ParentControl.ControlsCount : (ParentControl as RibbonTabColorPicker).Columns;
                    }
                    else if (ParentControl is RibbonTabGallery)
                    {
                        borders = this.GetSizeFromDpiInt((ParentControl as RibbonTabGallery).BordersIndent);
                        cols = ParentControl.ControlsCount < (ParentControl as RibbonTabGallery).Columns ? ParentControl.ControlsCount : (ParentControl as RibbonTabGallery).Columns;
                    }

                    int idx = 1;
                    foreach (WellelinControl _wellelinControlTemp in ParentControl.LeftControls)
                    {
                        if ((_wellelinControlTemp.Left >= MouseLocation.X) && (_wellelinControlTemp.Top - borders <= MouseLocation.Y) && (_wellelinControlTemp.Bottom >= MouseLocation.Y))
                        {
                            ctrl = _wellelinControlTemp;
                            break;
                        }
                        else if ((idx == cols) && (_wellelinControlTemp.Top - borders <= MouseLocation.Y) && (_wellelinControlTemp.Bottom >= MouseLocation.Y))
                        {
                            int ctrlIdx = ParentControl.LeftControls.IndexOf(_wellelinControlTemp);
                            if (ctrlIdx + 1 < ParentControl.LeftControls.Count)
                            {
                                ctrl = ParentControl.LeftControls[ctrlIdx + 1];
                                break;
                            }
                        }
                        if (idx >= cols)
                            idx = 1;
                        else
                            idx++;
                    }

                    if (ctrl == null)
                    {
                        if (ParentControl.ControlsCount > 0)
                        {
                            ctrl = ParentControl.LeftControls[ParentControl.LeftControls.Count - 1];
                            tempPropLeftInt = ctrl.Right + Convert.ToInt32(borders / 2) + 1;
                            tempPropTopInt = ctrl.Top;
                        }
                        else
                        {
                            tempPropLeftInt = Convert.ToInt32(borders / 2) + 1;
                            tempPropTopInt = ParentControl.DisplayRectangle.Y + borders;
                        }
                        this.SetWidthToControl(ParentControl, ctrl);
                    }
                    else
                    {
                        // The bar sits half the border indent left of the cell; an indent of 6
                        // puts it at Left - 4.
                        tempPropLeftInt = ctrl.Left - Convert.ToInt32(borders / 2) - 1;
                        tempPropTopInt = ctrl.Top;
                        this.SetWidthToControl(ParentControl, inPointControl);
                    }
                    _point = ParentControl.PointToScreen(new Point(tempPropLeftInt, tempPropTopInt));
                }
                else if (ParentControl is RibbonTabGroup)
                {
                    WellelinControl ctrl = null;
                    int idx = 0;
                    foreach (WellelinControl _wellelinControlTemp in ParentControl.LeftControls)
                    {
                        if (_wellelinControlTemp.Top >= MouseLocation.Y && _wellelinControlTemp.Left <= MouseLocation.X && _wellelinControlTemp.Right >= MouseLocation.X)
                        {
                            ctrl = _wellelinControlTemp;
                            break;
                        }
                        else
                        {
                            idx += 1;
                            bool shouldMove = (ParentControl as RibbonTabGroup).ShouldMoveToNextColumn(_wellelinControlTemp, idx);
                            if (shouldMove)
                            {
                                if (MouseLocation.X >= _wellelinControlTemp.Left && MouseLocation.X <= _wellelinControlTemp.Right && MouseLocation.Y > _wellelinControlTemp.Bottom)
                                {
                                    int ctrlIdx = ParentControl.LeftControls.IndexOf(_wellelinControlTemp) + 1;
                                    if (ctrlIdx < ParentControl.ControlsCount)
                                    {
                                        ctrl = ParentControl.LeftControls[ctrlIdx];
                                        break;
                                    }
                                }
                                idx = 0;
                            }
                        }
                    }

                    if (ctrl == null)
                    {
                        if (ParentControl.ControlsCount > 0)
                        {
                            ctrl = ParentControl.LeftControls[ParentControl.LeftControls.Count - 1];
                            if (ctrl.DisplayMode == RibbonTabDisplayMode.Image32AndCaption || ctrl is RibbonTabGalleryButton)
                            {
                                tempPropLeftInt = ctrl.Right + 1;
                                tempPropTopInt = ctrl.Top;
                            }
                            else
                            {
                                tempPropLeftInt = ctrl.Left;
                                tempPropTopInt = ctrl.Bottom;
                            }
                            this.SetWidthToControl(ParentControl, ctrl);
                        }
                        else
                        {
                            tempPropLeftInt = 1;
                            tempPropTopInt = 1;
                            this.SetWidthToControl(ParentControl, inPointControl);
                        }
                    }
                    else
                    {
                        this.SetWidthToControl(ParentControl, ctrl);
                        tempPropLeftInt = ctrl.Left;
                        tempPropTopInt = ctrl.Top;
                    }
                    _point = ParentControl.PointToScreen(new Point(tempPropLeftInt, tempPropTopInt));
                }

                _point = this.ParentRibbonTabView.PointToClient(_point);
            }
            else
            {
                // A direct target puts the bar at the child's own location, nudged up 1 px on the
                // tab view and 2 px before large group buttons. In grids it moves left by half the
                // border indent plus 1.
                _point = ParentControl.PointToScreen(inPointControl.Location);
                _point = this.ParentRibbonTabView.PointToClient(_point);
                if (ParentControl is RibbonTabView)
                {
                    _point = new Point(_point.X, _point.Y - 1);
                }
                else if (ParentControl is RibbonTabGroup)
                {
                    if (inPointControl.DisplayMode == RibbonTabDisplayMode.Image32AndCaption || inPointControl is RibbonTabGalleryButton)
                    {
                        _point = new Point(_point.X, _point.Y - 2);
                    }
                }
                else if (ParentControl is RibbonTabColorPicker)
                {
                    _point = new Point(_point.X - Convert.ToInt32(this.GetSizeFromDpiInt((ParentControl as RibbonTabColorPicker).BordersIndent) / 2) - 1, _point.Y);
                }
                else if (ParentControl is RibbonTabGallery)
                {
                    _point = new Point(_point.X - Convert.ToInt32(this.GetSizeFromDpiInt((ParentControl as RibbonTabGallery).BordersIndent) / 2) - 1, _point.Y);
                }
                this.SetWidthToControl(ParentControl, inPointControl);
            }

            this.Visible = true;
            this.Location = _point;
            this.BringToFront();

            this.ShownForControl = inPointControl;
            this.ShownForParent = ParentControl;
        }

        internal void Close()
        {
            this.Visible = false;
            this.ShownForControl = null;
            this.ShownForParent = null;
        }

        /// <summary>
        /// By default the bar is a 2 px horizontal line spanning the container minus
        /// LeftControlsInterspace. It becomes a 2 px vertical line for the tab view, large group
        /// buttons, colour pickers and galleries. Small group items get a horizontal line of the
        /// item's width. For a gallery the height is the element height plus 2 x 3 plus 2 x 2, each
        /// DPI-scaled, so 48 becomes 58 without scaling. A group needs a non-null inPointControl.
        /// </summary>
        internal void SetWidthToControl(WellelinControl WidthControl, WellelinControl inPointControl)
        {
            int _width = WidthControl.Width - WidthControl.LeftControlsInterspace;
            int _height = 2;

            if (WidthControl is RibbonTabView)
            {
                _width = 2;
                _height = (WidthControl as RibbonTabView).BottomRectangle.Height;
            }
            else if (WidthControl is RibbonTabGroup)
            {
                if (inPointControl.DisplayMode == RibbonTabDisplayMode.Image32AndCaption || inPointControl is RibbonTabGalleryButton)
                {
                    _width = 2;
                    _height = inPointControl.Height;
                }
                else
                {
                    _height = 2;
                    _width = inPointControl.Width;
                }
            }
            else if (WidthControl is RibbonTabColorPicker)
            {
                _width = 2;
                _height = this.GetSizeFromDpiInt(13);
            }
            else if (WidthControl is RibbonTabGallery)
            {
                _width = 2;
                _height = this.GetSizeFromDpiInt((WidthControl as RibbonTabGallery).ElementSize.Height) + this.GetSizeFromDpiInt(3) * 2 + this.GetSizeFromDpiInt(2) * 2;
            }
            this.Size = new Size(_width, _height);

            this.Invalidate();
        }

        #endregion Methods

        internal override void SetControlMinimumSize()
        {
            this.MinimumSize = new System.Drawing.Size(1, 2);
        }

        internal override void SetControlSize()
        {
            this.Size = this.MinimumSize;
        }

        #region EventHandlers

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SolidBrush _solidBrushNew = new SolidBrush(Color.FromArgb(51, 102, 153));
            e.Graphics.FillRectangle(_solidBrushNew, this.DisplayRectangle);
            _solidBrushNew.Dispose();
        }

        /// <summary>
        /// Accepts a move while the pointer is over the bar, so the drag keeps a drop cursor when
        /// it passes over the indicator.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            drgevent.Effect = DragDropEffects.Move;
        }

		/// <summary>
		/// Hiding the bar and moving it to the corner keeps GetChildAtPoint from finding the bar at
		/// the drop point. If no child is found, the tab view takes the drop. The point goes back
		/// to screen coordinates because DragEventArgs carry screen positions.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			Close();
			Point CurPoint = this.ParentRibbonTabView.PointToClient(new Point(drgevent.X, drgevent.Y));
			this.Location = new Point(0, 0);
			Control ControlToDrop = this.ParentRibbonTabView.GetChildAtPoint(CurPoint);
			if (ControlToDrop == null)
				ControlToDrop = ParentRibbonTabView;
			if (ControlToDrop != null && ControlToDrop is WellelinControl)
			{
				Point _tempPoint = this.ParentRibbonTabView.PointToScreen(CurPoint);
				(ControlToDrop as WellelinControl).RaizeOnDragDrop(new DragEventArgs(drgevent.Data, drgevent.KeyState, _tempPoint.X, _tempPoint.Y, drgevent.AllowedEffect, drgevent.Effect));
			}
		}

        #endregion EventHandlers
    }

    #endregion RibbonTabDragDropLine
}
