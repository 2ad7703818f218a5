/*
 * Serves as the root control of a designer surface. It keeps the top-level tabs and quick command
 * buttons in LeftControls, stacks them in a left panel whose width follows their minimum sizes,
 * and paints that panel and a top border in colors chosen from OfficeStyle and OfficeApplication.
 * Child controls reach it through ParentWellelinView and fire its public events through the
 * internal Raise helpers. The SelectedControl setter runs selection: it raises a cancelable event,
 * updates checked state and opens any menu or list that holds the new selection. For drag and
 * drop, DragOverMoveEffect decides during the drag whether a drop target is allowed and shows the
 * preview line, and WellelinChangeControlPos then performs the drop by editing LeftControls lists,
 * Controls collections and parent links. Panel geometry lives in LeftPanelWidth and the two panel
 * rectangles, which RecalcLeftPanelWidth and ResizeBaseRectangles refresh after size or content
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// The class is hidden from COM and from the designer toolbox. Children receive an instance of
    /// it as their ParentWellelinView, and the constructor points the view's own ParentWellelinView
    /// at itself, so calls made through that property work the same from any level of the tree.
    /// </summary>
    [ComVisible(false)]
    [ToolboxItem(false)]
    public class WellelinView : WellelinControl
    {
        /// <summary>
        /// Holds controls that have been created but not yet placed in a container.
        /// WellelinChangeControlPos checks membership to pick its first-placement branch, and it
        /// removes the entry once the control has a parent. As a result, each listed control is
        /// placed this way at most once.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();
        #region Events
        /// <summary>
        /// The SelectedControl setter raises this event directly rather than through a Raise
        /// helper. A handler that sets Cancel on the arguments keeps the old selection, and no
        /// repaint or menu handling takes place.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged;

        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded;
        /// <summary>
        /// Each Raise helper is internal so that child controls can fire a view-level event with
        /// the view as sender. Each one does nothing when no handler is attached.
        /// </summary>
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e) { if (WellelinBeforeControlAdded != null) WellelinBeforeControlAdded(this, e); }

        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded;
        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e) { if (WellelinAfterControlAdded != null) WellelinAfterControlAdded(this, e); }

        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved;
        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e) { if (WellelinBeforeControlRemoved != null) WellelinBeforeControlRemoved(this, e); }

        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved;
        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e) { if (WellelinBeforeControlMoved != null) WellelinBeforeControlMoved(this, e); }

        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition;
        /// <summary>
        /// WellelinChangeControlPos raises this before every reorder or re-parent of an existing
        /// control. It passes the moving control, the intended parent and the intended index, and
        /// it stops when a handler cancels.
        /// </summary>
        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e) { if (WellelinBeforeControlChangedPosition != null) WellelinBeforeControlChangedPosition(this, e); }

        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked;
        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e) { if (WellelinControlDoubleClicked != null) WellelinControlDoubleClicked(this, e); }

        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp;
        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e) { if (WellelinControlRightMouseButtonUp != null) WellelinControlRightMouseButtonUp(this, e); }

        #endregion

        /// <summary>
        /// Only the left-side controls are repainted here, not every child. The style setters call
        /// this after invalidating the view itself.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl ctl in LeftControls)
            {
                ctl.Invalidate();
            }
        }

        WellelinOfficeThemeStyleEnum officeStyle;
        public WellelinOfficeThemeStyleEnum OfficeStyle
        {
            get { return officeStyle; }
            set
            {
                // Setting the same value again returns at once with no repaint. A real change
                // invalidates the view and each left control, so the panel fill, border and font
                // colors from the Get...FromCurrentOfficeStyle methods are drawn again.
                if (officeStyle == value)
                    return;
                officeStyle = value;
                Invalidate();
                InvalidateLeftControls();
            }
        }

        WellelinOfficeApplicationStyleEnum officeApplication;
        public WellelinOfficeApplicationStyleEnum OfficeApplication
        {
            get { return officeApplication; }
            set
            {
                // Works the same way as OfficeStyle. The first top border color and the mouse-over
                // border color both depend on this value, so the view and the left controls are
                // repainted after a change.
                if (officeApplication == value)
                    return;
                officeApplication = value;
                Invalidate();
                InvalidateLeftControls();
            }
        }

        bool updateControlsSizes;
        internal bool UpdateControlsSizes
        {
            get { return updateControlsSizes; }
            set
            {
                // Assigning the current value returns immediately. Tab
                // columns are resized only on the false-to-true transition.
                if (value == updateControlsSizes)
                    return;
                updateControlsSizes = value;
                // Only switching to true does work. Each WellelinTab among LeftControls gets its
                // columns resized, and other kinds of left control are skipped.
                if (updateControlsSizes)
                    foreach (WellelinControl item in LeftControls)
                    {
                        if (item is WellelinTab)
                        {
                            (item as WellelinTab).ResizeColums();
                        }
                    }
            }
        }

        /// <summary>
        /// BeginUpdate and EndUpdate form a pair around bulk changes. BeginUpdate only clears the
        /// flag. EndUpdate sets it, and the setter then resizes every tab's columns once. The field
        /// starts false, so the first EndUpdate always resizes, while a second EndUpdate with no
        /// BeginUpdate in between does nothing.
        /// </summary>
        public void BeginUpdate()
        {
            UpdateControlsSizes = false;
        }

        public void EndUpdate()
        {
            UpdateControlsSizes = true;
        }

        /// <summary>
        /// Acts as a reentry guard. WellelinChangeControlPos sets it around
        /// Tab.ReSetPrimaryItemsMinimumSize and skips that call while it is already set.
        /// </summary>
        internal bool ResetActivated;

        Rectangle leftPanelRectangle;
        /// <summary>
        /// Plain storage with no side effects. ResizeBaseRectangles and RePaintLeftPanel both
        /// overwrite it, and DragOverMoveEffect hit-tests the drop point against it when a tab or
        /// quick command button is dragged over the view.
        /// </summary>
        internal Rectangle LeftPanelRectangle
        {
            get
            {
                return leftPanelRectangle;
            }
            set
            {
                leftPanelRectangle = value;
            }
        }

        Rectangle rightPanelRectangle;
        internal Rectangle RightPanelRectangle
        {
            get
            {
                return rightPanelRectangle;
            }
            set
            {
                // Unlike the left rectangle, assigning this one does layout work. For each checked
                // WellelinTab in Controls, the columns are resized, both columns reset their
                // controls' widths, and the columns are resized again so the final column layout
                // is based on the reset widths. Layout is suspended around the whole pass.
                rightPanelRectangle = value;
                SuspendLayout();
                foreach (WellelinControl item in Controls)
                    if ((item is WellelinTab) && (item.Checked))
                    {
                        SuspendLayout();
                        (item as WellelinTab).ResizeColums();
                        (item as WellelinTab).FirstColumn.WellelinResetControlsWidth();
                        (item as WellelinTab).SecondColumn.WellelinResetControlsWidth();
                        (item as WellelinTab).ResizeColums();
                        ResumeLayout();
                    }
                ResumeLayout();
                   
            }
        }

        /// <summary>
        /// Holds the widest MinimumSize.Width among the visible LeftControls, as computed by
        /// RecalcLeftPanelWidth. It stays 0 until then, and also when nothing is visible, which
        /// gives the left panel rectangle zero width and skips its color fill.
        /// </summary>
        internal int LeftPanelWidth;
        /// <summary>
        /// Holds the menu to close when a later selection reports AllowedCloseMenuIfSelected. The
        /// SelectedControl setter clears it after closing that menu.
        /// </summary>
        internal WellelinControl LatestOpenedMenu;

        WellelinControl selectedControl;
        public WellelinControl SelectedControl
        {
            get { return selectedControl; }
            set
            {
                // Keeps the previous selection so it can be repainted and, in the case of tab to
                // tab, unchecked after the field changes. Assigning the current selection again
                // does nothing.
                WellelinControl tmpControl = selectedControl;
                if (tmpControl != value)
                {
                    // The argument object is built only when a handler is attached. ControlType
                    // names the column or group part being selected: selecting a
                    // WellelinGroupTopItems passes "TopItems", and any type not listed passes an
                    // empty string.
                    if (WellelinBeforeSelectedChanged != null)
                    {
                        string ControlType = "";
                        if (value is WellelinFirstColumn)
                        {
                            WellelinTab ParentTab = (value as WellelinFirstColumn).ParentWellelinTab;
                            ControlType = "FirstColumn";
                        }
                        else if (value is WellelinSecondColumn)
                        {
                            WellelinTab ParentTab = (value as WellelinSecondColumn).ParentWellelinTab;
                            ControlType = "SecondColumn";
                        }
                        else if (value is WellelinGroupTopItems)
                        {
                            WellelinGroup ParentGroup = (value as WellelinGroupTopItems).ParentWellelinGroup;
                            ControlType = "TopItems";
                        }
                        else if (value is WellelinGroupPrimaryItem)
                        {
                            WellelinGroup ParentGroup = (value as WellelinGroupPrimaryItem).ParentWellelinGroup;
                            ControlType = "PrimaryItem";
                        }
                        else if (value is WellelinGroupBottomItems)
                        {
                            WellelinGroup ParentGroup = (value as WellelinGroupBottomItems).ParentWellelinGroup;
                            ControlType = "BottomItems";
                        }

                        WellelinBeforeSelectedChangedEventArgs e = new WellelinBeforeSelectedChangedEventArgs(value, ControlType);
                        WellelinBeforeSelectedChanged(this, e);

                        if (e.Cancel)
                            return;
                    }

                    // The new value is stored only after the event passed without Cancel, so a
                    // canceled change leaves both the field and the old control's appearance as
                    // they were.
                    selectedControl = value;
                    if (tmpControl != null)
                        tmpControl.Invalidate();
                    // Controls that allow a checked state get Checked set to true. The checkbox
                    // and toggle types are only repainted, so selecting them does not change their
                    // checked value.
                    if (selectedControl.CheckedStateAllowed)
                    {
                        if (!(selectedControl is WellelinCheckBox) && !(selectedControl is WellelinMenuCheckBox) &&
                            !(selectedControl is WellelinMenuToggleButton))
                            selectedControl.Checked = true;
                        else
                            selectedControl.Invalidate();
                        // When one tab replaces another of exactly the same runtime type, the old
                        // tab is unchecked. For example, if tab A is selected and checked and tab
                        // B is then selected, B becomes checked and A is unchecked, leaving one
                        // checked tab.
                        if ((selectedControl is WellelinTab) && (tmpControl != null) && (tmpControl.GetType() == selectedControl.GetType()) && tmpControl.Checked)
                            tmpControl.Checked = false;
                    }
                    else
                        selectedControl.Invalidate();

                    // An open menu is closed only when the new selection allows it.
                    // LatestOpenedMenu is then cleared, so that menu is closed once and not again.
                    if (LatestOpenedMenu != null)
                        if (selectedControl.AllowedCloseMenuIfSelected)
                        {
                            LatestOpenedMenu.CloseMenu();
                            LatestOpenedMenu = null;
                        }

                    // For a menu item type, the nearest ancestor that is a WellelinPrimaryMenu is
                    // found, and that menu is opened down to the selection so the item becomes
                    // visible. Nothing happens when there is no such ancestor.
                    if ((selectedControl is WellelinSubMenu) || (selectedControl is WellelinMenuButton) ||
                        (selectedControl is WellelinMenuGroup) || (selectedControl is WellelinMenuCheckBox) ||
                        (selectedControl is WellelinMenuToggleButton))
                    {
                        List<Type> ParentsList = new List<Type>();
                        ParentsList.Add(typeof(WellelinPrimaryMenu));
                        WellelinControl Ctl = WellelinService.GetFirstIncludeParentType(selectedControl, ParentsList);
                        if (Ctl != null)
                            (Ctl as WellelinPrimaryMenu).OpenMenuToSelectedControl();
                    }
                    else if (selectedControl is WellelinItem)
                    {
                        // For a WellelinItem, the nearest combo box or drop-down ancestor is
                        // found, and its list is opened only if it is not already shown. This
                        // avoids opening an already visible list a second time.
                        List<Type> ParentsList = new List<Type>();
                        ParentsList.Add(typeof(WellelinComboBox));
                        ParentsList.Add(typeof(WellelinDropDown));
                        WellelinControl Ctl = WellelinService.GetFirstIncludeParentType(selectedControl, ParentsList);
                        if (Ctl != null)
                        {
                            if ((Ctl is WellelinDropDown) && !(Ctl as WellelinDropDown).ControlsList.IsMenuShown)
                                (Ctl as WellelinDropDown).OpenMenu();
                            if ((Ctl is WellelinComboBox) && !(Ctl as WellelinComboBox).ControlsList.IsMenuShown)
                                (Ctl as WellelinComboBox).OpenMenu();
                        }
                    }
                }
            }
        }

        internal WellelinCustomContextMenu CustomContextMenu;
        internal WellelinControl LastCheckedLeftControl;
        /// <summary>
        /// Read by DragOverMoveEffect. While it is true, a preview line is drawn at the candidate
        /// drop position during a drag.
        /// </summary>
        public bool EnableDragAndDropPreviewLine = true;
        public bool EnableDragAndDrop;
        public bool EnableDPIScaling = true;
        public bool EnableCustomContextMenu;
        internal WellelinDragDropLine DragDropLine;

        /// <summary>
        /// Disposes the context menu and the drag-and-drop line that the constructor created, and
        /// nulls them so a second Dispose skips them. Any exception there is swallowed so
        /// base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (CustomContextMenu != null)
                {
                    CustomContextMenu.Dispose();
                    CustomContextMenu = null;
                }
                if (DragDropLine != null)
                {
                    DragDropLine.Dispose();
                    DragDropLine = null;
                }
            }
            catch
            { }

            base.Dispose(disposing);
        }

        internal int OccupiedID = int.MinValue;

        public WellelinView()
        {
            // The helper objects are created before anything else because Dispose releases them.
            // The style setters then run their usual change checks and repaint. Setting
            // TopControlsInterspace to 5 places the first left control 5 pixels below the top of
            // the display area in RecalcLeftPanelWidth.
            CustomContextMenu = new WellelinCustomContextMenu(this);
            DragDropLine = new WellelinDragDropLine(this);
            OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;
            // ParentWellelinView points at the view itself, so that code shared with child controls
            // can reach the root the same way.
            ParentWellelinView = this;
            IsDragAndDropAllowed = false;
            ParentWellelinView = this;
            AutoScroll = true;
            TopControlsInterspace = 5;
            // Computes the initial panel rectangles. At this point LeftPanelWidth is 0, so the
            // left rectangle has zero width and the right rectangle covers almost the whole
            // display area.
            ResizeBaseRectangles();
        }

        /// <summary>
        /// The view returns at once here, so no default drag-and-drop lists are filled for it.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            // it's not required in WellelinView
            return;
        }

        internal void ResizeBaseRectangles()
        {
            // Derives both panels from DisplayRectangle. For example, a display rectangle of
            // (0,0,400,300) with LeftPanelWidth 120 gives a left rectangle of (1,2,120,296) and a
            // right rectangle of (120,2,278,296). Assigning the right rectangle also triggers the
            // tab column resize in its setter.
            LeftPanelRectangle = new Rectangle(DisplayRectangle.Left + 1, DisplayRectangle.Top + 2, LeftPanelWidth, DisplayRectangle.Height - 4);
            RightPanelRectangle = new Rectangle(DisplayRectangle.Left + LeftPanelRectangle.Width,
                                                LeftPanelRectangle.Top,
                                                DisplayRectangle.Width - LeftPanelWidth - 2, LeftPanelRectangle.Height);
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            // The whole control is invalidated before scrolling because the panel is drawn from
            // DisplayRectangle, which moves with the scroll position. Repainting only the newly
            // exposed strip would leave the panel and border drawn at their old position.
            Invalidate();
            base.OnScroll(se);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The mouse wheel also scrolls the view, so it gets the same full repaint as OnScroll.
            Invalidate();
            base.OnMouseWheel(e);
        }

        internal Color GetMainColorFromCurrentOfficeStyle()
        {
            // Black and Silver have their own fill colors. Every other OfficeStyle value falls
            // through to the last return.
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                return Color.FromArgb(107, 107, 107);
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Silver)
                return Color.FromArgb(247, 248, 250);
            
            return Color.FromArgb(226, 236, 248);
        }

        internal Color GetBorderColorFromCurrentOfficeStyle()
        {
            // Gives the border color for the right edge line of the left panel. Black and Silver
            // have their own values, and every other style uses the fallback.
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                return Color.FromArgb(80, 80, 80);
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Silver)
                return Color.FromArgb(217, 218, 219);
            
            return Color.FromArgb(187, 205, 233);
        }

        internal Color GetFontColorFromCurrentOfficeStyle()
        {
            // Text is white only under the Black style and black under every other style.
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                return Color.White;
            
            return Color.Black;
        }

        internal int GetApacityValueForMouseOver()
        {
            // Returns 70 for Black and 20 for every other style. The Silver branch returns the
            // same value as the fallback.
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                return 70;
            if (OfficeStyle == WellelinOfficeThemeStyleEnum.Silver)
                return 20;

            return 20;
        }

        internal Color GetFirstTopBorderColorFromCurrentOfficeApp()
        {
            // Picks one color for each listed OfficeApplication value. Any value not listed
            // returns the same color as the first branch. RePaintLeftPanel uses this as the start
            // of the top border gradient.
            if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
                return Color.FromArgb(58, 117, 218);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
                return Color.FromArgb(255, 213, 23);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
                return Color.FromArgb(67, 163, 73);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
                return Color.FromArgb(240, 115, 26);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
                return Color.FromArgb(219, 43, 119);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
                return Color.FromArgb(30, 148, 148);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
                return Color.FromArgb(146, 58, 207);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
                return Color.FromArgb(186, 56, 182);
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
                return Color.FromArgb(122, 172, 52);
            
            return Color.FromArgb(58, 117, 218);
        }

        internal Color GetSecondTopBorderColorFromCurrentOfficeApp()
        {
            // Returns the same color whatever the style or application. It is the end color of the
            // horizontal top border gradient.
            return Color.FromArgb(254, 253, 249);
        }

        internal Color GetMouseOverBorederColorFromCurrentOfficeStyle()
        {
            // Chooses first by OfficeApplication and then by whether OfficeStyle is Black. Silver
            // and every other style share the non-Black color. An application value that matches
            // no branch gets the non-Black color of the first branch.
            if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Word)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(73, 145, 245);
                
                return Color.FromArgb(82, 125, 224);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Outlook)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(218, 180, 45);
                
                return Color.FromArgb(246, 159, 21);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Excel)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(51, 166, 49);
                
                return Color.FromArgb(50, 173, 21);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.PowerPoint)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(217, 91, 46);
                
                return Color.FromArgb(245, 114, 49);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Access)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(204, 67, 99);
                
                return Color.FromArgb(222, 64, 119);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Publisher)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(48, 166, 148);
                
                return Color.FromArgb(50, 201, 184);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.InfoPath)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(187, 90, 255);
                
                return Color.FromArgb(162, 81, 221);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.OneNote)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(204, 69, 193);
                
                return Color.FromArgb(197, 70, 194);
            }
            else if (OfficeApplication == WellelinOfficeApplicationStyleEnum.Project)
            {
                if (OfficeStyle == WellelinOfficeThemeStyleEnum.Black)
                    return Color.FromArgb(121, 173, 47);
                
                return Color.FromArgb(115, 177, 29);
            }
            
            return Color.FromArgb(82, 125, 224);

        }

        /// <summary>
        /// Paints in a fixed order, with each layer over the previous one: a white fill over the
        /// display area, the left panel color fill, a 10-pixel gradient inside the panel's right
        /// edge, a one-pixel border line from y = 0 to the bottom, and, only when the view is not
        /// the selection, a 3-pixel top border gradient.
        /// </summary>
        void RePaintLeftPanel(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            
            Rectangle newBounds = DisplayRectangle;

            // LeftPanelRectangle is rebuilt on every paint. When the view itself is selected, the
            // panel starts one pixel higher and is one pixel taller: with a display height of 300,
            // that gives top 2 and height 297 when unselected, against top 1 and height 298 when
            // selected.
            if (SelectedControl != this)
                LeftPanelRectangle = new Rectangle(DisplayRectangle.Left + 1, DisplayRectangle.Top + 2, LeftPanelWidth, DisplayRectangle.Height - 3);
            else
                LeftPanelRectangle = new Rectangle(DisplayRectangle.Left + 1, DisplayRectangle.Top + 1, LeftPanelWidth, DisplayRectangle.Height - 2);

            // Background
            SolidBrush InnerBrush = new SolidBrush(Color.White);
            g.FillRectangle(InnerBrush, DisplayRectangle);

            // Left panel color
            if (LeftPanelRectangle.Width != 0)
            {
                // The white brush is disposed before being replaced, so each brush this method
                // creates is disposed exactly once by the end of the method.
                InnerBrush.Dispose();
                InnerBrush = new SolidBrush(GetMainColorFromCurrentOfficeStyle());
                g.FillRectangle(InnerBrush, LeftPanelRectangle);
            }

            // Left border and shadow to Left
            Rectangle ShadowRectangle = new Rectangle(
                LeftPanelRectangle.Right - 10, LeftPanelRectangle.Top, 10, LeftPanelRectangle.Height);
            // The gradient runs from fully transparent white to black with alpha 15 out of 255,
            // about 6 percent, across the last 10 pixels of the panel. When LeftPanelWidth is 0,
            // the strip lies left of the display area.
            System.Drawing.Drawing2D.LinearGradientBrush LGB4 =
            new System.Drawing.Drawing2D.LinearGradientBrush(ShadowRectangle, Color.FromArgb(0, 255, 255, 255),
                Color.FromArgb(15, 0, 0, 0), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
            g.FillRectangle(LGB4, ShadowRectangle);
            Pen DefaultBoderPen = new Pen(GetBorderColorFromCurrentOfficeStyle(), 1);
            g.DrawLine(DefaultBoderPen, LeftPanelRectangle.Right - 1, 0, LeftPanelRectangle.Right - 1, newBounds.Bottom); 

            // Top border
            if (SelectedControl != this)
            {
                System.Drawing.Drawing2D.LinearGradientBrush LGB =
                    new System.Drawing.Drawing2D.LinearGradientBrush(newBounds, GetFirstTopBorderColorFromCurrentOfficeApp(), GetSecondTopBorderColorFromCurrentOfficeApp(),
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                DefaultBoderPen.Dispose();
                // The one-pixel border pen is disposed and replaced by a 3-pixel pen that paints
                // with the gradient brush. The brush is disposed right after drawing, and the pen
                // is disposed at the end.
                DefaultBoderPen = new Pen(LGB, 3);
                g.DrawLine(DefaultBoderPen, 1, DisplayRectangle.Top, newBounds.Right, DisplayRectangle.Top);
                LGB.Dispose();
            } 

            LGB4.Dispose();
            DefaultBoderPen.Dispose();
            InnerBrush.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The panel is drawn before base.OnPaint, so anything drawn by Paint event handlers
            // appears on top of it.
            RePaintLeftPanel(e);
            base.OnPaint(e);
        }

        /// <summary>
        /// Runs in phases. First each left control sets its minimum size and then its size. The
        /// panel width becomes the largest minimum width among visible controls. Visible controls
        /// are then stacked top to bottom at that width. Finally the changed area is repainted and
        /// the base rectangles are recomputed.
        /// </summary>
        internal void RecalcLeftPanelWidth()
        {
            bool bResetWidth = false;
            bool bResetPositions = false;
            // With exactly one left control, a full repaint is forced even if the width did not
            // change.
            if (LeftControls.Count == 1)
                bResetWidth = true;
            int newLeftWidthValue = 0;
            foreach (WellelinControl ctl in LeftControls)
                ctl.SetControlMinimumSize();
            foreach (WellelinControl ctl in LeftControls)
            {
                ctl.SetControlSize();
            }

            foreach (Control ctrl in LeftControls)
            {
                if (ctrl.Visible)
                {
                    if (ctrl.MinimumSize.Width > newLeftWidthValue)
                        newLeftWidthValue = ctrl.MinimumSize.Width;
                }
            }
            
            if (LeftPanelWidth != newLeftWidthValue)
            {
                LeftPanelWidth = newLeftWidthValue;
                bResetWidth = true;
            }
            //Recalc visibles
            SuspendLayout();
            // Stacking starts TopControlsInterspace below the display top. A quick command button
            // gets one extra pixel above it and a two-pixel gap below it, and other controls get
            // one pixel below. For example, with a start of 5, a 30-pixel tab spans 5 to 35, and a
            // following 20-pixel button starts at 37 and puts the next control at 59.
            int nextTopValue = DisplayRectangle.Y + TopControlsInterspace;
            foreach (WellelinControl ctl in LeftControls)
            {
                // Hidden controls keep their position and size and take no vertical space, so a
                // control shown later is placed at the next recalculation.
                if (ctl.Visible)
                {
                    int oldtop = ctl.Top;
                    if (ctl.Width != LeftPanelWidth)
                        ctl.Width = LeftPanelWidth;
                    int ind = LeftControls.IndexOf(ctl);
                    if(ctl is WellelinFastCommandButton)
                        nextTopValue = nextTopValue + 1;
                    ctl.Top = nextTopValue;
                    if (ctl is WellelinFastCommandButton)
                        nextTopValue = ctl.Bottom + 2;
                    else
                        nextTopValue = ctl.Bottom + 1;

                    // A change in any control's top is noted so that the controls are repainted
                    // even when the width stayed the same.
                    if (oldtop != ctl.Top)
                        bResetPositions = true;

                    ctl.Left = DisplayRectangle.X + 1;
                }
            }
            ResumeLayout();

            // A width change invalidates the panel area and every visible left control. A change
            // of position only refreshes the controls. The second check keeps them from being
            // refreshed twice.
            if (bResetWidth)
            {
                Invalidate(LeftPanelRectangle);
                RefreshLeftControls();
            }
            if (bResetPositions && !bResetWidth)
                RefreshLeftControls();

            // This runs last so the rectangles use the LeftPanelWidth just computed, and so the
            // right panel setter resizes the checked tabs' columns.
            ResizeBaseRectangles();
        }

        /// <summary>
        /// Clears LastCheckedLeftControl and sets Checked to false on each left control, whether or
        /// not it is visible.
        /// </summary>
        internal void UncheckAll()
        {
            LastCheckedLeftControl = null;
            foreach (WellelinControl ctl in LeftControls)
            {
                ctl.Checked = false;
            }
        }

        /// <summary>
        /// Only visible left controls are invalidated. Hidden ones are left alone.
        /// </summary>
        internal void RefreshLeftControls()
        {
            SuspendLayout();
                foreach (Control ctl in LeftControls)
                    if (ctl.Visible)
                        ctl.Invalidate();
            ResumeLayout();
        }

        /// <summary>
        /// Stores the last size handled in OnSizeChanged, so events that report an unchanged size
        /// cause no layout work.
        /// </summary>
        int LatestWidth, LatestHeight;
        protected override void OnSizeChanged(EventArgs e)
        {
            if ((LatestWidth != Width) || (LatestHeight != Height))
            {
                // A zero width is skipped without storing the size, so the next nonzero size
                // always triggers a recalculation. After the panel width is recalculated, each
                // checked tab's first column resizes the heights of its children.
                if (Width != 0)
                {
                    RecalcLeftPanelWidth();
                    LatestWidth = Width;
                    LatestHeight = Height;
                    foreach (WellelinControl item in LeftControls)
                    {
                        if (item is WellelinTab && item.Checked)
                            (item as WellelinTab).FirstColumn.ResizeHeightChildControls();
                    }
                }
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Set once the first WellelinTab has been checked when the view is first shown. If no tab
        /// exists at that time, the flag stays false and the check runs again on later visibility
        /// changes.
        /// </summary>
        bool firstCheck = false;
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // On the first visible change with a tab present, only the first WellelinTab in
            // LeftControls order is checked, and then the loop stops.
            if (Visible && !firstCheck)
                if (LeftControls.Count > 0)
                    foreach (WellelinControl item in LeftControls)
                        if (item is WellelinTab)
                        {
                            item.Checked = true;
                            firstCheck = true;
                            break;
                        }
        }

        // Add a Tab-Type Control to WellelinDesignPanel
        public WellelinControl AddWellelinTab(String NewCaption)
        {
            // New tabs are also listed in AddedControls, which marks them as not yet placed for
            // WellelinChangeControlPos. Quick command buttons are not listed there.
            WellelinTab NewControl = new WellelinTab(ParentWellelinView);
            // Adds the control to Controls for display and to LeftControls for ordering.
            // RecalcLeftPanelWidth stacks controls in LeftControls order, so new tabs go below
            // existing left controls. The caption is set after the control is attached.
            Controls.Add(NewControl);
            LeftControls.Add(NewControl);
            ParentWellelinView.AddedControls.Add(NewControl);
            NewControl.Caption = NewCaption;
            ParentWellelinView.ResizeBaseRectangles();
            Invalidate();
            return NewControl;
        }
        // Add a FastCommand-Type Control to WellelinDesignPanel
        public WellelinControl AddWellelinFastCommandButton(String NewCaption)
        {
            // Works like AddWellelinTab but leaves the button out of AddedControls, so
            // WellelinChangeControlPos never takes its first-placement branch for it.
            WellelinFastCommandButton NewControl = new WellelinFastCommandButton(ParentWellelinView);
            Controls.Add(NewControl);
            LeftControls.Add(NewControl);
            NewControl.Caption = NewCaption;
            ParentWellelinView.ResizeBaseRectangles();
            Invalidate();
            return NewControl;
        }

        /* Try to get a control data from IDataObject */
        internal WellelinControl GetDraggedControlFromData(DragEventArgs drgevent)
        {
            // Each name is tried as a clipboard format prefixed with the namespace, so a drag only
            // matches when its data was stored under that full type name.
            String[] WellelinDataType = new String[]{
                    "WellelinCheckBox",
                    "WellelinComboBox",
                    "WellelinDropDown",
                    "WellelinEditBox",
                    "WellelinFastCommandButton",
                    "WellelinGroup",
                    "WellelinGroupBox",
                    "WellelinGroupButton",
                    "WellelinHyperlink",
                    "WellelinImageControl",
                    "WellelinLabelControl",
                    "WellelinLayoutContainer",
                    "WellelinPrimaryMenu",
                    "WellelinRadioGroup",
                    "WellelinRadioGroupItem",
                    "WellelinRegularButton",
                    "WellelinTab",
                    "WellelinTaskFormGroup",
                    "WellelinTaskFormGroupCategory",
                    "WellelinTaskFormGroupTask",
                    "WellelinTaskGroup",
                    "WellelinTaskGroupCategory",
                    "WellelinTaskGroupTask",
                    "WellelinMenuGroup",
                    "WellelinMenuButton",
                    "WellelinMenuCheckBox",
                    "WellelinMenuToggleButton",
                    "WellelinSubMenu",
                    "WellelinItem"};

            WellelinControl Ctl = null;

            // The type names are tried in array order and the first format that yields a
            // WellelinControl wins. The result is null when none of them match.
            foreach (string item in WellelinDataType)
            {
                Ctl = drgevent.Data.GetData(@"ObroVik.Design.WellelinDesigner." + item) as WellelinControl;
                if (Ctl != null)
                    break;
            }

            return Ctl;
        }

        /* Define costs for move/copy control */
        internal DragDropEffects DragOverMoveEffect(WellelinControl OverControl, DragEventArgs drgevent)
        {
            // Only drags whose format list IsWellelinDataType accepts are considered. Every other
            // drag returns None without touching the preview line.
            if (WellelinService.IsWellelinDataType(drgevent.Data.GetFormats()))
            {
                WellelinControl Ctl = GetDraggedControlFromData(drgevent);
                // A control cannot be dropped on itself.
                if (Ctl == OverControl)
                    return DragDropEffects.None;

                // The drop is also refused when the target sits inside one of the dragged
                // control's allowed parent types and GetPreviousControlIncludeParentType returns
                // the dragged control itself for that target.
                if ((WellelinService.IsIncludeParentType(OverControl, Ctl.DragAndDropParents)) &&
                    (WellelinService.GetPreviousControlIncludeParentType(OverControl, Ctl.DragAndDropParents) == Ctl))
                    return DragDropEffects.None;


                if (Ctl != null)
                {
                    // Tabs and quick command buttons may only be dropped on another tab or button,
                    // or on the view when the screen drop point, converted to client coordinates,
                    // lies inside the left panel rectangle. Their preview line always uses the
                    // view as its container.
                    if ((Ctl is WellelinTab) || (Ctl is WellelinFastCommandButton))
                    {
                        if (OverControl is WellelinView)
                        {
                            if (!ParentWellelinView.LeftPanelRectangle.Contains(
                                PointToClient(new Point(drgevent.X, drgevent.Y))))
                                return DragDropEffects.None;
                        }
                        else if ((!(OverControl is WellelinTab)) && (!(OverControl is WellelinFastCommandButton)))
                            return DragDropEffects.None;
                        if (ParentWellelinView.EnableDragAndDropPreviewLine)
                            ParentWellelinView.DragDropLine.ShowInPoint(OverControl, ParentWellelinView,
                                                                     new Point(drgevent.X, drgevent.Y));
                        return DragDropEffects.Move;
                    }
                }
                if (Ctl != null)
                {
                    /* Check Ctl-Control on OverControl-Control parent restrictions */
                    if ((OverControl is WellelinFirstColumn) && ((Ctl is WellelinTaskGroup) || (Ctl is WellelinGroup)))
                        if (OverControl.LeftControls.Count == 1)
                            if (OverControl.LeftControls[0] is WellelinTaskFormGroup)
                                    return DragDropEffects.None;                       


                    // Forbidden parents are checked in both directions: the dragged control may
                    // not sit under any of the target's forbidden parent types, and the target may
                    // not sit under any of the dragged control's.
                    if (WellelinService.IsIncludeParentType(Ctl, OverControl.DragAndDropForbiddenParents) ||
                        WellelinService.IsIncludeParentType(OverControl, Ctl.DragAndDropForbiddenParents))
                        return DragDropEffects.None;


                    // The shuffle case covers a target whose type the dragged control may be
                    // reordered against. For two menu groups, the drop is refused when either one
                    // contains the other, which would otherwise nest a group inside itself.
                    if (Ctl.DragAndDropShuffles.Contains(OverControl.GetType()))
                    {
                        if ((OverControl is WellelinMenuGroup) && (Ctl is WellelinMenuGroup))
                        {
                            if ((OverControl as WellelinMenuGroup).IsIncludeParent(Ctl) || (Ctl as WellelinMenuGroup).IsIncludeParent(OverControl))
                                return DragDropEffects.None;
                        }
                        if ((OverControl is WellelinSubMenu) || (Ctl is WellelinSubMenu))
                        {
                            // When a submenu is involved, the drop is refused if the target
                            // submenu contains the dragged control's parent group, or if the
                            // dragged submenu contains the target's parent group.
                            WellelinMenuGroup Group = Ctl.Parent as WellelinMenuGroup;
                            if (Group != null)
                            {
                                if ((OverControl is WellelinSubMenu) && (OverControl as WellelinSubMenu).IsIncludeParent(Group))
                                    return DragDropEffects.None;
                            }
                            Group = OverControl.Parent as WellelinMenuGroup;
                            if (Group != null)
                            {
                                if ((Ctl is WellelinSubMenu) && (Ctl as WellelinSubMenu).IsIncludeParent(Group))
                                    return DragDropEffects.None;
                            }
                        }
                    }
                    else if (Ctl.DragAndDropParents.Contains(OverControl.GetType()))
                    {
                        // For a direct drop into an allowed parent type, a menu group is refused
                        // when it and the nearest menu group ancestor of the target contain each
                        // other, or when it contains the target primary menu item list.
                        if (Ctl is WellelinMenuGroup)
                        {
                            List<Type> ParentsList = new List<Type>();
                            ParentsList.Add(typeof(WellelinMenuGroup));
                            WellelinMenuGroup Group = WellelinService.GetFirstIncludeParentType(OverControl, ParentsList) as WellelinMenuGroup;
                            if (Group != null)
                            {
                                if (Group.IsIncludeParent(Ctl) || (Ctl as WellelinMenuGroup).IsIncludeParent(Group))
                                    return DragDropEffects.None;
                            }
                            if ((OverControl is WellelinPrimaryMenuItems) && (Ctl as WellelinMenuGroup).IsIncludeParent(OverControl))
                                return DragDropEffects.None;

                        }
                        if (Ctl is WellelinSubMenu)
                        {
                            List<Type> ParentsList = new List<Type>();
                            ParentsList.Add(typeof(WellelinMenuGroup));
                            WellelinMenuGroup Group = WellelinService.GetFirstIncludeParentType(OverControl, ParentsList) as WellelinMenuGroup;
                            if (Group != null)
                            {
                                if ((Ctl as WellelinSubMenu).IsIncludeParent(Group))
                                    return DragDropEffects.None;
                            }
                        }
                    }
                    else if (WellelinService.IsIncludeParentType(OverControl, Ctl.DragAndDropParents))
                    {
                        // For a target that only lies somewhere inside an allowed parent, the
                        // nearest menu group is searched from the target, falling back to its
                        // direct parent. The drop is refused when that group contains the dragged
                        // control, or when a dragged menu group contains that group.
                        List<Type> ParentsList = new List<Type>();
                        ParentsList.Add(typeof(WellelinMenuGroup));
                        WellelinMenuGroup Group = WellelinService.GetFirstIncludeParentType(OverControl, ParentsList) as WellelinMenuGroup;
                        if (Group == null)
                            if (OverControl.Parent is WellelinMenuGroup)
                                Group = OverControl.Parent as WellelinMenuGroup;
                        
                        if (Group != null)
                        {
                            if (Group.IsIncludeParent(Ctl))
                                return DragDropEffects.None;
                            if ((Ctl is WellelinMenuGroup) && (Ctl as WellelinMenuGroup).IsIncludeParent(Group))
                                return DragDropEffects.None;
                        }

                    }
                    else
                        return DragDropEffects.None;
                }
                else
                    return DragDropEffects.None;

                /* PREVIEW LINE */
                if (ParentWellelinView != null)
                    if (ParentWellelinView.EnableDragAndDropPreviewLine)
                    {
                        // The preview container depends on the accepted case. In a shuffle it is
                        // the target's parent. In a direct parent drop it is the target itself. In
                        // a nested drop it is the nearest allowed ancestor, with the line placed
                        // at the previous control found in it.
                        if (Ctl.DragAndDropShuffles.Contains(OverControl.GetType()))
                        {
                            ParentWellelinView.DragDropLine.ShowInPoint(OverControl, OverControl.Parent as WellelinControl, new Point(drgevent.X, drgevent.Y));
                        }
                        else if (Ctl.DragAndDropParents.Contains(OverControl.GetType()))
                        {
                            ParentWellelinView.DragDropLine.ShowInPoint(OverControl, OverControl, new Point(drgevent.X, drgevent.Y));
                        }
                        else if (WellelinService.IsIncludeParentType(OverControl, Ctl.DragAndDropParents))
                        {
                            WellelinControl ControlFromType = WellelinService.GetFirstIncludeParentType(OverControl, Ctl.DragAndDropParents);
                            WellelinControl PreviousControlFromType = WellelinService.GetPreviousControlIncludeParentType(OverControl, Ctl.DragAndDropParents);
                            ParentWellelinView.DragDropLine.ShowInPoint(PreviousControlFromType, ControlFromType, new Point(drgevent.X, drgevent.Y));
                        }
                    }

                // Reaching this return means every check above passed, so the drop is reported as
                // a move.
                return DragDropEffects.Move;

            }
            else
                return DragDropEffects.None;
        }

        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            // All work runs inside try, catch and finally. Exceptions are swallowed, and the
            // finally block always resumes the layout suspended at the start, including after the
            // early returns.
            try
            {
                SuspendLayout();

                // Without a target, the method does nothing.
                if (NewControl == null) return;

                // Handles a control still listed in AddedControls, which has never been placed. A
                // primary item dropped on a slot that already holds one returns here and stays in
                // AddedControls.
                if ((ParentWellelinView != null) && (ParentWellelinView.AddedControls.Contains(ChangedControl)))
                {
                    if (((ChangedControl is WellelinPrimaryMenu) || (ChangedControl is WellelinRegularButton)) &&
                        ((NewControl as WellelinGroupPrimaryItem).PrimaryItem != null))
                        return;
                    // The control leaves AddedControls before it is attached, so a later move of
                    // it takes the reorder branches below.
                    ParentWellelinView.AddedControls.Remove(ChangedControl);
                    NewControl.Controls.Add(ChangedControl);


                    // Container types whose items live in a separate ControlsList get the control
                    // in that list's Controls and LeftControls. Any other target gets it directly
                    // in its own lists.
                    if ((ChangedControl is WellelinPrimaryMenu) || (ChangedControl is WellelinRegularButton))
                    {
                        if ((NewControl as WellelinGroupPrimaryItem).PrimaryItem != null)
                            return;

                        NewControl.Controls.Add(ChangedControl);
                        (NewControl as WellelinGroupPrimaryItem).PrimaryItem = ChangedControl;
                    }
                    else if (NewControl is WellelinTaskFormGroupTask)
                    {
                        (NewControl as WellelinTaskFormGroupTask).ControlsList.Controls.Add(ChangedControl);
                        (NewControl as WellelinTaskFormGroupTask).ControlsList.LeftControls.Add(ChangedControl);
                    }
                    else if (NewControl is WellelinPrimaryMenu)
                    {
                        (NewControl as WellelinPrimaryMenu).ControlsList.Controls.Add(ChangedControl);
                        (NewControl as WellelinPrimaryMenu).ControlsList.LeftControls.Add(ChangedControl);
                    }
                    else if (NewControl is WellelinSubMenu)
                    {
                        (NewControl as WellelinSubMenu).ControlsList.Controls.Add(ChangedControl);
                        (NewControl as WellelinSubMenu).ControlsList.LeftControls.Add(ChangedControl);
                    }
                    else if (NewControl is WellelinComboBox)
                    {
                        (NewControl as WellelinComboBox).ControlsList.Controls.Add(ChangedControl);
                        (NewControl as WellelinComboBox).ControlsList.LeftControls.Add(ChangedControl);
                    }
                    else if (NewControl is WellelinDropDown)
                    {
                        (NewControl as WellelinDropDown).ControlsList.Controls.Add(ChangedControl);
                        (NewControl as WellelinDropDown).ControlsList.LeftControls.Add(ChangedControl);
                    }
                    else
                    {
                        NewControl.Controls.Add(ChangedControl);
                        NewControl.LeftControls.Add(ChangedControl);
                    }

                    // Each placed type then gets its own parent links and geometry. A task form
                    // group is 223 pixels wide and its height is the first column height minus the
                    // title height minus 20. For a 500-pixel column with a 40-pixel title, that
                    // gives 223 by 440 at location (27, 58).
                    if (ChangedControl is WellelinTaskFormGroup)
                    {
                        (ChangedControl as WellelinTaskFormGroup).ParentWellelinFirstColumn = NewControl as WellelinFirstColumn;
                        ChangedControl.Size = new Size(223,(ChangedControl as WellelinTaskFormGroup).ParentWellelinFirstColumn.Height - (ChangedControl as WellelinTaskFormGroup).ParentWellelinFirstColumn.GetTitleHeight() - 20);
                        ChangedControl.Location = new Point(27, 18 + (ChangedControl as WellelinTaskFormGroup).ParentWellelinFirstColumn.GetTitleHeight());
                    }
                    else if (ChangedControl is WellelinTaskFormGroupCategory)
                    {
                        (ChangedControl as WellelinTaskFormGroupCategory).ParentWellelinTaskFormGroup = NewControl as WellelinTaskFormGroup;
                        // A category fills its group's width less 2 pixels, is 35 pixels high and
                        // sits at left 0. A group 223 pixels wide gives a 221 by 35 category.
                        int newWidth = NewControl.Width - 2;
                        ChangedControl.Size = new Size(newWidth, 35);
                        ChangedControl.Left = 0;
                    }
                    else if (ChangedControl is WellelinTaskFormGroupTask)
                    {
                        (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinGroupCategory = NewControl as WellelinTaskFormGroupCategory;
                        (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup = (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinGroupCategory.ParentWellelinTaskFormGroup;
                        (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinFirstColumn = (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup.ParentWellelinFirstColumn;
                        (ChangedControl as WellelinTaskFormGroupTask).ControlsList.Location = new Point((ChangedControl as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup.Right + 25, (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup.Top);
                        (ChangedControl as WellelinTaskFormGroupTask).ControlsList.Width = 5;
                        (ChangedControl as WellelinTaskFormGroupTask).ControlsList.Height = (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup.DisplayRectangle.Height;
                        (ChangedControl as WellelinTaskFormGroupTask).ParentWellelinFirstColumn.Controls.Add((ChangedControl as WellelinTaskFormGroupTask).ControlsList);
                        // Before this point, a task resolves its form group and first column
                        // through its category. It places its ControlsList 25 pixels right of the
                        // form group at the group's top, 5 wide and as tall as the group's display
                        // area, and adds it to the first column. The task itself becomes 2 pixels
                        // narrower than before, and its height comes from the group's
                        // CurrentTaskSizes passed through GetSizeFromDpi.
                        int newWidth = ChangedControl.Width - 2;
                        ChangedControl.Size = new Size(newWidth, 
                            Convert.ToInt32(GetSizeFromDpi((int)(ChangedControl as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup.CurrentTaskSizes)));
                    }
                    else if (ChangedControl is WellelinTaskGroupCategory)
                    {
                        (ChangedControl as WellelinTaskGroupCategory).ParentWellelinTaskGroup = NewControl as WellelinTaskGroup;
                        int newWidth = NewControl.Width - 2;
                        ChangedControl.Size = new Size(newWidth, 35);
                        ChangedControl.Left = 0;
                    }
                    else if (ChangedControl is WellelinTaskGroupTask)
                    {
                        (ChangedControl as WellelinTaskGroupTask).ParentWellelinGroupCategory = NewControl as WellelinTaskGroupCategory;
                        (ChangedControl as WellelinTaskGroupTask).ParentWellelinTaskGroup = (ChangedControl as WellelinTaskGroupTask).ParentWellelinGroupCategory.ParentWellelinTaskGroup;
                        int newWidth = ChangedControl.Width - 2;
                        ChangedControl.Size = new Size(newWidth, 
                            Convert.ToInt32(GetSizeFromDpi((int)(ChangedControl as WellelinTaskGroupTask).ParentWellelinTaskGroup.CurrentTaskSizes)));
                    }
                    else if ((ChangedControl is WellelinRegularButton) || (ChangedControl is WellelinPrimaryMenu))
                    {
                        (NewControl as WellelinGroupPrimaryItem).PrimaryItem.Location = new Point(1, 1);
                        // A primary item is placed at (1,1) in its slot. The owning tab's primary
                        // item sizes are reset only when no reset is already running, because
                        // ResetActivated is held true during the call.
                        WellelinTab Tab = (NewControl as WellelinGroupPrimaryItem).GetParentTab();
                        if (Tab != null && !ParentWellelinView.ResetActivated)
                        {
                            ParentWellelinView.ResetActivated = true;
                            Tab.ReSetPrimaryItemsMinimumSize();
                            ParentWellelinView.ResetActivated = false;
                        }
                        NewControl.SetControlSize();
                    }
                    else if (ChangedControl is WellelinMenuGroup)
                    {
                        // A menu group sizes itself, and a primary menu or submenu target
                        // recalculates and repaints its ControlsList so the new group is laid out
                        // within it.
                        ChangedControl.SetControlSize();
                        if (NewControl is WellelinPrimaryMenu)
                        {
                            (NewControl as WellelinPrimaryMenu).ControlsList.WellelinRecalcControls();
                            (NewControl as WellelinPrimaryMenu).ControlsList.Invalidate();
                        }
                        else if (NewControl is WellelinSubMenu)
                        {
                            (NewControl as WellelinSubMenu).ControlsList.WellelinRecalcControls();
                            (NewControl as WellelinSubMenu).ControlsList.Invalidate();
                        }
                            
                    }
                    else if (ChangedControl is WellelinMenuButton)
                    {
                        (ChangedControl as WellelinMenuButton).ParentGroup = NewControl as WellelinMenuGroup;
                    }
                    else if (ChangedControl is WellelinMenuCheckBox)
                    {
                        (ChangedControl as WellelinMenuCheckBox).ParentGroup = NewControl as WellelinMenuGroup;
                    }
                    else if (ChangedControl is WellelinMenuToggleButton)
                    {
                        (ChangedControl as WellelinMenuToggleButton).ParentGroup = NewControl as WellelinMenuGroup;
                    }
                    else if (ChangedControl is WellelinSubMenu)
                    {
                        (ChangedControl as WellelinSubMenu).ParentGroup = NewControl as WellelinMenuGroup;
                    }

                    // Every first placement ends with a recalculation of the target. The view
                    // recalculates its left panel, and a menu group resets its item sizes. Minimum
                    // sizes and the control's own size are then refreshed.
                    NewControl.WellelinRecalcControls();
                    if (NewControl is WellelinView)
                        (NewControl as WellelinView).RecalcLeftPanelWidth();
                    else if (NewControl is WellelinMenuGroup)
                        (NewControl as WellelinMenuGroup).WellelinResetItemSizes();

                    NewControl.SetControlMinimumSize();
                    ChangedControl.SetControlMinimumSize();
                    if (ChangedControl is WellelinGroup)
                        WellelinRecalcControls();

                    ChangedControl.SetControlSize();
                }
                else
                {
                    // The shuffle branch runs only when the target's type is in the moving
                    // control's shuffle list and newIndex equals -555. Any other newIndex goes to
                    // the parent-based branch.
                    if ((ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType())) &&
                        (newIndex == -555))
                    {
                        /* Shuffle in one or different parents */
                        if (ChangedControl.Parent == NewControl.Parent)
                        {
                            // The parent may not be a WellelinControl, in which case both indices stay
                            // 0 and the list is left untouched.
                            WellelinControl ParentControl = NewControl.Parent as WellelinControl;
                            // Both indices are positions in the shared parent's LeftControls.
                            int index = 0;
                            int changedindex = 0;
                            if (ParentControl != null)
                            {
                                index = ParentControl.LeftControls.IndexOf(NewControl);
                                changedindex = ParentControl.LeftControls.IndexOf(ChangedControl);
                            }

                            /* WellelinBeforeControlChangedPosition event */
                            WellelinBeforeControlChangedPositionEventArgs BChangedPosEvent =
                                new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, ParentControl, index);
                            if (ParentWellelinView != null)
                                ParentWellelinView.RaiseWellelinBeforeControlChangedPosition(BChangedPosEvent);
                            if (BChangedPosEvent.Cancel)
                                return;

                            // After the moving control is removed, every later position shifts
                            // down by one, so the index is reduced to compensate. Moving A onto C
                            // in [A,B,C,D] gives [B,A,C,D], and moving D onto B gives [A,D,B,C].
                            // Either way, the control lands just before the target. The event
                            // receives the index from before this adjustment.
                            if (index > changedindex)
                                index--;



                            if (ParentControl != null)
                            {
                                ParentControl.LeftControls.RemoveAt(changedindex);
                                ParentControl.LeftControls.Insert(index, ChangedControl);
                                ParentControl.WellelinRecalcControls();
                                ParentControl.SetControlMinimumSize();
                                if (ParentControl is WellelinView)
                                    (ParentControl as WellelinView).RecalcLeftPanelWidth();
                            }
                        }
                        else
                        {
                            // With different parents, the control is inserted at the target's
                            // current index in the target's parent, just before the target, after
                            // being removed from its old parent's list. Both parents then
                            // recalculate, and menu group parents reset their item sizes.
                            WellelinControl ParentControlForNewControl = NewControl.Parent as WellelinControl;
                            WellelinControl ParentControlForChangedControl = ChangedControl.Parent as WellelinControl;
                            int index = 0;
                            if (ParentControlForNewControl != null)
                                index = ParentControlForNewControl.LeftControls.IndexOf(NewControl);
                            if (ParentControlForChangedControl != null)
                                ParentControlForChangedControl.LeftControls.IndexOf(ChangedControl);

                            /* WellelinBeforeControlChangedPosition event */
                            WellelinBeforeControlChangedPositionEventArgs BChangedPosEvent =
                                new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, ParentControlForNewControl, index);
                            if (ParentWellelinView != null)
                                ParentWellelinView.RaiseWellelinBeforeControlChangedPosition(BChangedPosEvent);
                            if (BChangedPosEvent.Cancel)
                                return;


                            if (ParentControlForChangedControl != null)
                                ParentControlForChangedControl.LeftControls.Remove(ChangedControl);
                            if (ParentControlForNewControl != null)
                            {
                                ChangedControl.Parent = ParentControlForNewControl;
                                ParentControlForNewControl.LeftControls.Insert(index, ChangedControl);
                                ParentControlForNewControl.WellelinRecalcControls();
                                ParentControlForNewControl.SetControlMinimumSize();
                            }
                            if (ParentControlForChangedControl != null)
                            {
                                ParentControlForChangedControl.WellelinRecalcControls();
                                ParentControlForChangedControl.SetControlMinimumSize();
                            }
                            ChangedControl.SetControlSize();
                            if ((ParentControlForNewControl != null) && ParentControlForNewControl is WellelinMenuGroup)
                                (ParentControlForNewControl as WellelinMenuGroup).WellelinResetItemSizes();
                            if ((ParentControlForChangedControl != null) && ParentControlForChangedControl is WellelinMenuGroup)
                                (ParentControlForChangedControl as WellelinMenuGroup).WellelinResetItemSizes();
                        }
                    }
                    else if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                    {
                        // Here newIndex acts as a mode switch. Any value other than -555 is an
                        // explicit insert index, and -555 means the index is computed from the
                        // drop point.
                        bool InPoint = ((newIndex != -555) ? true : false);

                        if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                        {
                            WellelinControl ParentControlForNewControl = NewControl;
                            WellelinControl ParentControlForChangedControl = ChangedControl.Parent as WellelinControl;

                            int index = 0;
                            if (InPoint)
                                index = newIndex;
                            else if (ParentControlForNewControl != null)
                            {
                                // The screen point is converted into the new parent's client
                                // coordinates. The index becomes one past the last control whose
                                // far edge, Right for a horizontal layout container and Bottom
                                // otherwise, lies before the point. The loop stops at the first
                                // control reaching past it. With bottoms of 30, 60 and 90 and a
                                // point at y = 45, the index is 1.
                                Point LocalPoint = ParentControlForNewControl.PointToClient(NewPoint);
                                index = 0;
                                foreach (WellelinControl ctrl in ParentControlForNewControl.LeftControls)
                                {
                                    if ((ParentControlForNewControl is WellelinLayoutContainer) && ((ParentControlForNewControl as WellelinLayoutContainer).ChildrenLayout ==
                                        ChildrenLayoutEnum.Horizontal))
                                    {
                                        if (ctrl.Right < LocalPoint.X)
                                            index = ParentControlForNewControl.LeftControls.IndexOf(ctrl) + 1;
                                        if (LocalPoint.X < ctrl.Right)
                                            break;
                                    }
                                    else
                                    {
                                        if (ctrl.Bottom < LocalPoint.Y)
                                            index = ParentControlForNewControl.LeftControls.IndexOf(ctrl) + 1;
                                        if (LocalPoint.Y < ctrl.Bottom)
                                            break;
                                    }
                                }
                            }

                            /* WellelinBeforeControlChangedPosition event */
                            WellelinBeforeControlChangedPositionEventArgs BChangedPosEvent =
                                new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, ParentControlForNewControl, index);
                            if (ParentWellelinView != null)
                                ParentWellelinView.RaiseWellelinBeforeControlChangedPosition(BChangedPosEvent);
                            if (BChangedPosEvent.Cancel)
                                return;

                            if (ParentControlForChangedControl != null)
                                ParentControlForChangedControl.LeftControls.Remove(ChangedControl);
                            
                            ChangedControl.Parent = ParentControlForNewControl;
                            if (ParentControlForNewControl != null)
                            {
                                // Removing the control from the same parent can shorten the list,
                                // so an index past the end is clamped to the count and Insert does
                                // not throw.
                                if (index > ParentControlForNewControl.LeftControls.Count)
                                    index = ParentControlForNewControl.LeftControls.Count;

                                ParentControlForNewControl.LeftControls.Insert(index, ChangedControl);
                                
                                // Controls that have a ParentOfficeMenuView set their minimum size
                                // before the parent recalculates, so the parent's layout uses it.
                                if (ChangedControl.ParentOfficeMenuView != null)
                                    ChangedControl.SetControlMinimumSize();

                                ParentControlForNewControl.WellelinRecalcControls();
                                ParentControlForNewControl.SetControlMinimumSize();
                            }
                            if (ParentControlForChangedControl != null)
                            {
                                ParentControlForChangedControl.WellelinRecalcControls();
                                ParentControlForChangedControl.SetControlMinimumSize();
                            }
                            // Moving any part of a task form group calls
                            // MoveAllTaskFormGroupTasksToParent for the new parent.
                            if (ChangedControl is WellelinTaskFormGroup || ChangedControl is WellelinTaskFormGroupCategory || ChangedControl is WellelinTaskFormGroupTask)
                                WellelinService.MoveAllTaskFormGroupTasksToParent(ChangedControl, ParentControlForNewControl);

                            ChangedControl.SetControlSize();
                            if (ParentControlForNewControl != null)
                                if (ParentControlForNewControl is WellelinView) 
                                    (ParentControlForNewControl as WellelinView).RecalcLeftPanelWidth();

                            if ((ParentControlForNewControl != null) && ParentControlForNewControl is WellelinMenuGroup)
                                (ParentControlForNewControl as WellelinMenuGroup).WellelinResetItemSizes();
                            if ((ParentControlForChangedControl != null) && ParentControlForChangedControl is WellelinMenuGroup)
                                (ParentControlForChangedControl as WellelinMenuGroup).WellelinResetItemSizes();

                        }
                        else
                        {
                            // For a target that only lies inside an allowed parent, explicit-index
                            // drops are ignored. Only point drops, where newIndex is -555, are
                            // placed.
                            if (InPoint)
                                return;
                            
                            WellelinControl FirstTypeControl = WellelinService.GetFirstIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                            WellelinControl ParentControlForChangedControl = ChangedControl.Parent as WellelinControl;
                            WellelinControl PreviousControlFromArrayForNewControl = WellelinService.GetPreviousControlIncludeParentType(NewControl, ChangedControl.DragAndDropParents);

                            // The insert index is the position, inside the nearest allowed
                            // ancestor, of the control GetPreviousControlIncludeParentType found.
                            // It stays 0 when either control is missing.
                            int index = 0;
                            if (FirstTypeControl != null && PreviousControlFromArrayForNewControl != null)
                                index = FirstTypeControl.LeftControls.IndexOf(PreviousControlFromArrayForNewControl);
                            int oldpos = 0;
                            if (ParentControlForChangedControl != null)
                                oldpos = ParentControlForChangedControl.LeftControls.IndexOf(ChangedControl);

                            /* WellelinBeforeControlChangedPosition event */
                            WellelinBeforeControlChangedPositionEventArgs BChangedPosEvent =
                                new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, FirstTypeControl, index);
                            if (ParentWellelinView != null)
                                ParentWellelinView.RaiseWellelinBeforeControlChangedPosition(BChangedPosEvent);
                            if (BChangedPosEvent.Cancel)
                                return;

                            if (ParentControlForChangedControl != null)
                                ParentControlForChangedControl.LeftControls.Remove(ChangedControl);

                            // The control is re-parented only when it does not already share a
                            // parent with the control it is dropped next to, or there is none.
                            if (PreviousControlFromArrayForNewControl == null || PreviousControlFromArrayForNewControl.Parent != ChangedControl.Parent)
                               ChangedControl.Parent = FirstTypeControl; 

                            if (FirstTypeControl != null)
                            {
                                if (index > FirstTypeControl.LeftControls.Count)
                                    index--;
                                FirstTypeControl.LeftControls.Insert(index, ChangedControl);
                            }
                            // The moved control sizes itself first. Then the new and old parents
                            // recalculate their layout and minimum sizes.
                            ChangedControl.SetControlSize();
                            if (FirstTypeControl != null)
                            {
                                FirstTypeControl.WellelinRecalcControls();
                                FirstTypeControl.SetControlMinimumSize();
                            }
                            if (ParentControlForChangedControl != null)
                            {
                                ParentControlForChangedControl.WellelinRecalcControls();
                                ParentControlForChangedControl.SetControlMinimumSize();
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                // Matches the SuspendLayout at the start of the method, and runs on every exit
                // path.
                ResumeLayout();
            }
        }

    }
}
