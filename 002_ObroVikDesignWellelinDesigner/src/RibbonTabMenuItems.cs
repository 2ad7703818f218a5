 /*
  * Provides the drop-down panel that holds a ribbon tab menu's items. It is hosted directly in the
  * RibbonTabView rather than in the control that opens it, and placed beside or below that control
  * through screen coordinates. Items are stacked vertically, and section items get a shaded
  * caption band when painted. ShowMenu, CloseMenu and ReOpenMenu keep IsMenuShown up to date and
  * reach one level into each section to close or reopen flyout-anchor submenus.
  * OpenMenuToSelectedControl opens the submenus needed to reveal the selected control.
  */
 using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using ObroVik.Design;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonTabMenuItems : WellelinControl {

        #region ParentMenu
        /// <summary>
        /// This is WellelinControl parent menu.
        /// </summary>
        internal WellelinControl ParentMenu;
        #endregion

        #region IsMenuShown
        /// <summary>
        /// A sign that this menu has been open or not.
        /// </summary>
        internal bool IsMenuShown = false;
        #endregion

        #region RibbonTabMenuItems
        /// <summary>
        /// RibbonTabMenuItems class constructor.
        /// </summary>
        internal RibbonTabMenuItems(RibbonTabView parentView, WellelinControl parentMenu) {
            base.ParentRibbonTabView = parentView;
            // Adding the panel to the view lets it sit over other ribbon content. It starts hidden
            // until ShowMenu.
            parentView.Controls.Add(this);
            this.Visible = false;
            // ParentMenu must be set before SetControlMinimumSize runs, because the width comes
            // from it.
            this.ParentMenu = parentMenu;

            base.IsMouseOverInvalidate = false;
            base.IsDragAndDropAllowed = false;

            this.Location = new Point(0, 0);
            base.TopControlsInterspace = 1;

            this.SetControlMinimumSize();
        }
        #endregion

        #region SetControlMinimumSize
        /// <summary>
        /// Sets minimum size of the RibbonMenuItems.
        /// </summary>
        internal override void SetControlMinimumSize() {
            int newHeight = base.GetSizeFromDpiInt(24);
            int newWidth = base.GetSizeFromDpiInt(30);
            if (this.ParentMenu != null)
                newWidth = ParentMenu.Width;
            this.MinimumSize = new Size(newWidth, newHeight);

            // Size follows the new minimum before children are resized, so WellelinResetControlsWidth
            // sees the current width.
            this.SetControlSize();

            base.WellelinResetControlsWidth();
        }
        #endregion

        #region SetControlSize
        /// <summary>
        /// Sets control size depend on new minimum size.
        /// </summary>
        internal override void SetControlSize() {
            // Size always follows the minimum size, so the panel grows only through its minimum
            // size.
            this.Size = this.MinimumSize;
        }
        #endregion

        #region GetMinimumChildControlsWidth
        /// <summary>
        /// Returns minimum children width.
        /// </summary>
        /// <returns>
        /// Returns minimum children width.
        /// </returns>
        internal override int GetMinimumChildControlsWidth() {
            // The panel's own minimum width is the floor, raised by whatever each child reports
            // for its own subtree.
            int childWidth = this.MinimumSize.Width;
            foreach (WellelinControl item in this.LeftControls)
                childWidth = Math.Max(childWidth, item.GetMinimumChildControlsWidth());
            return childWidth;
        }
        #endregion

        #region WellelinResetControlsWidth
        /// <summary>
        /// Sets new width of every children control depend on current children
        /// minimum width.
        /// </summary>
        internal override void WellelinResetControlsWidth() {
            base.MinimumChildControlsWidth = Math.Max(GetMinimumChildControlsWidth(),
                    MinimumSize.Width);
            // Children are resized after the shared width is set, and the panel is resized last.
            foreach (WellelinControl item in this.LeftControls) {
                item.SetControlSize();
            }
            this.SetControlSize();
        }
        #endregion

        #region IsIncludeParent
        /// <summary>
        /// Returns a sign that the control include parent WellelinControl.
        /// </summary>
        /// <param name="IncludedParent">
        /// This is the parent control which is checked on presence at control list in
        /// the methods.
        /// </param>
        /// <returns>
        /// Returns the bool sign.
        /// </returns>
        internal bool IsIncludeParent(WellelinControl IncludedParent) {
            // Only this panel and its section items, with whatever each section reports through
            // its own IsIncludeParent, count as a match; plain items never match.
            if (this == IncludedParent)
                return true;
            foreach (WellelinControl item in this.LeftControls) {
                if (item is RibbonTabMenuSection) {
                    if (item == IncludedParent)
                        return true;
                    else {
                        if ((item as RibbonTabMenuSection).IsIncludeParent(IncludedParent))
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Paint
        /// <summary>
        /// This is base class onpaint realization.
        /// </summary>
        /// <param name="e">
        /// This is PaintEventArgs object.
        /// </param>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            SolidBrush DefaultBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(DefaultBrush,
                this.DisplayRectangle);
            DefaultBrush.Dispose();

            Pen curPen = new Pen(Color.FromArgb(177, 186, 196));
            // One is taken off the width and height because DrawRectangle covers one pixel more
            // than the given size; this keeps the right and bottom border edges visible.
            Rectangle currRect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1);
            e.Graphics.DrawRectangle(curPen, currRect);
            if (curPen != null)
                curPen.Dispose();
            curPen = null;

            foreach (WellelinControl item in this.LeftControls)
                if (item is RibbonTabMenuSection) {
                    RibbonTabMenuSection currSection = item as RibbonTabMenuSection;
                    // The band starts at the section's position and is 2 pixels narrower than the
                    // panel, leaving room for the one-pixel border on each side.
                    Rectangle DescriptionRect = new Rectangle(currSection.Location.X,
                        currSection.Location.Y,
                        this.DisplayRectangle.Width - 2,
                        base.GetSizeFromDpiInt(currSection.CaptionHeight));
                    DefaultBrush = new SolidBrush(Color.FromArgb(240, 242, 245));
                    e.Graphics.FillRectangle(DefaultBrush, DescriptionRect);
                    if (DefaultBrush != null)
                        DefaultBrush.Dispose();
                    DefaultBrush = null;

                    curPen = new Pen(Color.FromArgb(226, 228, 231));
                    // A separator line is drawn on the band's last pixel row, under the section
                    // caption.
                    e.Graphics.DrawLine(curPen,
                        new Point(DescriptionRect.X, DescriptionRect.Bottom - 1),
                        new Point(DescriptionRect.X + DescriptionRect.Width, DescriptionRect.Bottom - 1));
                    if (curPen != null)
                        curPen.Dispose();
                    curPen = null;
                }
        }
        #endregion

        #region ReOpenMenu
        /// <summary>
        /// This methos is needed for to open of child menu.
        /// </summary>
        internal override void ReOpenMenu() {

            // The panel is raised and resized before it is moved, and then open submenus are
            // reopened so they follow its new position.
            this.BringToFront();
            this.SetControlMinimumSize();
            this.Invalidate();
            this.SetMenuItemsLocation();

            foreach (WellelinControl item in this.LeftControls)
                if (item is RibbonTabMenuSection) {
                    // Only flyout anchors directly inside sections, whose submenu exists and is
                    // shown, are reopened; closed submenus stay closed.
                    foreach (WellelinControl nextitem in item.LeftControls)
                        if (nextitem is RibbonTabFlyoutAnchor)
                            if ((nextitem as RibbonTabFlyoutAnchor).ControlsList != null)
                                if ((nextitem as RibbonTabFlyoutAnchor).ControlsList.IsMenuShown)
                                    (nextitem as RibbonTabFlyoutAnchor).ReOpenMenu();
                }
        }
        #endregion

        #region SetMenuItemsLocation
        /// <summary>
        /// Sets new location of control.
        /// </summary>
        internal void SetMenuItemsLocation() {

            // Split buttons other than flyout anchors, MRU split buttons, drop-downs and combo
            // boxes open the panel under their bottom-left corner. The point goes through screen
            // coordinates because the panel is a child of the view.
            if ((this.ParentMenu is RibbonTabSplitButton && !(this.ParentMenu is RibbonTabFlyoutAnchor)) || this.ParentMenu is RibbonTabMRUSplitButton
                || this.ParentMenu is RibbonTabDropDown || this.ParentMenu is RibbonTabComboBox)
                this.Location = this.ParentRibbonTabView.PointToClient(ParentMenu.PointToScreen(new Point(0, this.ParentMenu.Height)));
            else if (ParentMenu is RibbonTabFlyoutAnchor) {
                // A flyout anchor in popup mode opens the panel 2 pixels to its right; otherwise
                // the panel opens below it.
                if (!(ParentMenu as RibbonTabFlyoutAnchor).IsPopup())
                    this.Location = this.ParentRibbonTabView.PointToClient(ParentMenu.PointToScreen(new Point(0, this.ParentMenu.Height)));
                else
                    this.Location = this.ParentRibbonTabView.PointToClient(ParentMenu.PointToScreen(new Point(this.ParentMenu.Width + 2, 0)));
            }
            else this.Location = this.ParentRibbonTabView.PointToClient(ParentMenu.PointToScreen(new Point(this.ParentMenu.Width, 0)));
        }
        #endregion

        #region ShowMenu
        /// <summary>
        /// Shows menu for according to showing-algorithm.
        /// </summary>
        internal void ShowMenu() {
            if (this.IsMenuShown)
                return;

            List<Type> currTypes = new List<Type>();
            currTypes.Add(typeof(RibbonTabMenuItems));
            // WellelinService picks a RibbonTabMenuItems other than this one. Every flyout submenu
            // in its sections is closed so that only one sibling submenu stays open.
            WellelinControl firstLeftmenu = WellelinService.GetFirstIncludeParentTypeNotThis(this,
                currTypes);
            if (firstLeftmenu != null)
                foreach (WellelinControl item in firstLeftmenu.LeftControls)
                    if (item is RibbonTabMenuSection)
                        foreach (WellelinControl nextitem in item.LeftControls)
                            if (nextitem is RibbonTabFlyoutAnchor)
                                (nextitem as RibbonTabFlyoutAnchor).CloseMenu();

            this.Visible = true;
            this.BringToFront();
            this.SetControlMinimumSize();

            this.Invalidate();
            this.SetMenuItemsLocation();
            this.IsMenuShown = true;
        }
        #endregion

        #region CloseMenu
        /// <summary>
        /// Closes menu.
        /// </summary>
        internal override void CloseMenu() {
            // Nested flyout submenus are closed before this panel hides, so none is left visible
            // with its parent gone.
            foreach (WellelinControl item in this.LeftControls)
                if (item is RibbonTabMenuSection)
                    foreach (WellelinControl nextitem in item.LeftControls)
                        if (nextitem is RibbonTabFlyoutAnchor)
                            (nextitem as RibbonTabFlyoutAnchor).CloseMenu();
            // The opening control is repainted so it no longer looks open.
            if (this.ParentMenu != null)
                this.ParentMenu.Invalidate();
            this.Visible = false;
            IsMenuShown = false;
        }
        #endregion

        #region OpenMenuToSelectedControl
        /// <summary>
        /// Opens menu if after closing menu, selected control is in this menu.
        /// </summary>
        internal void OpenMenuToSelectedControl() {
            foreach (WellelinControl item in this.LeftControls) {
                // If the selected control is a direct item of this panel, no submenu needs
                // opening.
                if (item == this.ParentRibbonTabView.SelectedControl)
                    return;
                if (item is RibbonTabMenuSection)
                    foreach (WellelinControl nextitem in item.LeftControls) {
                        if (nextitem == this.ParentRibbonTabView.SelectedControl) {
                            // When the selected control is itself a flyout anchor, its own submenu
                            // is opened too.
                            if (nextitem is RibbonTabFlyoutAnchor)
                                (nextitem as RibbonTabFlyoutAnchor).OpenMenu();
                            return;
                        }
                        else if ((nextitem is RibbonTabFlyoutAnchor)
                            && (nextitem as RibbonTabFlyoutAnchor).IsSelectedControlInChildMenus(false)) {
                            (nextitem as RibbonTabFlyoutAnchor).OpenMenu();
                            if ((nextitem as RibbonTabFlyoutAnchor).ControlsList != null)
                                (nextitem as RibbonTabFlyoutAnchor).ControlsList.OpenMenuToSelectedControl();
                        }
                    }
            }
        }
        #endregion

        #region WellelinRecalcControls
        /// <summary>
        /// Recalculates control locations in this container.
        /// </summary>
        internal override void WellelinRecalcControls() {
            // Items are stacked from TopControlsInterspace downward with no gaps and a one-pixel
            // left margin. Hidden items take no space.
            int newLocationY = this.TopControlsInterspace;
            foreach (WellelinControl item in LeftControls) {
                if (item.Visible) {
                    item.Location = new Point(1, newLocationY);         //+1 for looks
                    newLocationY += item.Size.Height;
                }
            }
        }
        #endregion
    }
}
