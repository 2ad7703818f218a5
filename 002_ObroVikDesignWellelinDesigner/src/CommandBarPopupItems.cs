/*
 * Shows a dropdown panel of menu items, anchored either below a top-level menu control or to the
 * right of a parent popup item. It is hosted in a command bar, main menu or context menu view.
 * Each constructor adds the panel, still hidden, to its view. ShowMenu closes sibling popups, then
 * makes the panel visible, sizes it and places it. CloseMenu hides it after closing every nested
 * popup. WellelinRecalcControls stacks the items vertically and adds a 3 px gap before grouped
 * items; OnPaint draws the matching separators. ReOpenMenu re-places an open panel and cascades
 * into open child popups whenever layout changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObroVik.Design.WellelinDesigner
{
    #region CommandBarPopupItems

    public class CommandBarPopupItems : WellelinControl
	{
		/// <summary>
		/// The control the panel hangs from. When it is null, OnPaint draws no margin or
		/// separators, ShowMenu does not position the panel, and CloseMenu and ReOpenMenu do
		/// nothing.
		/// </summary>
		internal WellelinControl ParentMenu;
		/// <summary>
		/// Set only at the end of ShowMenu and cleared by CloseMenu. ShowMenu returns early while
		/// it is set, and parent panels check it to decide which child popups need re-placing.
		/// </summary>
		internal bool IsMenuShown;

		#region Initialize

		protected override void FillDragAndDropDefaultsLists()
		{
		}

        /// <summary>
        /// Shared setup for all three constructors. It runs after ParentMenu and the host view are
        /// assigned, because SetControlMinimumSize reads ParentMenu. The panel stays hidden until
        /// ShowMenu.
        /// </summary>
        private void BaseInitialize()
        {
            MinimumSize = new System.Drawing.Size(0, 0);
            CaptionLeftInterspace = 35;
			this.ControlFont = new Font("Tahoma", this.GetFontSizeFromDpi(8.5F));
			this.CurrFormat = new StringFormat();
			this.CurrFormat.Alignment = StringAlignment.Near;
			this.CurrFormat.LineAlignment = StringAlignment.Center;
			this.CurrFormat.Trimming = StringTrimming.Word;
            this.Visible = false;
            HelperTextAllowed = false;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = false;
            IsSelectedAllowed = false;
			this.Location = new Point(0, 0);
			// The first item is placed at y = 2 by WellelinRecalcControls.
			TopControlsInterspace = 2;
            SetControlMinimumSize();
            SetControlSize();
        }

        public CommandBarPopupItems(CommandBarView parentView, WellelinControl parentMenu)
        {
            ParentMenu = parentMenu;
            ParentCommandBarView = parentView;
            parentView.Controls.Add(this);
            BaseInitialize();
        }

        public CommandBarPopupItems(MainMenuView parentView, WellelinControl parentMenu)
        {
            ParentMenu = parentMenu;
            ParentMainMenuView = parentView;
            parentView.Controls.Add(this);
            BaseInitialize();
        }

        public CommandBarPopupItems(ContextMenuView parentView, WellelinControl parentMenu)
        {
            ParentMenu = parentMenu;
            ParentContextMenuView = parentView;
            parentView.Controls.Add(this);
            BaseInitialize();
        }

        #endregion Initialize

        /// <summary>
        /// Starts from a DPI-scaled 25 x 26 minimum. Under a context menu it widens to at least the
        /// scaled 200 and grows to the context menu's display height minus 2. For example, a
        /// display height of 300 gives a height of max(scaled 26, 298). The new minimum is then
        /// applied to the panel and pushed down to the item widths.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            int _height = this.GetSizeFromDpiInt(26);
            int _width = this.GetSizeFromDpiInt(25);

            if (this.ParentMenu is ContextMenuView)
            {
                _width = Math.Max(_width, this.GetSizeFromDpiInt(200));
                _height = Math.Max(_height, this.ParentMenu.DisplayRectangle.Height - 2);
            }

            this.MinimumSize = new Size(_width, _height);
            this.SetControlSize();
            // This resizes every item and sets the panel size again, so item widths follow the new
            // minimum.
            this.WellelinResetControlsWidth();
        }

        internal override void SetControlSize()
        {
            this.Size = this.MinimumSize;
        }

        #region EventHandlers

        /// <summary>
        /// Paints the background, a two-part gradient icon margin and the border. For top-level
        /// menus it also erases the join with the parent control. It then draws group separators,
        /// and the base items paint on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ParentMenu != null)
            {
                SolidBrush _solidBrushNew = new SolidBrush(Color.FromArgb(246, 246, 246));
                e.Graphics.FillRectangle(_solidBrushNew, DisplayRectangle);

                Rectangle _tempRect = DisplayRectangle;
                // The icon margin is a DPI-scaled 24 px strip inset 1 px from the left and 2 px
                // top and bottom. It is split into a left half plus 1 and a right remainder; a
                // width of 24 gives 13 and 11.
                Rectangle _tempRect1 = new Rectangle(_tempRect.X + 1, DisplayRectangle.Y + 2, this.GetSizeFromDpiInt(24), DisplayRectangle.Height - 4);
                Rectangle _tempRect2 = new Rectangle(_tempRect1.X, _tempRect1.Y, Convert.ToInt32(_tempRect1.Width / 2) + 1, _tempRect1.Height);
                Rectangle _tempRect3 = new Rectangle(_tempRect2.Right, _tempRect1.Y, _tempRect1.Width - _tempRect2.Width, _tempRect1.Height);

                // Each gradient rectangle is 1 px wider on both sides than the area it fills, so
                // the fill stays inside the gradient bounds and the edge pixels do not take the
                // wrapped start colour.
                LinearGradientBrush _linearGradientBrushMargin = new LinearGradientBrush(new Rectangle(_tempRect2.X - 1, _tempRect2.Y, _tempRect2.Width + 2, _tempRect2.Height), Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Horizontal);
                LinearGradientBrush _linearGradientBrushIcons = new LinearGradientBrush(new Rectangle(_tempRect3.X - 1, _tempRect3.Y, _tempRect3.Width + 2, _tempRect3.Height), Color.FromArgb(202, 222, 248), Color.FromArgb(100, 148, 219), LinearGradientMode.Horizontal);

                e.Graphics.FillRectangle(_linearGradientBrushMargin, _tempRect2);
                e.Graphics.FillRectangle(_linearGradientBrushIcons, _tempRect3);

                if (_linearGradientBrushMargin != null)
                    _linearGradientBrushMargin.Dispose();
                if (_linearGradientBrushIcons != null)
                    _linearGradientBrushIcons.Dispose();

                Pen _penCollor = new Pen(Color.FromArgb(0, 45, 150), 1);
                // Context menus get no outer border from this panel.
                if (!(ParentMenu is ContextMenuView))
                {
                    e.Graphics.DrawRectangle(_penCollor, new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height - 1));
                    if (_penCollor != null)
                        _penCollor.Dispose();
                }

                if (ParentMenu.Parent != null)
                {
                    // When the parent menu sits directly on a command bar or main menu, the top
                    // border under it is overdrawn in the background colour. The line is clipped
                    // to the narrower of the two widths. For example, a 200 px panel under a 60 px
                    // button gets a line from X+1 to X+58.
                    if (ParentMenu.Parent is CommandBarView || ParentMenu.Parent is MainMenuView)
                    {
                        _penCollor = new Pen(_solidBrushNew, 1);
                        Point[] _tempPointArray = new Point[2];
                        _tempPointArray[0] = new Point(DisplayRectangle.X + 1, DisplayRectangle.Y);
                        int _maxWidth = Math.Min(DisplayRectangle.Width - 2, ParentMenu.Width - 2);
                        _tempPointArray[1] = new Point(DisplayRectangle.X + _maxWidth, DisplayRectangle.Y);
                        e.Graphics.DrawLines(_penCollor, _tempPointArray);
                        if (_penCollor != null)
                            _penCollor.Dispose();
                    }
                }

                // The brush is kept until here because the pen at the join line is built from it.
                _solidBrushNew.Dispose();
                bool hasBeginGroup = false;
                foreach (WellelinControl _tempControl in LeftControls)
                {
                    hasBeginGroup = false;
                    // The first item never draws a separator, even when BeginGroup is set.
                    // WellelinRecalcControls follows the same rule.
                    if (LeftControls.IndexOf(_tempControl) != 0)
                    {
                        if (_tempControl is CommandBarButton)
                        {
                            if ((_tempControl as CommandBarButton).BeginGroup)
                            {
                                hasBeginGroup = true;
                            }
                        }
                        else if (_tempControl is CommandBarEditBox)
                        {
                            if ((_tempControl as CommandBarEditBox).BeginGroup)
                            {
                                hasBeginGroup = true;
                            }
                        }
                        else if (_tempControl is CommandBarComboBox)
                        {
                            if ((_tempControl as CommandBarComboBox).BeginGroup)
                            {
                                hasBeginGroup = true;
                            }
                        }
                        else if (_tempControl is CommandBarPopup)
                        {
                            if ((_tempControl as CommandBarPopup).BeginGroup)
                            {
                                hasBeginGroup = true;
                            }
                        }
                    }

                    // Only a grouped item that is not the first one draws a separator; this
                    // follows the same type checks as WellelinRecalcControls.
                    if (hasBeginGroup)
                    {
                        _penCollor = new Pen(Color.FromArgb(106, 140, 203));
                        Point[] _points = new Point[2];
                        // The separator starts past the icon margin and ends at the right edge. It
                        // sits 2 px above the item, inside the 3 px gap added in
                        // WellelinRecalcControls.
                        _points[0] = new Point(DisplayRectangle.X + this.GetSizeFromDpiInt(24) + this.GetSizeFromDpiInt(1) + 7, _tempControl.Location.Y - 2);
                        _points[1] = new Point(DisplayRectangle.Right - 1, _tempControl.Location.Y - 2);
                        e.Graphics.DrawLines(_penCollor, _points);
                        if (_penCollor != null)
                            _penCollor.Dispose();
                    }
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Re-places the panel without changing Visible or IsMenuShown. If the parent menu is
        /// itself an item of another popup, the panel opens to its right at (Width + 2, 0).
        /// Otherwise it opens below at (0, Height - 1), overlapping by 1 px. The point is converted
        /// from the parent's coordinates to screen, then to the host view's client coordinates.
        /// </summary>
        internal override void ReOpenMenu()
        {
            if (ParentMenu != null)
            {
                if (ParentCommandBarView != null)
                {
                    if (ParentMenu.Parent != null && ParentMenu.Parent is CommandBarPopupItems)
                        Location = ParentCommandBarView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Width + 2, 0)));
                    else
                        Location = ParentCommandBarView.PointToClient(ParentMenu.PointToScreen(new Point(0, ParentMenu.Height - 1)));
                }
                else if (ParentMainMenuView != null)
                {
                    if (ParentMenu.Parent != null && ParentMenu.Parent is CommandBarPopupItems)
                        Location = ParentMainMenuView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Width + 2, 0)));
                    else
                        Location = ParentMainMenuView.PointToClient(ParentMenu.PointToScreen(new Point(0, ParentMenu.Height - 1)));
                }
                else if (ParentContextMenuView != null)
                {
                    if (ParentMenu.Parent != null && ParentMenu.Parent is CommandBarPopupItems)
                        Location = ParentContextMenuView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Width + 2, 0)));
                    else
                        Location = ParentContextMenuView.PointToClient(ParentMenu.PointToScreen(new Point(0, ParentMenu.Height - 1)));
                }
                BringToFront();
                SetControlMinimumSize();
                Invalidate();
                // Open child popups move with this panel, so each one is re-placed recursively.
                foreach (WellelinControl _controlTemp in LeftControls)
                {
                    if (_controlTemp is CommandBarPopup && (_controlTemp as CommandBarPopup).ControlsList != null && (_controlTemp as CommandBarPopup).ControlsList.IsMenuShown)
                    {
                        (_controlTemp as CommandBarPopup).ReOpenMenu();
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once if the panel is already shown. Otherwise it closes every popup among the
        /// parent's items, so only one branch stays open per level. It then shows, raises, sizes
        /// and places the panel using the same rule as ReOpenMenu, and sets IsMenuShown last.
        /// </summary>
        internal void ShowMenu()
        {
            if (IsMenuShown)
                return;

            if (ParentMenu != null)
            {
                WellelinControl _parent = ParentMenu.Parent as WellelinControl;
                if (_parent != null)
                {
                    foreach (WellelinControl _controlTemp in _parent.LeftControls)
                    {
                        if (_controlTemp is CommandBarPopup)
                        {
                            (_controlTemp as CommandBarPopup).CloseMenu();
                        }
                    }
                }
            }

            Visible = true;
            BringToFront();
            SetControlMinimumSize();
            Invalidate();

            if (ParentMenu != null)
            {
                if (ParentCommandBarView != null)
                {
                    if (ParentMenu.Parent != null && ParentMenu.Parent is CommandBarPopupItems)
                        Location = ParentCommandBarView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Width + 2, 0)));
                    else
                        Location = ParentCommandBarView.PointToClient(ParentMenu.PointToScreen(new Point(0, ParentMenu.Height - 1)));
                }
                else if (ParentMainMenuView != null)
                {
                    if (ParentMenu.Parent != null && ParentMenu.Parent is CommandBarPopupItems)
                        Location = ParentMainMenuView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Width + 2, 0)));
                    else
                        Location = ParentMainMenuView.PointToClient(ParentMenu.PointToScreen(new Point(0, ParentMenu.Height - 1)));
                }
                else if (ParentContextMenuView != null)
                {
                    if (ParentMenu.Parent != null && ParentMenu.Parent is CommandBarPopupItems)
                        Location = ParentContextMenuView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Width + 2, 0)));
                    else
                        Location = ParentContextMenuView.PointToClient(ParentMenu.PointToScreen(new Point(0, ParentMenu.Height - 1)));
                }
            }

            IsMenuShown = true;
        }

        /// <summary>
        /// Closes nested popups first, then repaints the parent menu and hides this panel. With no
        /// ParentMenu nothing happens and IsMenuShown keeps its value.
        /// </summary>
        internal override void CloseMenu()
        {
            if (ParentMenu != null)
            {
                foreach (WellelinControl _controlTemp in LeftControls)
                {
                    if (_controlTemp is CommandBarPopup)
                    {
                        (_controlTemp as CommandBarPopup).CloseMenu();
                    }
                }

                if (ParentMenu != null)
                {
                    ParentMenu.Invalidate();
                }

                Visible = false;
                IsMenuShown = false;
            }
        }

        /// <summary>
        /// Opens the chain of popups that leads to the view's selected control. It stops as soon as
        /// the selected control is an item of this panel. Otherwise it opens the first popup whose
        /// child menus contain the selection and recurses into that popup's list. Only the first
        /// non-null host view is consulted.
        /// </summary>
        internal void OpenMenuToSelectedControl()
        {
            foreach (WellelinControl _controlTemp in LeftControls)
            {
                if (ParentCommandBarView != null)
                {
                    if (_controlTemp == ParentCommandBarView.SelectedControl)
                        return;
                }
                else if (ParentMainMenuView != null)
                {
                    if (_controlTemp == ParentMainMenuView.SelectedControl)
                        return;
                }
                else if (ParentContextMenuView != null)
                {
                    if (_controlTemp == ParentContextMenuView.SelectedControl)
                        return;
                }
                if (_controlTemp is CommandBarPopup && (_controlTemp as CommandBarPopup).IsSelectedControlInChildMenus(false))
                {
                    (_controlTemp as CommandBarPopup).OpenMenu();
                    if ((_controlTemp as CommandBarPopup).ControlsList != null)
                    {
                        (_controlTemp as CommandBarPopup).ControlsList.OpenMenuToSelectedControl();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Places items top to bottom at x = 2, inside the 1 px border. For example, with an
        /// interspace of 2, 22 px items and a grouped second item: item 0 goes at y = 2 and item 1
        /// at 2 + 22 + 3 = 27. OnPaint then draws the separator at y = 25.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            int _top = TopControlsInterspace;
            foreach (WellelinControl _tempControl in LeftControls)
            {
                if (LeftControls.IndexOf(_tempControl) != 0)
                {
                    if (_tempControl is CommandBarButton)
                    {
                        if ((_tempControl as CommandBarButton).BeginGroup)
                        {
                            _top += 3;
                        }
                    }
                    else if (_tempControl is CommandBarEditBox)
                    {
                        if ((_tempControl as CommandBarEditBox).BeginGroup)
                        {
                            _top += 3;
                        }
                    }
                    else if (_tempControl is CommandBarComboBox)
                    {
                        if ((_tempControl as CommandBarComboBox).BeginGroup)
                        {
                            _top += 3;
                        }
                    }
                    else if (_tempControl is CommandBarPopup)
                    {
                        if ((_tempControl as CommandBarPopup).BeginGroup)
                        {
                            _top += 3;
                        }
                    }
                }
                _tempControl.Location = new Point(2, _top);
                _top += _tempControl.Size.Height;
                // The anchor of an open child popup may have moved, so that popup is re-placed at
                // once.
                if (_tempControl is CommandBarPopup && (_tempControl as CommandBarPopup).ControlsList != null && (_tempControl as CommandBarPopup).ControlsList.IsMenuShown)
                {
                    (_tempControl as CommandBarPopup).ReOpenMenu();
                }
            }
        }

        /// <summary>
        /// Items fill the panel minus its 1 px border on each side unless they need more. A 200 px
        /// minimum with items needing 150 gives 198. Each item is resized, then the panel.
        /// </summary>
        internal override void WellelinResetControlsWidth()
        {
            MinimumChildControlsWidth = Math.Max(GetMinimumChildControlsWidth(), MinimumSize.Width - 2);
            foreach (WellelinControl _tempControl in LeftControls)
            {
                _tempControl.SetControlSize();
            }
            SetControlSize();
        }
        #endregion EventHandlers
    }

    #endregion CommandBarPopupItems
}
