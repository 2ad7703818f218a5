/*
 * Builds and manages a drop-down panel of menu groups that is hosted directly on a WellelinView
 * and placed over it, rather than inside its owning menu control. The constructor attaches the
 * panel to the view hidden. ShowMenu, ReOpenMenu and CloseMenu then toggle its visibility, place
 * it below or beside ParentMenu, and pass the same action on to nested submenus found inside its
 * WellelinMenuGroup children. IsMenuShown is the shared flag these methods read to tell which
 * panels are open. AddWellelinMenuGroup handles layout: it stacks the groups with
 * WellelinRecalcControls, then resizes through SetControlMinimumSize and
 * WellelinResetControlsWidth.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinPrimaryMenuItems : WellelinControl
    {

        /// <summary>
        /// The menu control this panel drops from. Its type picks the placement in ShowMenu and
        /// ReOpenMenu: below a WellelinPrimaryMenu, to the right of anything else. It is
        /// invalidated when the panel closes.
        /// </summary>
        internal WellelinControl ParentMenu;
        /// <summary>
        /// Set only by ShowMenu and cleared by CloseMenu. ShowMenu returns early while it is true,
        /// and ReOpenMenu checks the IsMenuShown of each submenu's ControlsList to decide what to
        /// reopen.
        /// </summary>
        internal bool IsMenuShown;

        internal WellelinPrimaryMenuItems(WellelinView parentView, WellelinControl parentMenu)
        {
            this.ParentWellelinView = parentView;
            // As a child of the view and not of ParentMenu, the panel is not clipped to the menu's
            // bounds. It stays hidden until ShowMenu.
            parentView.Controls.Add(this);
            this.Visible = false;

            this.ParentMenu = parentMenu;
            base.IsMouseOverInvalidate = false;
            base.IsDragAndDropAllowed = false;
            this.Location = new Point(0, 0);
            base.TopControlsInterspace = 2;
            this.SetControlMinimumSize();
            this.SetControlSize();
            
        }

        internal override void SetControlMinimumSize()
        {
            int MyHeight = GetSizeFromDpiInt(24);
            int MyWidth = GetSizeFromDpiInt(30);

            // Under a WellelinPrimaryMenu the panel is 17 unscaled pixels wider than the menu, so
            // a 120-pixel menu gives 137. Otherwise the width stays at the scaled 30.
            if (ParentMenu != null && ParentMenu is WellelinPrimaryMenu)
                MyWidth = ParentMenu.Width + 17;
            MinimumSize = new Size(MyWidth, MyHeight);
            // Size is applied before WellelinResetControlsWidth, which resizes the groups and then
            // calls SetControlSize once more.
            SetControlSize();
            this.WellelinResetControlsWidth();
        }

        internal override void SetControlSize()
        {
            // Size always equals MinimumSize here, so SetControlMinimumSize is what decides the
            // dimensions.
            this.Size = this.MinimumSize;
        }

        /// <summary>
        /// True when the given control is this panel or one of its groups, at any nesting depth
        /// reached through WellelinMenuGroup.IsIncludeParent.
        /// </summary>
        internal bool IsIncludeParent(WellelinControl IncludedParent)
        {
            if (this == IncludedParent)
                return true;

            // Only WellelinMenuGroup children are compared or searched. Any other control in
            // LeftControls never produces a match.
            foreach (WellelinControl CurrentControl in this.LeftControls)
            {
                if (CurrentControl is WellelinMenuGroup)
                {
                    if (CurrentControl == IncludedParent)
                        return true;
                    if (((WellelinMenuGroup)CurrentControl).IsIncludeParent(IncludedParent)) return true;
                }
            }
            return false;
            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Paints a white background, then a grey frame whose four corners are cut by a
            // two-pixel diagonal.
            SolidBrush myBrush = new SolidBrush(Color.White);


            e.Graphics.FillRectangle(myBrush, this.DisplayRectangle);
            myBrush.Dispose();


            Pen myPen = new Pen(Color.FromArgb(167, 171, 176), 1);

            // Top edge: for a rectangle at 0,0 sized 100 by 50, the points run (0,2), (2,0),
            // (97,0), (99,2).
            Point[] MyPoints = new Point[4];
            MyPoints[0] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
            MyPoints[1] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
            MyPoints[2] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
            MyPoints[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);

            e.Graphics.DrawLines(myPen, MyPoints);

            // The bottom edge mirrors the top, with Bottom - 1 as the last drawn row.
            MyPoints = new Point[4];
            MyPoints[0] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
            MyPoints[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
            MyPoints[2] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
            MyPoints[3] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
            e.Graphics.DrawLines(myPen, MyPoints);

            // The left and right sides join the chamfers, running from Y + 2 down to Bottom - 3.
            MyPoints = new Point[2];
            MyPoints[0] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
            MyPoints[1] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
            e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);

            MyPoints = new Point[2];
            MyPoints[0] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
            MyPoints[1] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
            e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);

            if (myPen != null)
                myPen.Dispose();

            MyPoints = new Point[2];
            int ImageWidth = GetSizeFromDpiInt(26);

            MyPoints[0] = new Point(this.DisplayRectangle.Left + ImageWidth, this.DisplayRectangle.Y + 3);
            MyPoints[1] = new Point(this.DisplayRectangle.Left + ImageWidth, this.DisplayRectangle.Bottom - 4);

            // With at least one child the line runs two pixels further down, to Bottom - 2 instead
            // of Bottom - 4. AddWellelinMenuGroup repaints on the first group so this change
            // becomes visible.
            if (this.LeftControls.Count != 0)
            {
                MyPoints[0] = new Point(this.DisplayRectangle.Left + ImageWidth, this.DisplayRectangle.Y + 3);
                MyPoints[1] = new Point(this.DisplayRectangle.Left + ImageWidth, this.DisplayRectangle.Bottom - 2);
            }

            myPen = new Pen(Color.FromArgb(226, 228, 231), 1);

            e.Graphics.DrawLine(myPen, MyPoints[0], MyPoints[1]);

            if (myPen != null)
                myPen.Dispose();


        }

        internal override void ReOpenMenu()
        {
            this.BringToFront();
            this.SetControlMinimumSize();
            this.Invalidate();
            // Below a WellelinPrimaryMenu the panel opens at the menu's left, overlapping its
            // bottom by three pixels; otherwise it opens at the menu's right edge. The point goes
            // through screen coordinates into the view's client space, because the panel is a
            // child of the view.
            if (this.ParentMenu is WellelinPrimaryMenu)
                this.Location = ParentWellelinView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Left, ParentMenu.Bottom - 3)));
            else
                this.Location = ParentWellelinView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Right, 0)));

            // Nested panels that are currently shown are reopened as well, so a chain of open
            // submenus is placed again after this panel moves.
            foreach (WellelinControl CurrentControl in LeftControls)
            {
                if (CurrentControl is WellelinMenuGroup)
                {
                    foreach (WellelinControl CurrentItem in CurrentControl.LeftControls)
                    {
                        if (CurrentItem is WellelinSubMenu)
                            if (((WellelinSubMenu)CurrentItem).ControlsList != null)
                                if (((WellelinSubMenu)CurrentItem).ControlsList.IsMenuShown)
                                    ((WellelinSubMenu)CurrentItem).ReOpenMenu();
                    }
                }
            }
        }

        internal void ShowMenu()
        {
            // Showing a panel that is already open does nothing.
            if (IsMenuShown) return;

            List<Type> ExceptTypes = new List<Type>();
            ExceptTypes.Add(typeof(WellelinPrimaryMenuItems));

            // Before opening, every submenu in the groups of the control returned by
            // GetFirstIncludeParentTypeNotThis is closed, with WellelinPrimaryMenuItems excluded
            // from the lookup. This keeps sibling submenus from staying open alongside this one.
            WellelinControl CurrentParent = WellelinService.GetFirstIncludeParentTypeNotThis(this, ExceptTypes);
            if (CurrentParent != null)
            {

                foreach (WellelinControl CurrentControl in CurrentParent.LeftControls)
                {
                    if (CurrentControl is WellelinMenuGroup)
                    {
                        foreach (WellelinControl CurrentItem in CurrentControl.LeftControls)
                        {
                            if (CurrentItem is WellelinSubMenu)
                                ((WellelinSubMenu)CurrentItem).CloseMenu();
                        }
                    }
                }

                
            }

            this.Visible = true;
            this.BringToFront();
            this.SetControlMinimumSize();
            this.Invalidate();

            // Same placement rule as in ReOpenMenu, applied after the panel is made visible and
            // sized.
            if (this.ParentMenu is WellelinPrimaryMenu)
                this.Location = ParentWellelinView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Left, ParentMenu.Bottom - 3)));
            else
                this.Location = ParentWellelinView.PointToClient(ParentMenu.PointToScreen(new Point(ParentMenu.Right, 0)));

            IsMenuShown = true;
        }

        internal override void CloseMenu()
        {
            // Nested submenus are closed first, so no child panel is left visible once this panel
            // hides.
            foreach (WellelinControl CurrentControl in this.LeftControls)
            {
                if (CurrentControl is WellelinMenuGroup)
                {
                    foreach (WellelinControl CurrentItem in CurrentControl.LeftControls)
                    {
                        if (CurrentItem is WellelinSubMenu)
                            ((WellelinSubMenu)CurrentItem).CloseMenu();
                    }
                }
            }
            // ParentMenu is invalidated so it repaints once the panel is gone.
            if (ParentMenu != null) ParentMenu.Invalidate();
            this.Visible = false;
            IsMenuShown = false;
        }

        internal void OpenMenuToSelectedControl()
        {
            // Opens the chain of submenus that leads to the view's SelectedControl. If the
            // selection is a direct child of this panel, nothing needs opening and the walk stops.
            foreach (WellelinControl CurrentControl in this.LeftControls)
            {
                if (CurrentControl == ParentWellelinView.SelectedControl) return;
                if (CurrentControl is WellelinMenuGroup)
                {
                    foreach (WellelinControl CurrentItem in CurrentControl.LeftControls)
                    {
                        // A selected item inside a group ends the walk, and is opened first if it
                        // is a submenu.
                        if (CurrentItem == ParentWellelinView.SelectedControl)
                        {
                            if (CurrentItem is WellelinSubMenu)
                                ((WellelinSubMenu)CurrentItem).OpenMenu();
                            return;
                        }
                        else
                        {
                            // When the selection lies deeper under a submenu, that submenu opens
                            // and the same walk runs on its ControlsList. The loop then continues
                            // over the remaining items instead of returning.
                            if ((CurrentItem is WellelinSubMenu) && (((WellelinSubMenu)CurrentItem).IsSelectedControlInChildMenus(false))) 
                            {
                                ((WellelinSubMenu)CurrentItem).OpenMenu();

                                if (((WellelinSubMenu)CurrentItem).ControlsList != null)
                                    ((WellelinSubMenu)CurrentItem).ControlsList.OpenMenuToSelectedControl();
                            }
                        }
                    }
                }
            }
        }

        internal override void WellelinRecalcControls()
        {
            int Inter; 
            Inter = this.TopControlsInterspace;
            // Stacks visible children top to bottom at x = 2, starting at TopControlsInterspace.
            // Children of height 20 and 30 land at y = 2 and y = 22, and hidden children take no
            // space.
            foreach (WellelinControl CurrentControl in LeftControls)
            {
                if (CurrentControl.Visible)
                {
                    CurrentControl.Location = new Point(2, Inter);
                    Inter += CurrentControl.Size.Height;
                }
            }
        }

        public WellelinControl AddWellelinMenuGroup(string newCaption)
        {
            WellelinMenuGroup CurrentControl = new WellelinMenuGroup(this.ParentWellelinView);
            // The group goes into LeftControls, which drives layout, painting and the menu walks,
            // and also into Controls so that WinForms hosts it.
            LeftControls.Add(CurrentControl);
            this.Controls.Add(CurrentControl);
            WellelinRecalcControls();
            SetControlMinimumSize();

            // Only the first group changes the separator length drawn in OnPaint, so a repaint is
            // forced just then.
            if (LeftControls.Count == 1)
                this.Invalidate();
            return CurrentControl;
        }

        internal override void WellelinResetControlsWidth()
        {
            // The minimum child width is stored before any group is resized; the panel then takes
            // its own size last.
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
            foreach (WellelinControl CurrentControl in LeftControls)
            {
                CurrentControl.SetControlSize();
            }
            this.SetControlSize();
        }   

    }
}
