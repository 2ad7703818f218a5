/*
 * Provides the top-level ribbon design surface. It paints a dark top band, a caption tab and a
 * light bottom band, and lays its direct children (LeftControls) side by side across the bottom
 * band. It also keeps track of the selected control, closing sibling menus and opening the menu
 * that holds the selection. During a drag, DragOverMoveEffect decides whether the dragged control
 * may land on the control under the cursor, and it opens or closes menus and places the preview
 * line as it goes. WellelinChangeControlPos then performs the move between LeftControls lists,
 * raises the cancellable before-position event, and recomputes sizes and layout for the old and
 * new containers. The internal Raise methods let code that reaches the view through
 * ParentRibbonTabView fire the view's public events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Text;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Hidden from the toolbox and from COM. The constructor sets the view as its own
    /// ParentRibbonTabView, so code that works through ParentRibbonTabView (selection, preview
    /// line, events, relayout) behaves the same whether it starts at a descendant or at the view
    /// itself.
    /// </summary>
    [ToolboxItem(false)]
    [ComVisible(false)]
    public class RibbonTabView : WellelinControl
    {
        #region Declarations
        /// <summary>
        /// Base heights and gaps in pixels, always passed through GetSizeFromDpiInt before use. The
        /// top band is 43 high, and the bottom band starts right below it, at the scaled value of
        /// 43.
        /// </summary>
        internal const int TopRectangleHeight = 43;
        /// <summary>
        /// Height of the band where LeftControls are placed. A drop onto the view itself is
        /// accepted only inside this band.
        /// </summary>
        internal const int BottomRectangleHeight = 92;
        /// <summary>
        /// The caption tab is this tall. Its Y is TopRectangle.Bottom minus this height plus one,
        /// so the tab reaches one pixel into the bottom band.
        /// </summary>
        internal const int TabRectangleHeight = 24;
        /// <summary>
        /// Left offset of the caption tab from DisplayRectangle.X.
        /// </summary>
        internal const int TabInterspace = 12;
        internal const int TabMinWidth = 50;
        /// <summary>
        /// Reused as horizontal padding on each side of the caption text, and as the gap between
        /// the last laid-out child and EmptyControl.
        /// </summary>
        internal const int CaptionInterspace = 10;

        /// <summary>
        /// Holds controls that have not been placed yet. When WellelinChangeControlPos finds
        /// ChangedControl here, it removes it and appends it to the end of NewControl, without
        /// raising the before-position event.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();

        internal int OccupiedID = int.MinValue;

        #region WellelinEvents
        /// <summary>
        /// Represents the method that will handle the WellelinBeforeSelectedChanged event.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged;
        /// <summary>
        /// The events below are fired through their internal Raise methods. Each Raise method does
        /// nothing when there are no subscribers and passes this view as the sender. Callers
        /// inspect the args afterwards, as WellelinChangeControlPos does with Cancel.
        /// </summary>
        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded;
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinBeforeControlAdded != null)
            {
                WellelinBeforeControlAdded(this, e);
            }
        }
        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded;
        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinAfterControlAdded != null)
            {
                WellelinAfterControlAdded(this, e);
            }
        }
        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved;
        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e)
        {
            if (WellelinBeforeControlRemoved != null)
            {
                WellelinBeforeControlRemoved(this, e);
            }
        }
        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved;
        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
        {
            if (WellelinBeforeControlMoved != null)
            {
                WellelinBeforeControlMoved(this, e);
            }
        }
        /// <summary>
        /// Raised by WellelinChangeControlPos only for moves whose position it computed itself
        /// (newIndex of -555). If a handler sets Cancel, the move is abandoned before any list is
        /// changed.
        /// </summary>
        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition;
        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
        {
            if (WellelinBeforeControlChangedPosition != null)
            {
                WellelinBeforeControlChangedPosition(this, e);
            }
        }
        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked;
        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
        {
            if (WellelinControlDoubleClicked != null)
            {
                WellelinControlDoubleClicked(this, e);
            }
        }
        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp;
        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
        {
            if (WellelinControlRightMouseButtonUp != null)
            {
                WellelinControlRightMouseButtonUp(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Set to null by the constructor, and disposed and cleared in Dispose when set.
        /// </summary>
        internal WellelinCustomContextMenu CustomContextMenu;

        /// <summary>
        /// Cleared by UncheckAll together with the Checked flags of the direct children.
        /// </summary>
        internal WellelinControl LastCheckedLeftControl;
        /// <summary>
        /// Repaints only the direct children, not deeper descendants. Both theme setters call this
        /// so the children redraw in the new style.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl ctrl in LeftControls)
            {
                ctrl.Invalidate();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Specifies if the dock and drag function is enable or the control is resizable
        /// </summary>
        public bool EnableDragAndDrop = false;
        /// <summary>
        /// Specifies if the contextmenu function is enabled
        /// </summary>
        public bool EnableCustomContextMenu = false;

        /// <summary>
        /// Created in the constructor with this view as owner. DragOverMoveEffect positions it with
        /// ShowInPoint and closes it when the cursor leaves the bottom band of the view.
        /// </summary>
        internal RibbonTabDragDropLine DragDropLine;

        private WellelinOfficeThemeStyleEnum officeStyle;
        /// <summary>
        /// Returns or sets the Office 2010 style used to display the control and its child controls.
        /// </summary>
        public WellelinOfficeThemeStyleEnum OfficeStyle
        {
            get { return officeStyle; }
            set
            {
                // Assigning the current value returns early, so no repaint is triggered.
                if (officeStyle == value)
                {
                    return;
                }
                officeStyle = value;
                this.Invalidate();
                // The children are invalidated along with the view so that they pick up the new
                // style on their next paint.
                InvalidateLeftControls();
            }
        }

        private WellelinOfficeApplicationStyleEnum officeApplication;
        /// <summary>
        /// Returns or sets the Microsoft Office application style you
        /// want to be displayed ("Word", "Excel", "Outlook", "PowerPoint" or "Access"). Available only at design time.
        /// </summary>
        public WellelinOfficeApplicationStyleEnum OfficeApplication
        {
            get { return officeApplication; }
            set
            {
                if (officeApplication == value)
                {
                    return;
                }
                // Same pattern as OfficeStyle: store the value, then repaint the view and its
                // direct children.
                officeApplication = value;
                this.Invalidate();
                InvalidateLeftControls();
            }
        }

        /// <summary>
        /// If EnableDragAndDropPreviewLine is TRUE the line will be shown where control will be added/moved
        /// </summary>
        public bool EnableDragAndDropPreviewLine = true;

        /// <summary>
        /// Indicates whether the form automatically scales itself to the display resolution on which it is shown.
        /// </summary>
        public bool EnableDPIScaling = true;
        #endregion

        #region Events
        /// <summary>
        /// Starts out false, so the first EndUpdate resizes the tab columns even if BeginUpdate was
        /// never called.
        /// </summary>
        private bool updateControlsSizes;

        internal bool UpdateControlsSizes
        {
            get { return updateControlsSizes; }
            set
            {
                // Only the false-to-true step resizes the tab columns.
                if (value == updateControlsSizes)
                {
                    return;
                }

                updateControlsSizes = value;
                if (updateControlsSizes)
                {
                    // Only direct children that are WellelinTab get ResizeColums. Other children
                    // are skipped.
                    foreach (WellelinControl child in LeftControls)
                    {
                        if ((child as WellelinTab) != null)
                        {
                            (child as WellelinTab).ResizeColums();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Begins the update.
        /// </summary>
        public void BeginUpdate()
        {
            // Resets the flag so that the next EndUpdate counts as a false-to-true change.
            this.UpdateControlsSizes = false;
        }
        /// <summary>
        /// Ends the update.
        /// </summary>
        public void EndUpdate()
        {
            // Flips the flag to true, which resizes the columns of every WellelinTab child if the
            // flag was false.
            this.UpdateControlsSizes = true;
        }
        #endregion

        #region Construction/Destruction/Common
        internal bool ResetActivated;

        private WellelinControl selectedControl;
        /// <summary>
        /// Resturns or sets the currently selected control.
        /// </summary>
        public WellelinControl SelectedControl
        {
            get { return selectedControl; }
            set
            {
                // The setter does nothing when the value is unchanged. Otherwise it asks
                // subscribers, swaps the selection, repaints, and then adjusts open menus so the
                // new selection can be seen.
                if (selectedControl != value)
                {
                    WellelinControl prSelectedControl = selectedControl;
                    // The before event is raised only when a non-null control is being selected,
                    // so clearing the selection can't be cancelled.
                    if (WellelinBeforeSelectedChanged != null && value != null)
                    {
                        string ProviderName = "";
                        WellelinBeforeSelectedChangedEventArgs WellelinBeforeSelectedChanged_EventHandlerEventArgs = new WellelinBeforeSelectedChangedEventArgs(value, ProviderName);
                        WellelinBeforeSelectedChanged(this, WellelinBeforeSelectedChanged_EventHandlerEventArgs);
                        // Cancelling returns before selectedControl changes, so nothing is
                        // repainted and no menu is touched.
                        if (WellelinBeforeSelectedChanged_EventHandlerEventArgs.Cancel)
                        {
                            return;
                        }
                    }
                    selectedControl = value;
                    // Both the old and the new control are invalidated so the selection highlight
                    // moves between them.
                    if (prSelectedControl != null)
                    {
                        prSelectedControl.Invalidate();
                    }
                    if (selectedControl != null)
                    {
                        selectedControl.Invalidate();
                        // Only one of these two branches runs. If a menu is recorded and the new
                        // control allows closing, that menu is closed and forgotten. Otherwise the
                        // sibling menus in the new control's parent are closed.
                        if (LatestOpenedMenu != null && selectedControl.AllowedCloseMenuIfSelected)
                        {
                            LatestOpenedMenu.CloseMenu();
                            LatestOpenedMenu = null;
                        }
                        else if (selectedControl.Parent != null)
                        {
                            WellelinControl dSelectedParent = selectedControl.Parent as WellelinControl;
                            if (dSelectedParent != null)
                            {
                                // When the parent is a group, the group closes its menus and
                                // receives the selected control as an argument.
                                if (dSelectedParent is RibbonTabGroup)
                                {
                                    (dSelectedParent as RibbonTabGroup).CloseAllMenus(selectedControl);
                                }
                                // Closes the menu of every sibling of the listed dropdown-style
                                // types. The selected control itself is skipped, so its own menu
                                // stays as it is.
                                foreach (WellelinControl ctrl in (selectedControl.Parent as WellelinControl).LeftControls)
                                {
                                    if (ctrl != selectedControl)
                                    {
                                        if (ctrl is RibbonTabFlyoutAnchor)
                                        {
                                            (ctrl as RibbonTabFlyoutAnchor).CloseMenu();
                                        }
                                        if (ctrl is RibbonTabDropDown)
                                        {
                                            (ctrl as RibbonTabDropDown).CloseMenu();
                                        }
                                        if (ctrl is RibbonTabComboBox)
                                        {
                                            (ctrl as RibbonTabComboBox).CloseMenu();
                                        }
                                        if (ctrl is RibbonTabSplitButton)
                                        {
                                            (ctrl as RibbonTabSplitButton).CloseMenu();
                                        }
                                        if (ctrl is RibbonTabMRUSplitButton)
                                        {
                                            (ctrl as RibbonTabMRUSplitButton).CloseMenu();
                                        }
                                    }
                                }
                            }
                        }
                        // Selecting a flyout anchor opens its own menu.
                        if (selectedControl is RibbonTabFlyoutAnchor)
                        {
                            (selectedControl as RibbonTabFlyoutAnchor).OpenMenu();
                        }
                        // These control types can sit inside a menu. For them, the nearest
                        // menu-bearing control is found so that its menu can be shown up to the
                        // selected control.
                        if ((selectedControl is RibbonTabFlyoutAnchor) ||
                            (selectedControl is RibbonTabButton) ||
                            (selectedControl is RibbonTabColor) ||
                            (selectedControl is RibbonTabColorPicker) ||
                            (selectedControl is RibbonTabGallery) ||
                            (selectedControl is RibbonTabGalleryButton) ||
                            (selectedControl is RibbonTabInsertTable) ||
                            (selectedControl is RibbonTabMenuSection) ||
                            (selectedControl is RibbonTabToggleButton)
                            )
                        {
                            List<Type> lstParentTypes = new List<Type>();
                            lstParentTypes.Add(typeof(RibbonTabDropDown));
                            lstParentTypes.Add(typeof(RibbonTabComboBox));
                            lstParentTypes.Add(typeof(RibbonTabSplitButton));
                            lstParentTypes.Add(typeof(RibbonTabFlyoutAnchor));
                            lstParentTypes.Add(typeof(RibbonTabMRUSplitButton));
                            // WellelinService.GetFirstIncludeParentType is asked for a control of
                            // any of the five menu-bearing types listed above, starting from the
                            // selected control. If it returns null, no menu is opened.
                            WellelinControl parentDropDown = WellelinService.GetFirstIncludeParentType(selectedControl, lstParentTypes);
                            if (parentDropDown != null)
                            {
                                // The types are tested in order, and the first match opens its
                                // menu. Each return only leaves the setter, because the selection
                                // and repaints are already done.
                                if (parentDropDown is RibbonTabDropDown)
                                {
                                    (parentDropDown as RibbonTabDropDown).OpenMenuToSelectedControl();
                                    return;
                                }
                                if (parentDropDown is RibbonTabComboBox)
                                {
                                    (parentDropDown as RibbonTabComboBox).OpenMenuToSelectedControl();
                                    return;
                                }
                                if (parentDropDown is RibbonTabSplitButton)
                                {
                                    (parentDropDown as RibbonTabSplitButton).OpenMenuToSelectedControl();
                                    return;
                                }
                                if (parentDropDown is RibbonTabFlyoutAnchor)
                                {
                                    (parentDropDown as RibbonTabFlyoutAnchor).OpenMenuToSelectedControl();
                                    return;
                                }
                                if (parentDropDown is RibbonTabMRUSplitButton)
                                {
                                    (parentDropDown as RibbonTabMRUSplitButton).OpenMenuToSelectedControl();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The menu closed by the SelectedControl setter when a newly selected control allows it.
        /// It is set to null after closing.
        /// </summary>
        internal WellelinControl LatestOpenedMenu;

        /// <summary>
        /// Disposes the context menu and the preview line before the base disposal. Setting both
        /// fields to null makes a second call skip them.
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
            catch { }
            base.Dispose(disposing);
        }
        #endregion
        public RibbonTabView()
            : base()
        {
            CustomContextMenu = null;
            // The preview line is created before the theme setters and layout calls below run.
            DragDropLine = new RibbonTabDragDropLine(this);
            AllowedCloseMenuIfSelected = true;
            this.OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            this.OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;
            // Makes the view its own ParentRibbonTabView, so calls through ParentRibbonTabView
            // work on the view as well as on its descendants.
            this.ParentRibbonTabView = this;
            // The view itself can't be dragged.
            this.IsDragAndDropAllowed = false;
            // With AutoScroll on, DisplayRectangle moves with the scroll position. OnPaint and the
            // layout both measure from it.
            this.AutoScroll = true;
            TopControlsInterspace = 5;
            ControlFont = new Font("Segoe UI, Tahoma", 8f);
            // EmptyControl is added to Controls but not to LeftControls. The layout loop therefore
            // never places it among the children; WellelinRecalcControls positions it separately
            // after the last child.
            EmptyControl = new RibbonTabEmpty(this);
            this.Controls.Add(EmptyControl);
            // The base rectangles must exist before WellelinRecalcControls, because the layout
            // reads BottomRectangle.Y.
            ResizeBaseRectangles();
            WellelinRecalcControls();
        }
        /// <summary>
        /// Overridden with an empty body, so the view adds no drag-and-drop defaults of its own.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {

        }
        #region Special
        /// <summary>
        /// The painted bands are placed relative to DisplayRectangle, which shifts when scrolling.
        /// The whole surface is therefore repainted.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
        }
        /// <summary>
        /// A wheel scroll also shifts DisplayRectangle, so the view repaints for the same reason as
        /// OnScroll.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.Invalidate();
            base.OnMouseWheel(e);
        }
        #region Rectangles
        private Rectangle topRectangle;
        internal Rectangle TopRectangle
        {
            get { return topRectangle; }
            set { topRectangle = value; }
        }
        private Rectangle bottomRectangle;
        internal Rectangle BottomRectangle
        {
            get { return bottomRectangle; }
            set { bottomRectangle = value; }
        }
        private Rectangle tabRectangle;
        internal Rectangle TabRectangle
        {
            get { return tabRectangle; }
            set { tabRectangle = value; }
        }
        /// <summary>
        /// Recomputes the three painted rectangles from DisplayRectangle and the caption width.
        /// OnPaint calls this on every paint, so changes to the caption or the size take effect on
        /// the next repaint.
        /// </summary>
        internal void ResizeBaseRectangles()
        {
            // For example, if GetSizeFromDpiInt returns its argument unchanged and
            // DisplayRectangle is (0,0,800,…), TopRectangle is (0,0,800,43) and BottomRectangle is
            // (0,43,800,92).
            TopRectangle = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width, GetSizeFromDpiInt(TopRectangleHeight));
            BottomRectangle = new Rectangle(DisplayRectangle.X, TopRectangle.Bottom, DisplayRectangle.Width, GetSizeFromDpiInt(BottomRectangleHeight));
            int captionWith = 0;
            if (Caption != null && Caption != String.Empty)
            {
                // A Graphics object is created only to measure the caption, and it is disposed
                // right after MeasureString.
                Graphics gr = this.CreateGraphics();
                SizeF s = gr.MeasureString(Caption, ControlFont);
                gr.Dispose();
                // The measured width plus one is rounded, and padding is added on both sides. For
                // a width of 30.4, Convert.ToInt32(31.4) gives 31, and 31 + 2 × 10 = 51 at unit
                // scale.
                captionWith = System.Convert.ToInt32(s.Width + 1) + GetSizeFromDpiInt(CaptionInterspace) * 2;
            }
            else
            {
                // With no caption, the tab gets a fixed scaled width of 35.
                captionWith = GetSizeFromDpiInt(35f);
            }
            // Continuing the example: the tab is X = 12, Y = 43 − 24 + 1 = 20, height 24. It
            // covers rows 20 to 43, so it overlaps the first row of the bottom band.
            TabRectangle = new Rectangle(DisplayRectangle.X + GetSizeFromDpiInt(TabInterspace), TopRectangle.Bottom - GetSizeFromDpiInt(TabRectangleHeight) + 1, captionWith, GetSizeFromDpiInt(TabRectangleHeight));
        }
        /// <summary>
        /// Invalidates only the visible direct children. Layout is suspended and resumed around the
        /// loop.
        /// </summary>
        internal void RefreshLeftControls()
        {
            this.SuspendLayout();
            foreach (Control leftControl in LeftControls)
            {
                if (leftControl.Visible)
                    leftControl.Invalidate();
            }
            this.ResumeLayout();
        }
        #endregion
        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole DisplayRectangle white before any band is drawn, so areas outside
            // the bands stay white.
            SolidBrush SolidBrushForDraw = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(SolidBrushForDraw, this.DisplayRectangle);
            if (SolidBrushForDraw != null)
                SolidBrushForDraw.Dispose();
            // The rectangles are recomputed before drawing so the tab width follows the current
            // caption.
            ResizeBaseRectangles();
            Color topColor = Color.FromArgb(33, 55, 76);
            SolidBrushForDraw = new SolidBrush(topColor);
            e.Graphics.FillRectangle(SolidBrushForDraw, TopRectangle);
            if (SolidBrushForDraw != null)
                SolidBrushForDraw.Dispose();
            SolidBrushForDraw = null;
            // Integer division happens before Convert. A height of 43 gives 21.
            int HalfTopRectangleHeight = System.Convert.ToInt32(TopRectangle.Height / 2);
            // For height 43, secondPart covers rows 21 to 42, and mainPart (the gradient's
            // reference rectangle) covers rows 20 to 42. The fill therefore starts one row into
            // the gradient, and the upper half keeps the solid top color.
            Rectangle secondPart = new Rectangle(TopRectangle.X, TopRectangle.Y + HalfTopRectangleHeight, TopRectangle.Width, HalfTopRectangleHeight + 1);
            Rectangle mainPart = new Rectangle(TopRectangle.X, TopRectangle.Y + HalfTopRectangleHeight - 1, TopRectangle.Width, HalfTopRectangleHeight + 2);
            System.Drawing.Drawing2D.LinearGradientBrush LinearGradientBrushForDraw = new System.Drawing.Drawing2D.LinearGradientBrush(mainPart, topColor, Color.FromArgb(53, 74, 94), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(LinearGradientBrushForDraw, secondPart);
            if (LinearGradientBrushForDraw != null)
                LinearGradientBrushForDraw.Dispose();
            LinearGradientBrushForDraw = null;
            // The gradient brush spans exactly BottomRectangle, so the fade runs from the top to
            // the bottom of the band.
            LinearGradientBrushForDraw = new System.Drawing.Drawing2D.LinearGradientBrush(BottomRectangle, Color.White, Color.FromArgb(237, 240, 242), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(LinearGradientBrushForDraw, BottomRectangle);
            if (LinearGradientBrushForDraw != null)
                LinearGradientBrushForDraw.Dispose();
            LinearGradientBrushForDraw = null;
            Pen PenForDraw = new Pen(Color.FromArgb(202, 210, 219));
            // Border line along the first row of the bottom band. The tab fill drawn later covers
            // the part under the tab.
            e.Graphics.DrawLine(PenForDraw, new Point(BottomRectangle.X, BottomRectangle.Y), new Point(BottomRectangle.X + BottomRectangle.Width, BottomRectangle.Y));
            if (PenForDraw != null)
                PenForDraw.Dispose();
            PenForDraw = null;
            PenForDraw = new Pen(Color.FromArgb(137, 141, 146));
            // Border line along the last row of the bottom band.
            e.Graphics.DrawLine(PenForDraw, new Point(BottomRectangle.X, BottomRectangle.Bottom - 1), new Point(BottomRectangle.X + BottomRectangle.Width, BottomRectangle.Bottom - 1));
            if (PenForDraw != null)
                PenForDraw.Dispose();
            PenForDraw = null;
            // Tab
            SolidBrushForDraw = new SolidBrush(Color.White);
            // The tab is filled after the band borders. Its white fill covers the top border line
            // below it, which joins the tab visually to the bottom band.
            e.Graphics.FillRectangle(SolidBrushForDraw, TabRectangle);
            if (SolidBrushForDraw != null)
                SolidBrushForDraw.Dispose();
            SolidBrushForDraw = null;
            PenForDraw = new Pen(Color.FromArgb(182, 186, 191));
            // Only the left, top and right sides are outlined, leaving the tab open toward the
            // band. The right line is drawn at X + Width, one pixel outside the filled area.
            e.Graphics.DrawLine(PenForDraw, new Point(TabRectangle.X, TabRectangle.Bottom - 1), new Point(TabRectangle.X, TabRectangle.Y));
            e.Graphics.DrawLine(PenForDraw, new Point(TabRectangle.X, TabRectangle.Y), new Point(TabRectangle.X + TabRectangle.Width, TabRectangle.Y));
            e.Graphics.DrawLine(PenForDraw, new Point(TabRectangle.X + TabRectangle.Width, TabRectangle.Y), new Point(TabRectangle.X + TabRectangle.Width, TabRectangle.Bottom - 1));
            if (PenForDraw != null)
                PenForDraw.Dispose();
            PenForDraw = null;
            if (Caption != null && Caption != String.Empty)
            {
                // The text area starts 4 scaled pixels below the tab top, so the centered caption
                // sits slightly low in the tab.
                Rectangle textRectangle = new Rectangle(TabRectangle.X, TabRectangle.Y + GetSizeFromDpiInt(4), TabRectangle.Width, TabRectangle.Height - GetSizeFromDpiInt(4));
                StringFormat captionFormat = new StringFormat();
                captionFormat.LineAlignment = StringAlignment.Center;
                captionFormat.Alignment = StringAlignment.Center;
                captionFormat.FormatFlags = StringFormatFlags.NoWrap;
                SolidBrush sBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                // The hint is set on the shared paint Graphics, so it stays in effect for
                // base.OnPaint. This happens only when there is a caption.
                e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(Caption, ControlFont, sBrush, textRectangle, captionFormat);
                if (sBrush != null)
                    sBrush.Dispose();
                sBrush = null;
                if (captionFormat != null)
                    captionFormat.Dispose();
                captionFormat = null;
            }
            base.OnPaint(e);
        }
        /// <summary>
        /// Clears the Checked flag of direct children only. Deeper descendants keep theirs.
        /// </summary>
        internal void UncheckAll()
        {
            LastCheckedLeftControl = null;
            foreach (WellelinControl leftControl in LeftControls)
            {
                leftControl.Checked = false;
            }
        }
        #region SubControls -internal
        /// <summary>
        /// A placeholder that is never part of LeftControls. It is positioned after the last child
        /// by WellelinRecalcControls.
        /// </summary>
        private RibbonTabEmpty EmptyControl;
        #endregion
        /// <summary>
        /// Places visible direct children in a row with no gaps, starting one pixel right of
        /// DisplayRectangle.X and one pixel below the band's top border. Hidden children take no
        /// space.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            int startLaftPosition;
            int endLeftPosition;
            startLaftPosition = BottomRectangle.Y + 1;
            endLeftPosition = this.DisplayRectangle.X + 1;
            foreach (WellelinControl child in LeftControls)
            {
                if (child.Visible)
                {
                    child.Location = new Point(endLeftPosition, startLaftPosition);
                    // For example, with DisplayRectangle.X = 0 and visible widths 120 and 80, the
                    // children land at x = 1 and x = 121, and the row ends at 201.
                    endLeftPosition = endLeftPosition + child.Size.Width;
                }
            }
            if (EmptyControl != null)
            {
                // EmptyControl goes 10 scaled pixels past the row end (211 in the example) and 2
                // pixels below the bottom band.
                EmptyControl.Location = new Point(endLeftPosition + GetSizeFromDpiInt(CaptionInterspace), BottomRectangle.Bottom + GetSizeFromDpiInt(2f));
            }
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // The rectangles are recomputed in OnPaint, so a repaint is all a resize needs.
            this.Invalidate();
            base.OnClientSizeChanged(e);
        }
        #endregion
        #region Drag and drop routines
        /// <summary>
        /// Finds the dragged control by trying each listed type name as a data format, prefixed
        /// with the namespace. The first format that yields a WellelinControl wins. The method
        /// returns null when none does, so types not listed here can't be recognised.
        /// </summary>
        internal WellelinControl GetDraggedControlFromData(DragEventArgs drgevent)
        {
            string[] dataForCts = new string[18] {
                "RibbonTabGroup",
                "RibbonTabButton",
                "RibbonTabCheckBox",
                "RibbonTabColor",
                "RibbonTabColorPicker",
                "RibbonTabComboBox",
                "RibbonTabDropDown",
                "RibbonTabFlyoutAnchor",
                "RibbonTabGallery",
                "RibbonTabGalleryButton",
                "RibbonTabInsertTable",
                "RibbonTabLabel",
                "RibbonTabMenuSection",
                "RibbonTabMRUSplitButton",
                "RibbonTabSpinner",
                "RibbonTabSplitButton",
                "RibbonTabTextBox",
                "RibbonTabToggleButton"
            };
            WellelinControl returnCts = null;
            foreach (string cts in dataForCts)
            {
                returnCts = drgevent.Data.GetData("ObroVik.Design.WellelinDesigner." + cts) as WellelinControl;
                if (returnCts != null)
                {
                    break;
                }
            }
            return returnCts;
        }
        /// <summary>
        /// Returns Move when the dragged control may be dropped on OverControl, and None otherwise.
        /// Along the way it opens or closes menus and places the preview line. The checks run in
        /// order, and any refusal returns immediately.
        /// </summary>
        internal DragDropEffects DragOverMoveEffect(WellelinControl OverControl, DragEventArgs drgevent)
        {
            if (WellelinService.IsWellelinDataType(drgevent.Data.GetFormats()))
            {
                WellelinControl draggedControl = GetDraggedControlFromData(drgevent);
                // Drags between different views, or onto the dragged control itself, are refused.
                if (draggedControl.ParentRibbonTabView != OverControl.ParentRibbonTabView)
                {
                    return System.Windows.Forms.DragDropEffects.None;
                }
                if (draggedControl == OverControl)
                {
                    return System.Windows.Forms.DragDropEffects.None;
                }
                bool CloseMenus = true;
                // Menu-type items are menu sections, colors, gallery buttons, and controls that
                // list RibbonTabMenuSection among their allowed parents. When one of these hovers
                // over a menu-bearing control, that control's menu is opened so the item can be
                // dropped inside it, and the menu-closing pass below is skipped.
                if ((draggedControl.DragAndDropParents.Contains(typeof(RibbonTabMenuSection))) || (draggedControl is RibbonTabMenuSection) ||
                    (draggedControl is RibbonTabColor) || (draggedControl is RibbonTabGalleryButton))
                {
                    if ((OverControl is RibbonTabComboBox) || (OverControl is RibbonTabDropDown) || (OverControl is RibbonTabFlyoutAnchor) ||
                        (OverControl is RibbonTabMRUSplitButton) || (OverControl is RibbonTabSplitButton))
                    {
                        if (OverControl is RibbonTabComboBox)
                        {
                            (OverControl as RibbonTabComboBox).OpenMenuOver();
                        }
                        else if (OverControl is RibbonTabDropDown)
                        {
                            (OverControl as RibbonTabDropDown).OpenMenuOver();
                        }
                        else if (OverControl is RibbonTabFlyoutAnchor)
                        {
                            (OverControl as RibbonTabFlyoutAnchor).OpenMenuOver();
                        }
                        else if (OverControl is RibbonTabMRUSplitButton)
                        {
                            (OverControl as RibbonTabMRUSplitButton).OpenMenuOver();
                        }
                        else if (OverControl is RibbonTabSplitButton)
                        {
                            (OverControl as RibbonTabSplitButton).OpenMenuOver();
                        }
                        CloseMenus = false;
                    }
                }
                // Otherwise, the pass looks at the children of each direct child of the view (two
                // levels down). It closes every shown menu that does not contain OverControl, so
                // only the menu under the cursor stays open.
                if (CloseMenus)
                {
                    foreach (WellelinControl OverControlParent in ParentRibbonTabView.LeftControls)
                    {
                        foreach (WellelinControl parentControl in OverControlParent.LeftControls)
                        {
                            if (parentControl is RibbonTabComboBox && (parentControl as RibbonTabComboBox).IsMenuShown)
                            {
                                if (!parentControl.ContainsControlInChilds(OverControl))
                                {
                                    parentControl.CloseMenu();
                                }
                            }
                            else if (parentControl is RibbonTabDropDown && (parentControl as RibbonTabDropDown).IsMenuShown)
                            {
                                if (!parentControl.ContainsControlInChilds(OverControl))
                                {
                                    parentControl.CloseMenu();
                                }
                            }
                            else if (parentControl is RibbonTabFlyoutAnchor && (parentControl as RibbonTabFlyoutAnchor).IsMenuShown)
                            {
                                if (!parentControl.ContainsControlInChilds(OverControl))
                                {
                                    parentControl.CloseMenu();
                                }
                            }
                            else if (parentControl is RibbonTabMRUSplitButton && (parentControl as RibbonTabMRUSplitButton).IsMenuShown)
                            {
                                if (!parentControl.ContainsControlInChilds(OverControl))
                                {
                                    parentControl.CloseMenu();
                                }
                            }
                            else if (parentControl is RibbonTabSplitButton && (parentControl as RibbonTabSplitButton).IsMenuShown)
                            {
                                if (!parentControl.ContainsControlInChilds(OverControl))
                                {
                                    parentControl.CloseMenu();
                                }
                            }
                        }
                    }
                }
                // Refused when OverControl has an allowed-parent ancestor and
                // WellelinService.GetPreviousControlIncludeParentType returns the dragged control
                // itself. That control is what WellelinChangeControlPos takes as its insertion
                // index, so the control would be reinserted at its own place.
                if (WellelinService.IsIncludeParentType(OverControl, draggedControl.DragAndDropParents) &&
                    WellelinService.GetPreviousControlIncludeParentType(OverControl, draggedControl.DragAndDropParents) == draggedControl)
                {
                    return System.Windows.Forms.DragDropEffects.None;
                }
                if (OverControl is RibbonTabView)
                {
                    // Drag coordinates are in screen space, so they are converted to client space
                    // first. Over the view itself, only the bottom band accepts drops. Anywhere
                    // else, the preview line is hidden and the drag is refused.
                    if (!(OverControl as RibbonTabView).BottomRectangle.Contains(OverControl.PointToClient(new Point(drgevent.X, drgevent.Y))))
                    {
                        if (ParentRibbonTabView.EnableDragAndDropPreviewLine)
                        {
                            ParentRibbonTabView.DragDropLine.Close();
                        }
                        return System.Windows.Forms.DragDropEffects.None;
                    }
                }
                if (draggedControl != null)
                {
                    //if the draggable (parent) can't be in own child
                    if (WellelinService.IsIncludeParentType(draggedControl, OverControl.DragAndDropForbiddenParents) ||
                        WellelinService.IsIncludeParentType(OverControl, draggedControl.DragAndDropForbiddenParents))
                    {
                        return System.Windows.Forms.DragDropEffects.None;
                    }
                    if (draggedControl is RibbonTabFlyoutAnchor)
                    {
                        // A flyout anchor is refused over any control whose ID is found in its own
                        // ControlsList.
                        WellelinControl FlyoutParent = (draggedControl as RibbonTabFlyoutAnchor).ControlsList.GetControlByID(OverControl.ID);
                        if (FlyoutParent != null)
                        {
                            return System.Windows.Forms.DragDropEffects.None;
                        }
                    }
                    else if (draggedControl is RibbonTabSplitButton || draggedControl is RibbonTabComboBox || draggedControl is RibbonTabDropDown || draggedControl is RibbonTabMRUSplitButton)
                    {
                        // Dropdown, combo box, split and MRU split buttons are refused anywhere
                        // below a RibbonTabMenuItems container.
                        List<Type> lstMenusTypes = new List<Type>();
                        lstMenusTypes.Add(typeof(RibbonTabMenuItems));
                        RibbonTabMenuItems MenuItemsParent = WellelinService.GetFirstIncludeParentType(OverControl, lstMenusTypes) as RibbonTabMenuItems;
                        if (MenuItemsParent != null)
                        {
                            return System.Windows.Forms.DragDropEffects.None;
                        }
                    }
                    // If OverControl's type is one the dragged control can swap places with, only
                    // the special cases below are refused. Otherwise, OverControl must be an
                    // allowed parent type itself or have an allowed-parent ancestor.
                    if (draggedControl.DragAndDropShuffles.Contains(OverControl.GetType()))
                    {
                        if (draggedControl is RibbonTabGalleryButton)
                        {
                            // A gallery button may swap places only with another gallery button,
                            // or with a control that sits directly in a group.
                            if (!(OverControl.Parent is RibbonTabGroup) && (!(OverControl is RibbonTabGalleryButton)))
                            {
                                return System.Windows.Forms.DragDropEffects.None;
                            }
                        }
                        else if (draggedControl is RibbonTabInsertTable)
                        {
                            // An insert-table control may not swap places with a control that sits
                            // directly in a group.
                            if ((OverControl.Parent is RibbonTabGroup))
                            {
                                return System.Windows.Forms.DragDropEffects.None;
                            }
                        }
                    }
                    else if (!draggedControl.DragAndDropParents.Contains(OverControl.GetType()) && !WellelinService.IsIncludeParentType(OverControl, draggedControl.DragAndDropParents))
                    {
                        return System.Windows.Forms.DragDropEffects.None;
                    }
                    if (OverControl is RibbonTabMenuSection || OverControl is RibbonTabGallery || OverControl is RibbonTabGalleryButton)
                    {
                        List<Type> lstMenuSectionTypes = new List<Type>();
                        lstMenuSectionTypes.Add(typeof(RibbonTabMenuSection));
                        RibbonTabMenuSection MenuSectionParent = WellelinService.GetFirstIncludeParentType(OverControl, lstMenuSectionTypes) as RibbonTabMenuSection;
                        if (MenuSectionParent != null)
                        {
                            // Inside a menu section whose first child is a gallery, a drop is
                            // accepted only in two cases: a menu section being dragged, or a
                            // gallery button dropped onto a gallery or onto another gallery
                            // button.
                            if (MenuSectionParent.LeftControls.Count > 0 && MenuSectionParent.LeftControls[0] is RibbonTabGallery)
                            {
                                if (!(OverControl is RibbonTabGalleryButton) && !(OverControl is RibbonTabGallery) ||
                                    !(draggedControl is RibbonTabGalleryButton))
                                {
                                    if (!(draggedControl is RibbonTabMenuSection))
                                    {
                                        return System.Windows.Forms.DragDropEffects.None;
                                    }
                                }
                            }
                        }
                    }
                    if (ParentRibbonTabView != null && ParentRibbonTabView.EnableDragAndDropPreviewLine)
                    {
                        // When the types can swap, the line is drawn next to OverControl within
                        // its parent. One exception: when a non-gallery button hovers over a
                        // gallery button inside a gallery, the line is drawn next to the gallery
                        // instead, so the drop lands beside the gallery.
                        if (draggedControl.DragAndDropShuffles.Contains(OverControl.GetType()))
                        {
                            if (!(draggedControl is RibbonTabGalleryButton) && (OverControl is RibbonTabGalleryButton) && (OverControl.Parent is RibbonTabGallery))
                            {
                                ParentRibbonTabView.DragDropLine.ShowInPoint(
                                    OverControl.Parent as WellelinControl,
                                    OverControl.Parent.Parent as WellelinControl,
                                    new Point(drgevent.X, drgevent.Y));
                            }
                            else
                            {
                                ParentRibbonTabView.DragDropLine.ShowInPoint(
                                    OverControl,
                                    OverControl.Parent as WellelinControl,
                                    new Point(drgevent.X, drgevent.Y));
                            }
                        }
                        else if (draggedControl.DragAndDropParents.Contains(OverControl.GetType()))
                        {
                            // When OverControl is itself an allowed parent, it is passed as both
                            // the reference and the container.
                            ParentRibbonTabView.DragDropLine.ShowInPoint(OverControl, OverControl, new Point(drgevent.X, drgevent.Y));
                        }
                        else if (WellelinService.IsIncludeParentType(OverControl, draggedControl.DragAndDropParents))
                        {
                            // When only an ancestor is an allowed parent, the line goes after the
                            // previous control in that ancestor, matching the index the move will
                            // use.
                            WellelinControl ChangedParent = WellelinService.GetFirstIncludeParentType(OverControl, draggedControl.DragAndDropParents);
                            WellelinControl PreviousControl = WellelinService.GetPreviousControlIncludeParentType(OverControl, draggedControl.DragAndDropParents);
                            ParentRibbonTabView.DragDropLine.ShowInPoint(PreviousControl, ChangedParent, new Point(drgevent.X, drgevent.Y));
                        }
                    }
                    // Every check has passed. Move is returned even when the preview line is
                    // turned off.
                    return System.Windows.Forms.DragDropEffects.Move;
                }
            }
            return System.Windows.Forms.DragDropEffects.None;
        }
        internal WellelinControl LastSelectedControl;
        /// <summary>
        /// Moves ChangedControl relative to NewControl. It has three paths: first placement of a
        /// control from AddedControls, a swap next to a sibling-type control, and a drop into an
        /// allowed parent. A newIndex of -555 means the position is computed here and the before
        /// event is raised. Any other value is taken as the index in the parent path. If no path
        /// matches, nothing changes.
        /// </summary>
        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            try
            {
                // Layout stays suspended for the whole move. The finally block resumes it on every
                // exit, including early returns and a null NewControl.
                this.SuspendLayout();
                if (NewControl == null)
                {
                    return;
                }
                // First placement always appends to the end of NewControl. It is added to
                // LeftControls for the layout order and to Controls for the window hierarchy, and
                // then sizes are recomputed.
                if ((ParentRibbonTabView != null) && (ParentRibbonTabView.AddedControls.Contains(ChangedControl)))
                {
                    ParentRibbonTabView.AddedControls.Remove(ChangedControl);

                    NewControl.LeftControls.Add(ChangedControl);
                    NewControl.Controls.Add(ChangedControl);
                    NewControl.WellelinRecalcControls();
                    NewControl.SetControlMinimumSize();
                    NewControl.Invalidate();
                    ChangedControl.SetControlMinimumSize();
                    ChangedControl.SetControlSize();
                    NewControl.WellelinResetControlsWidth();

                    if (NewControl is RibbonTabMenuSection)
                    {
                        // A control placed into a menu section takes on the section's DisplayMode.
                        ChangedControl.DisplayMode = NewControl.DisplayMode;
                    }
                    else if (NewControl is RibbonTabGroup)
                    {
                        // Adding to a group changes the group's size, so the view lays out its
                        // groups again.
                        if (ParentRibbonTabView != null)
                        {
                            NewControl.SetControlMinimumSize();
                            ParentRibbonTabView.WellelinRecalcControls();
                        }
                    }
                    SetSelectedItemPropertyByID(ChangedControl);
                    return;
                }
                // Swaps are handled here only for computed positions. With an explicit index, the
                // same control falls through to the parent path below.
                if (ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType()) && newIndex == -555)
                {
                    if (ChangedControl.Parent == NewControl.Parent)
                    {
                        WellelinControl currentCollection = NewControl.Parent as WellelinControl;
                        int newPosition = 0;
                        int oldPosition = 0;
                        if (currentCollection != null)
                        {
                            newPosition = currentCollection.LeftControls.IndexOf(NewControl);
                            oldPosition = currentCollection.LeftControls.IndexOf(ChangedControl);
                        }
                        // Removing the control first shifts later items left. For example, moving
                        // A onto C in [A,B,C,D] gives newPosition 2 − 1 = 1 and the result
                        // [B,A,C,D]. Moving D onto B gives [A,D,B,C]. In both directions the
                        // control ends up just before NewControl.
                        if (newPosition > oldPosition)
                        {
                            newPosition--;
                        }
                        if (newIndex == -555)
                        {
                            // Subscribers are given the owning menu rather than the
                            // RibbonTabMenuItems container that holds the items.
                            WellelinControl _parentview = currentCollection;
                            if (_parentview is RibbonTabMenuItems)
                            {
                                _parentview = (_parentview as RibbonTabMenuItems).ParentMenu;
                            }
                            WellelinBeforeControlChangedPositionEventArgs WellelinBeforeControlCPEventArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, _parentview, newPosition);
                            if (ParentRibbonTabView != null)
                            {
                                ParentRibbonTabView.RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlCPEventArgs);
                            }
                            if (WellelinBeforeControlCPEventArgs.Cancel)
                            {
                                return;
                            }
                        }
                        if (currentCollection != null)
                        {
                            // The control is reordered within the same LeftControls list, and the
                            // container is laid out and sized again.
                            currentCollection.LeftControls.RemoveAt(oldPosition);
                            currentCollection.LeftControls.Insert(newPosition, ChangedControl);
                            currentCollection.WellelinRecalcControls();
                            currentCollection.SetControlMinimumSize();
                        }
                        // Reordering inside a group can change the group's width, so the view lays
                        // out its groups again.
                        if (currentCollection is RibbonTabGroup)
                        {
                            ParentRibbonTabView.WellelinRecalcControls();
                        }
                    }
                    else
                    {
                        // Moving to a different container inserts the control at NewControl's
                        // index, which places it just before NewControl.
                        WellelinControl currentCollection = NewControl.Parent as WellelinControl;
                        WellelinControl changedCollection = ChangedControl.Parent as WellelinControl;
                        int newPosition = 0;
                        if (currentCollection != null)
                        {
                            newPosition = currentCollection.LeftControls.IndexOf(NewControl);
                        }
                        if (changedCollection != null)
                        {
                            int oldPosition = changedCollection.LeftControls.IndexOf(ChangedControl);
                        }
                        if (newIndex == -555)
                        {
                            WellelinControl _parentview = currentCollection;
                            if (_parentview is RibbonTabMenuItems)
                            {
                                _parentview = (_parentview as RibbonTabMenuItems).ParentMenu;
                            }
                            WellelinBeforeControlChangedPositionEventArgs WellelinBeforeControlCPEventArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, _parentview, newPosition);
                            if (ParentRibbonTabView != null)
                            {
                                ParentRibbonTabView.RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlCPEventArgs);
                            }
                            if (WellelinBeforeControlCPEventArgs.Cancel)
                            {
                                return;
                            }
                        }
                        if (changedCollection != null)
                        {
                            changedCollection.LeftControls.Remove(ChangedControl);
                        }
                        if (currentCollection != null)
                        {
                            // Assigning Parent moves the control in the window hierarchy.
                            // Inserting into LeftControls sets its layout order.
                            ChangedControl.Parent = currentCollection;
                            currentCollection.LeftControls.Insert(newPosition, ChangedControl);
                            ChangedControl.SetControlMinimumSize();
                            // Groups have SetControlsLocationsToNull called before their size and
                            // layout are recomputed. The same happens for the old container below.
                            if (currentCollection is RibbonTabGroup)
                            {
                                (currentCollection as RibbonTabGroup).SetControlsLocationsToNull();
                            }
                            currentCollection.SetControlMinimumSize();
                            currentCollection.WellelinRecalcControls();
                        }
                        if (changedCollection != null)
                        {
                            if (changedCollection is RibbonTabGroup)
                            {
                                (changedCollection as RibbonTabGroup).SetControlsLocationsToNull();
                            }
                            changedCollection.SetControlMinimumSize();
                            changedCollection.WellelinRecalcControls();
                        }
                        ChangedControl.SetControlSize();
                        if (currentCollection is RibbonTabGroup || changedCollection is RibbonTabGroup)
                        {
                            ParentRibbonTabView.WellelinRecalcControls();
                        }
                        // A flyout anchor whose menu is open has the menu reopened, so the menu
                        // follows the anchor's new place.
                        if (ChangedControl is RibbonTabFlyoutAnchor && (ChangedControl as RibbonTabFlyoutAnchor).IsMenuShown)
                        {
                            ChangedControl.ReOpenMenu();
                        }
                    }
                }
                else if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                {
                    // In this path, an explicit index is used as is (clamped below). The -555
                    // value means the index is derived from NewPoint.
                    bool setPosition = newIndex != -555;
                    if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                    {
                        WellelinControl newDropPosition = NewControl;
                        WellelinControl changedParent = ChangedControl.Parent as WellelinControl;
                        int newPosition = 0;
                        if (setPosition)
                        {
                            newPosition = newIndex;
                        }
                        else
                        {
                            if (newDropPosition != null)
                            {
                                // NewPoint is in screen coordinates, so it is converted into the
                                // target container's client space before hit-testing its children.
                                Point childPoint = newDropPosition.PointToClient(NewPoint);
                                newPosition = 0;
                                WellelinControl foundedControl = null;
                                int curCollumn = 1;
                                int groupColumns = 0;
                                bool afterFound = false;
                                foreach (WellelinControl child in newDropPosition.LeftControls)
                                {
                                    // The view lays out its children horizontally. The index
                                    // becomes one past the last child whose Right is left of the
                                    // point. For example, with Right edges at 120, 200 and 300 and
                                    // X = 250, the index is 2, between the second and third child.
                                    if (newDropPosition is RibbonTabView)
                                    {
                                        if (child.Right < childPoint.X)
                                        {
                                            newPosition = newDropPosition.LeftControls.IndexOf(child) + 1;
                                        }
                                        if (childPoint.X < child.Right)
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                    else if (newDropPosition is RibbonTabColorPicker || newDropPosition is RibbonTabGallery)
                                    {
                                        // Grid containers use min(ControlsCount, Columns) as the
                                        // column count. The child's Top is lowered by the scaled
                                        // border indent, so each row's hit area reaches up into
                                        // the indent.
                                        int bordersI = 0, columns = RibbonTabView.CaptionInterspace;
                                        if (newDropPosition is RibbonTabColorPicker)
                                        {
                                            bordersI = GetSizeFromDpiInt((newDropPosition as RibbonTabColorPicker).BordersIndent);
                                            columns = newDropPosition.ControlsCount < (newDropPosition as RibbonTabColorPicker).Columns ? newDropPosition.ControlsCount : (newDropPosition as RibbonTabColorPicker).Columns;
                                        }
                                        else if (newDropPosition is RibbonTabGallery)
                                        {
                                            bordersI = GetSizeFromDpiInt((newDropPosition as RibbonTabGallery).BordersIndent);
                                            columns = newDropPosition.ControlsCount < (newDropPosition as RibbonTabGallery).Columns ? newDropPosition.ControlsCount : (newDropPosition as RibbonTabGallery).Columns;
                                        }
                                        // The first child in the pointer's row whose Left is at or
                                        // right of the pointer is the insertion point, and the
                                        // control goes before it.
                                        if (child.Left >= childPoint.X && child.Top - bordersI <= childPoint.Y && child.Bottom >= childPoint.Y)
                                        {
                                            foundedControl = child;
                                            break;
                                        }
                                        else if (curCollumn == columns && child.Top - bordersI <= childPoint.Y && child.Bottom >= childPoint.Y)
                                        {
                                            int next = newDropPosition.LeftControls.IndexOf(child) + 1;
                                            if (newDropPosition == changedParent && next - newDropPosition.LeftControls.IndexOf(ChangedControl) == 1)
                                            {
                                                return;
                                            }
                                            if (next < newDropPosition.LeftControls.Count)
                                            {
                                                afterFound = true;
                                                foundedControl = newDropPosition.LeftControls[next];
                                                break;
                                            }
                                        }
                                        // curCollumn cycles from 1 to columns over the children.
                                        // With 3 columns, children 0, 1, 2 are in columns 1, 2, 3,
                                        // and child 3 starts again at column 1.
                                        if (curCollumn >= columns)
                                        {
                                            curCollumn = 1;
                                        }
                                        else
                                        {
                                            curCollumn++;
                                        }
                                        continue;
                                    }
                                    else if (newDropPosition is RibbonTabGroup)
                                    {
                                        // In a group, the first child whose Top is at or below the
                                        // pointer and whose horizontal span contains it is the
                                        // insertion point.
                                        if (child.Top >= childPoint.Y && child.Left <= childPoint.X && child.Right >= childPoint.X)
                                        {
                                            foundedControl = child;
                                            break;
                                        }
                                        groupColumns++;
                                        // When ShouldMoveToNextColumn reports the end of a column
                                        // and the pointer is below that child within its span, the
                                        // drop targets the next child. The column counter then
                                        // restarts.
                                        bool GoToNextColumn = (newDropPosition as RibbonTabGroup).ShouldMoveToNextColumn(child, groupColumns);
                                        if (GoToNextColumn)
                                        {
                                            if (childPoint.X >= child.Left && childPoint.X <= child.Right && childPoint.Y > child.Bottom)
                                            {
                                                int next = newDropPosition.LeftControls.IndexOf(child) + 1;
                                                if (newDropPosition == changedParent && next - newDropPosition.LeftControls.IndexOf(ChangedControl) == 1)
                                                {
                                                    return;
                                                }
                                                if (next < newDropPosition.ControlsCount)
                                                {
                                                    afterFound = true;
                                                    foundedControl = newDropPosition.LeftControls[next];
                                                    break;
                                                }
                                            }
                                            groupColumns = 0;
                                        }
                                        continue;
                                    }
                                    // Other containers stack their children vertically. The index
                                    // becomes one past the last child whose Bottom is above the
                                    // pointer, and the scan stops at the first child whose Bottom
                                    // is below it.
                                    if (child.Bottom < childPoint.Y)
                                    {
                                        newPosition = newDropPosition.LeftControls.IndexOf(child) + 1;
                                    }
                                    if (childPoint.Y < child.Bottom)
                                    {
                                        break;
                                    }
                                }
                                if (newDropPosition is RibbonTabColorPicker || newDropPosition is RibbonTabGallery || newDropPosition is RibbonTabGroup)
                                {
                                    // With no hit in a grid or group, the control is appended at
                                    // the end, or at 0 when the container is empty.
                                    if (foundedControl == null)
                                    {
                                        if (newDropPosition.ControlsCount > 0)
                                        {
                                            foundedControl = newDropPosition.LeftControls[newDropPosition.LeftControls.Count - 1];
                                            newPosition = newDropPosition.LeftControls.IndexOf(foundedControl) + 1;
                                        }
                                        else
                                        {
                                            newPosition = 0;
                                        }
                                    }
                                    else
                                    {
                                        newPosition = newDropPosition.LeftControls.IndexOf(foundedControl);
                                        // Hitting the dragged control's own index means there is
                                        // nothing to move.
                                        if (newPosition == newDropPosition.LeftControls.IndexOf(ChangedControl))
                                        {
                                            return;
                                        }
                                        if (newDropPosition == changedParent)
                                        {
                                            if (afterFound)
                                            {
                                                // For an after-row target in the same container, the
                                                // index is reduced by one when the control currently
                                                // sits earlier, because removing it shifts the
                                                // target left.
                                                if (newDropPosition.LeftControls.IndexOf(ChangedControl) < newPosition)
                                                {
                                                    newPosition--;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (newDropPosition != null && changedParent != null)
                            {
                                if (newDropPosition == changedParent)
                                {
                                    if (newPosition == newDropPosition.LeftControls.IndexOf(ChangedControl))
                                    {
                                        return;
                                    }
                                    // Dropping past the end when the control is already last in
                                    // the same container is a no-op. For example, with a count of
                                    // 4, the control at index 3 and newPosition 4, the method
                                    // returns.
                                    if (newPosition == newDropPosition.LeftControls.Count)
                                    {
                                        if (newDropPosition.LeftControls.IndexOf(ChangedControl) == newPosition - 1)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            // Indexes beyond the list are clamped to the end.
                            if (newDropPosition != null && newPosition > newDropPosition.LeftControls.Count)
                            {
                                newPosition = newDropPosition.LeftControls.Count;
                            }
                        }
                        // The before event is raised only for computed positions. An explicit
                        // index moves without asking subscribers.
                        if (newIndex == -555)
                        {
                            WellelinControl _parentview = newDropPosition;
                            if (_parentview is RibbonTabMenuItems)
                            {
                                _parentview = (_parentview as RibbonTabMenuItems).ParentMenu;
                            }
                            WellelinBeforeControlChangedPositionEventArgs WellelinBeforeControlCPEventArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, _parentview, newPosition);
                            if (ParentRibbonTabView != null)
                            {
                                ParentRibbonTabView.RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlCPEventArgs);
                            }
                            if (WellelinBeforeControlCPEventArgs.Cancel)
                            {
                                return;
                            }
                        }
                        // Parent is reassigned before the control is removed from the old
                        // LeftControls. The insertion index was computed before that removal.
                        ChangedControl.Parent = newDropPosition;
                        if (changedParent != null)
                        {
                            changedParent.LeftControls.Remove(ChangedControl);
                        }
                        if (newDropPosition != null)
                        {
                            newDropPosition.LeftControls.Insert(newPosition, ChangedControl);
                            ChangedControl.SetControlMinimumSize();
                            if (newDropPosition is RibbonTabGroup)
                            {
                                (newDropPosition as RibbonTabGroup).SetControlsLocationsToNull();
                            }
                            newDropPosition.SetControlMinimumSize();
                            newDropPosition.WellelinRecalcControls();
                            // A menu section's size affects its own parent, so that parent is laid
                            // out again as well. The old container gets the same treatment below.
                            if (newDropPosition is RibbonTabMenuSection)
                            {
                                (newDropPosition.Parent as WellelinControl).WellelinRecalcControls();
                            }
                        }
                        if (changedParent != null)
                        {
                            if (changedParent is RibbonTabGroup)
                            {
                                (changedParent as RibbonTabGroup).SetControlsLocationsToNull();
                            }
                            changedParent.SetControlMinimumSize();
                            changedParent.WellelinRecalcControls();
                            if (changedParent is RibbonTabMenuSection)
                            {
                                (changedParent.Parent as WellelinControl).WellelinRecalcControls();
                            }
                        }
                        ChangedControl.SetControlSize();
                        // Whenever a group is involved, the view re-runs its horizontal layout
                        // because group widths may have changed.
                        if (newDropPosition is RibbonTabGroup || changedParent is RibbonTabGroup)
                        {
                            ParentRibbonTabView.WellelinRecalcControls();
                        }
                        if (ChangedControl is RibbonTabFlyoutAnchor && (ChangedControl as RibbonTabFlyoutAnchor).IsMenuShown)
                        {
                            ChangedControl.ReOpenMenu();
                        }
                    }
                    else
                    {
                        // An ancestor-only target accepts only computed positions. A call with an
                        // explicit index returns without moving anything.
                        if (setPosition)
                        {
                            return;
                        }
                        // The target container is the allowed-parent ancestor of NewControl. The
                        // control is inserted at the index of the previous control that
                        // GetPreviousControlIncludeParentType reports, or at 0 when there is none.
                        WellelinControl newDropPosition = WellelinService.GetFirstIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                        WellelinControl oldDropParent = ChangedControl.Parent as WellelinControl;
                        WellelinControl prevDropControl = WellelinService.GetPreviousControlIncludeParentType(NewControl, ChangedControl.DragAndDropParents);

                        int newPosition = 0;
                        int oldPosition = 0;
                        if (newDropPosition != null && prevDropControl != null)
                        {
                            newPosition = newDropPosition.LeftControls.IndexOf(prevDropControl);
                        }
                        if (oldDropParent != null)
                        {
                            oldPosition = oldDropParent.LeftControls.IndexOf(ChangedControl);
                        }
                        // An index one past the old one in the same container means the control would
                        // end up where it already is.
                        if (newDropPosition == oldDropParent && newPosition - oldPosition == 1)
                        {
                            return;
                        }
                        if (newDropPosition != null && newPosition > newDropPosition.LeftControls.Count)
                        {
                            newPosition--;
                        }
                        if (newIndex == -555)
                        {
                            WellelinControl _parentview = newDropPosition;
                            if (_parentview is RibbonTabMenuItems)
                            {
                                _parentview = (_parentview as RibbonTabMenuItems).ParentMenu;
                            }
                            WellelinBeforeControlChangedPositionEventArgs WellelinBeforeControlCPEventArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, _parentview, newPosition);
                            if (ParentRibbonTabView != null)
                            {
                                ParentRibbonTabView.RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlCPEventArgs);
                            }
                            if (WellelinBeforeControlCPEventArgs.Cancel)
                            {
                                return;
                            }
                        }
                        if (oldDropParent != null)
                        {
                            oldDropParent.LeftControls.Remove(ChangedControl);
                        }
                        // Parent is reassigned unless prevDropControl exists and shares
                        // ChangedControl's current Parent. Removing the control from LeftControls
                        // above does not change its Parent.
                        if (prevDropControl == null || prevDropControl.Parent != ChangedControl.Parent)
                        {
                            ChangedControl.Parent = newDropPosition;
                        }
                        if (newDropPosition != null)
                        {
                            newDropPosition.LeftControls.Insert(newPosition, ChangedControl);
                            ChangedControl.SetControlMinimumSize();
                        }
                        // The control's own size is recomputed before both containers are sized
                        // and laid out again.
                        ChangedControl.SetControlSize();
                        if (newDropPosition != null)
                        {
                            if (newDropPosition is RibbonTabGroup)
                            {
                                (newDropPosition as RibbonTabGroup).SetControlsLocationsToNull();
                            }
                            newDropPosition.SetControlMinimumSize();
                            newDropPosition.WellelinRecalcControls();
                        }
                        if (oldDropParent != null)
                        {
                            if (oldDropParent is RibbonTabGroup)
                            {
                                (oldDropParent as RibbonTabGroup).SetControlsLocationsToNull();
                            }
                            oldDropParent.SetControlMinimumSize();
                            oldDropParent.WellelinRecalcControls();
                        }
                        if (newDropPosition is RibbonTabGroup || oldDropParent is RibbonTabGroup)
                        {
                            ParentRibbonTabView.WellelinRecalcControls();
                        }
                        if (ChangedControl is RibbonTabFlyoutAnchor && (ChangedControl as RibbonTabFlyoutAnchor).IsMenuShown)
                        {
                            ChangedControl.ReOpenMenu();
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Resumes the layout suspended at the start. This runs after early returns and
                // after any exception swallowed by the catch above.
                this.ResumeLayout();
            }
        }
        #endregion
    }
}
