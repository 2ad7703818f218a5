/*
 * Designer surface for a ribbon application menu: it creates a root RibbonMenuItems, tracks the
 * selected control and opens or closes the menus around it, and moves controls between parents
 * during drag and drop. Eight events with lock-free add and remove accessors let host code watch
 * or cancel selection changes, additions, removals, moves and position changes; internal Raise
 * methods fire them. SelectedControl invokes its event straight from the backing field and commits
 * only when the change is not cancelled. WellelinChangeControlPos handles its drop cases between
 * SuspendLayout and ResumeLayout, and BeginUpdate/EndUpdate latch a one-time resize of WellelinTab
 * columns.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;


#endregion

namespace ObroVik.Design.WellelinDesigner
{
#region RibbonMenuView
    [System.ComponentModel.ToolboxItem(false), ComVisible(false)]
    public class RibbonMenuView : WellelinControl
    {
        #region Var

        internal WellelinCustomContextMenu CustomContextMenu;
        /// <summary>
        /// Cleared, together with every child's Checked flag, by UncheckAll.
        /// </summary>
        internal WellelinControl LastCheckedLeftControl;
        public bool EnableDragAndDrop;
        public bool EnableCustomContextMenu;
        internal WellelinDragDropLine DragDropLine;
        private WellelinOfficeThemeStyleEnum officeStyle;
        private WellelinOfficeApplicationStyleEnum officeApplication;
        /// <summary>
        /// One-way latch behind UpdateControlsSizes; it starts false.
        /// </summary>
        private bool updateControlsSizes;
        internal bool ResetActivated;
        /// <summary>
        /// The menu opened most recently. SelectedControl closes it and sets this field to null
        /// when the newly selected control has AllowedCloseMenuIfSelected.
        /// </summary>
        internal WellelinControl LatestOpenedMenu;
        private WellelinControl selectedControl;
        /// <summary>
        /// Root item list, built in the constructor with this view as both its view and its parent
        /// menu. SelectedControl uses the MainItems of the nearest RibbonMenuView to open the path
        /// to a selected item.
        /// </summary>
        public RibbonMenuItems MainItems;
        /// <summary>
        /// Controls listed here take the first branch of WellelinChangeControlPos, which removes
        /// them from this list in both of its sub-cases.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();
        internal int OccupiedID = Int32.MinValue;
        public bool EnableDragAndDropPreviewLine = true;
        public bool EnableDPIScaling = true;
        #endregion

        #region Events

        /// <summary>
        /// Backing delegates for the eight events below, in declaration order. The Raise methods
        /// read these fields directly, and SelectedControl invokes the first one itself.
        /// </summary>
        private WellelinBeforeSelectedChanged_EventHandler m;
        private WellelinBeforeControlAdded_EventHandler n;
        private WellelinAfterControlAdded_EventHandler o;
        private WellelinBeforeControlRemoved_EventHandler p;
        private WellelinBeforeControlMoved_EventHandler q;
        private WellelinBeforeControlChangedPosition_EventHandler r;
        private WellelinControlDoubleClicked_EventHandler s;
        private WellelinControlRightMouseButtonUp_EventHandler t;
        /// <summary>
        /// Each add and remove accessor swaps the delegate with Interlocked.CompareExchange and
        /// loops until no other thread changed the field in between, so concurrent subscribe and
        /// unsubscribe calls are not lost.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged
        {
            add
            {
                WellelinBeforeSelectedChanged_EventHandler event2 = this.m;
                WellelinBeforeSelectedChanged_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeSelectedChanged_EventHandler>(ref this.m, (WellelinBeforeSelectedChanged_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinBeforeSelectedChanged_EventHandler event2 = this.m;
                WellelinBeforeSelectedChanged_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeSelectedChanged_EventHandler>(ref this.m, (WellelinBeforeSelectedChanged_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded
        {
            add
            {
                WellelinBeforeControlAdded_EventHandler event2 = this.n;
                WellelinBeforeControlAdded_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlAdded_EventHandler>(ref this.n, (WellelinBeforeControlAdded_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinBeforeControlAdded_EventHandler event2 = this.n;
                WellelinBeforeControlAdded_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlAdded_EventHandler>(ref this.n, (WellelinBeforeControlAdded_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        /// <summary>
        /// Each Raise method calls the subscribers synchronously, with this view as sender, and
        /// does nothing when none are attached. The caller reads any cancellation from the event
        /// args afterwards.
        /// </summary>
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
        {
            if (this.n != null)
            {
                this.n(this, e);
            }
        }
        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded
        {
            add
            {
                WellelinAfterControlAdded_EventHandler event2 = this.o;
                WellelinAfterControlAdded_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinAfterControlAdded_EventHandler>(ref this.o, (WellelinAfterControlAdded_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinAfterControlAdded_EventHandler event2 = this.o;
                WellelinAfterControlAdded_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinAfterControlAdded_EventHandler>(ref this.o, (WellelinAfterControlAdded_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
        {
            if (this.o != null)
            {
                this.o(this, e);
            }
        }
        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved
        {
            add
            {
                WellelinBeforeControlRemoved_EventHandler event2 = this.p;
                WellelinBeforeControlRemoved_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlRemoved_EventHandler>(ref this.p, (WellelinBeforeControlRemoved_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinBeforeControlRemoved_EventHandler event2 = this.p;
                WellelinBeforeControlRemoved_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlRemoved_EventHandler>(ref this.p, (WellelinBeforeControlRemoved_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e)
        {
            if (this.p != null)
            {
                this.p(this, e);
            }
        }
        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved
        {
            add
            {
                WellelinBeforeControlMoved_EventHandler event2 = this.q;
                WellelinBeforeControlMoved_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlMoved_EventHandler>(ref this.q, (WellelinBeforeControlMoved_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinBeforeControlMoved_EventHandler event2 = this.q;
                WellelinBeforeControlMoved_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlMoved_EventHandler>(ref this.q, (WellelinBeforeControlMoved_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
        {
            if (this.q != null)
            {
                this.q(this, e);
            }
        }
        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition
        {
            add
            {
                WellelinBeforeControlChangedPosition_EventHandler event2 = this.r;
                WellelinBeforeControlChangedPosition_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlChangedPosition_EventHandler>(ref this.r, (WellelinBeforeControlChangedPosition_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinBeforeControlChangedPosition_EventHandler event2 = this.r;
                WellelinBeforeControlChangedPosition_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlChangedPosition_EventHandler>(ref this.r, (WellelinBeforeControlChangedPosition_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        /// <summary>
        /// Every move path in WellelinChangeControlPos raises this before touching any list and aborts
        /// if Cancel is set.
        /// </summary>
        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
        {
            if (this.r != null)
            {
                this.r(this, e);
            }
        }
        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked
        {
            add
            {
                WellelinControlDoubleClicked_EventHandler event2 = this.s;
                WellelinControlDoubleClicked_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinControlDoubleClicked_EventHandler>(ref this.s, (WellelinControlDoubleClicked_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinControlDoubleClicked_EventHandler event2 = this.s;
                WellelinControlDoubleClicked_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinControlDoubleClicked_EventHandler>(ref this.s, (WellelinControlDoubleClicked_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
        {
            if (this.s != null)
            {
                this.s(this, e);
            }
        }
        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp
        {
            add
            {
                WellelinControlRightMouseButtonUp_EventHandler event2 = this.t;
                WellelinControlRightMouseButtonUp_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinControlRightMouseButtonUp_EventHandler>(ref this.t, (WellelinControlRightMouseButtonUp_EventHandler)System.Delegate.Combine(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
            remove
            {
                WellelinControlRightMouseButtonUp_EventHandler event2 = this.t;
                WellelinControlRightMouseButtonUp_EventHandler event3;
                do
                {
                    event3 = event2;
                    event2 = System.Threading.Interlocked.CompareExchange<WellelinControlRightMouseButtonUp_EventHandler>(ref this.t, (WellelinControlRightMouseButtonUp_EventHandler)System.Delegate.Remove(event3, value), event3);
                }
                while (!object.ReferenceEquals(event2, event3));
            }
        }
        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
        {
            if (this.t != null)
            {
                this.t(this, e);
            }
        }

        #endregion
        
        #region Init Office View Style
        
        #region Init

        /// <summary>
        /// Only direct children in LeftControls are invalidated.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl item in LeftControls)
            {
                item.Invalidate();
            }
        }

        public WellelinOfficeThemeStyleEnum OfficeStyle
        {
            get
            {
                return officeStyle;
            }
            set
            {
                // Assigning the current value does nothing; a real change repaints the view and
                // each of its left controls.
                if (officeStyle == value)
                    return;

                officeStyle = value;
                this.Invalidate();
                InvalidateLeftControls();
            }
        }
        public WellelinOfficeApplicationStyleEnum OfficeApplication
        {
            get
            {
                return officeApplication;
            }
            set
            {
                if (officeApplication == value)
                    return;

                officeApplication = value;
                this.Invalidate();
                InvalidateLeftControls();
            }
        }
        
        #endregion
        
        #endregion

        #region Update,Begin,End,SelectedControl

        internal bool UpdateControlsSizes
        {
            get
            {
                return updateControlsSizes;
            }
            set
            {
                // Once the field is true it can never change again, because the guard returns
                // whenever it is already true. A BeginUpdate after the first EndUpdate therefore
                // does nothing, and WellelinTab columns are resized only on that first
                // false-to-true transition.
                if (value == updateControlsSizes || updateControlsSizes)
                    return;
                updateControlsSizes = value;
                if (updateControlsSizes)
                {
                    foreach (WellelinControl control in this.LeftControls)
                    {
                        if (control is WellelinTab)
                            (control as WellelinTab).ResizeColums();
                    }
                }
            }
        }

        public void BeginUpdate()
        {
            // The field starts false, so before any EndUpdate this only keeps it false.
            UpdateControlsSizes = false;
        }

        /// <summary>
        /// The first call resizes the columns of every WellelinTab among the left controls.
        /// </summary>
        public void EndUpdate()
        {
            UpdateControlsSizes = true;
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            // MainItems, the context menu and the drag line are disposed with any exception
            // swallowed, so base.Dispose always runs. Only the last two fields are set to null.
            try
            {
                if (MainItems != null)
                    MainItems.Dispose();
                if (this.CustomContextMenu != null)
                {
                    this.CustomContextMenu.Dispose();
                    this.CustomContextMenu = null;
                }
                if (this.DragDropLine != null)
                {
                    this.DragDropLine.Dispose();
                    this.DragDropLine = null;
                }
            }
            catch
            {
            }
            base.Dispose(disposing);
        }

        #region SelectedControl

        /// <summary>
        /// A new selection runs a fixed sequence: filter, cancellable event, store and repaint,
        /// close other menus, open the selected menu, then open the path to it from MainItems.
        /// </summary>
        public WellelinControl SelectedControl
        {
            get
            {
                return this.selectedControl;
            }
            set
            {
                // Any RibbonMenuView, this one included, is refused. So is a RibbonMenuItems whose
                // ParentMenu is another RibbonMenuItems or a RibbonMenuGallery. In both cases the
                // selection stays unchanged and no event is raised.
                if (value is RibbonMenuView) return;

                if (value is RibbonMenuItems && ((value as RibbonMenuItems).ParentMenu != null))
                    if (((value as RibbonMenuItems).ParentMenu is RibbonMenuItems) || ((value as RibbonMenuItems).ParentMenu is RibbonMenuGallery))
                        return;
                
                // Work happens only on a real change; the old selection is kept so that it can be
                // repainted after the switch.
                if (this.selectedControl != value)
                {
                    WellelinControl previousSelectedControl = this.selectedControl;
                    if (value == this)
                        value = this.MainItems;
                    // Subscribers see the candidate before it is stored. Setting Cancel keeps the
                    // old selection, repaints nothing and opens or closes no menu. The message
                    // argument is passed as an empty string.
                    if (this.m != null)
                    {
                        string invalidMessage = "";
                        WellelinBeforeSelectedChangedEventArgs eventArgs = new WellelinBeforeSelectedChangedEventArgs(value, invalidMessage);
                        this.m(this, eventArgs);
                        if (eventArgs.Cancel)
                            return;
                    }

                    this.selectedControl = value;
                    if (previousSelectedControl != null)
                        previousSelectedControl.Invalidate();
                    this.selectedControl.Invalidate();

                    // Menus are tidied in one of two exclusive ways. A tracked open menu is closed
                    // and forgotten when the new control allows it. Otherwise CloseMenu is called
                    // on every sibling under the same WellelinControl parent that is a split
                    // button, item list or gallery.
                    if ((LatestOpenedMenu != null) && (selectedControl.AllowedCloseMenuIfSelected))
                    {
                        LatestOpenedMenu.CloseMenu();
                        LatestOpenedMenu = null;
                    }
                    else
                        if ((this.selectedControl.Parent != null) && (this.selectedControl.Parent is WellelinControl))
                        {
                            foreach (WellelinControl Control in (this.selectedControl.Parent as WellelinControl).LeftControls)
                            {
                                if (Control != this.selectedControl)
                                {
                                    if (Control is RibbonMenuSplitButton)
                                        (Control as RibbonMenuSplitButton).CloseMenu();
                                    if (Control is RibbonMenuItems)
                                        (Control as RibbonMenuItems).CloseMenu();
                                    if (Control is RibbonMenuGallery)
                                        (Control as RibbonMenuGallery).CloseMenu();
                                }
                            }
                        }

                    // The selected control's own menu is opened after its siblings' menus have
                    // been closed.
                    if (this.selectedControl is RibbonMenuSplitButton)
                        (this.selectedControl as RibbonMenuSplitButton).OpenMenu();
                    else if (this.selectedControl is RibbonMenuItems)
                        (this.selectedControl as RibbonMenuItems).OpenMenu();
                    else if (this.selectedControl is RibbonMenuGallery)
                        (this.selectedControl as RibbonMenuGallery).OpenMenu();
                    
                    // For menu item types, the nearest RibbonMenuView ancestor found by
                    // WellelinService has its MainItems open the menus leading to the selection. A
                    // selected RibbonMenuItem is also scrolled into view inside its parent, which
                    // the code casts to RibbonMenuGalleryItemsContainer.
                    if (this.selectedControl is RibbonMenuSplitButton ||
                        this.selectedControl is RibbonMenuItems ||
                        this.selectedControl is RibbonMenuButton ||
                        this.selectedControl is RibbonMenuCheckBox ||
                        this.selectedControl is RibbonMenuSeparator ||
                        this.selectedControl is RibbonMenuGallery ||
                        this.selectedControl is RibbonMenuItem)
                    {
                        List<Type> views = new List<Type>();
                        views.Add(typeof(RibbonMenuView));
                        WellelinControl menu = WellelinService.GetFirstIncludeParentType(this.selectedControl, views);
                        if (menu != null)
                            (menu as RibbonMenuView).MainItems.OpenMenuToSelectedControl();
                        if ((this.selectedControl is RibbonMenuItem) && (selectedControl.Parent != null))
                            (selectedControl.Parent as RibbonMenuGalleryItemsContainer).ScrollControlIntoView(this.selectedControl);
                    }
                }
            }
        }

        #endregion
        #region Init

        /// <summary>
        /// ParentRibbonView points at the view itself and is set before MainItems is created with
        /// this view as both view and parent menu. MainItems is shown at once, and the view itself
        /// does not allow drag and drop.
        /// </summary>
        public RibbonMenuView()
        {
            this.CustomContextMenu = null;
            this.DragDropLine = null;
            this.OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            this.OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;

            this.ParentWellelinView = null;
            this.ParentRibbonView = this;
            this.IsDragAndDropAllowed = false;
            this.AutoScroll = true;
            this.TopControlsInterspace = 5;
            MainItems = new RibbonMenuItems(this, this);
            MainItems.ShowMenu();
        }

        #endregion
        #region FillDragAndDropDefaultsLists

        /// <summary>
        /// Overridden with an empty body, so the base implementation does not run for this view.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
        }

        #endregion
        #region UncheckAll, RefreshLeftControls

        /// <summary>
        /// Clears Checked on direct children only.
        /// </summary>
        internal void UncheckAll()
        {
            LastCheckedLeftControl = null;
            foreach (WellelinControl control in this.LeftControls)
            {
                control.Checked = false;
            }
        }

        /// <summary>
        /// Only visible children are invalidated, between SuspendLayout and ResumeLayout.
        /// </summary>
        internal void RefreshLeftControls()
        {
            this.SuspendLayout();
            foreach (Control Control in this.LeftControls)
            {
                if (Control.Visible)
                    Control.Invalidate();
            }
            this.ResumeLayout();
        }

        #endregion
        #region OnScroll, OnMouseWheel
        /// <summary>
        /// Every scroll and wheel step invalidates the whole view, so the view, including its white
        /// background, is repainted after the offset changes.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.Invalidate();
            base.OnMouseWheel(e);
        }
        #endregion
        #region OnPaint

        protected override void OnPaint(PaintEventArgs e)
        {
            // White is filled before base.OnPaint, so anything the base draws lands on top of it.
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(whiteBrush, this.DisplayRectangle);
            whiteBrush.Dispose();
            base.OnPaint(e);
        }

        #endregion
        #region WellelinChangeControlPos
        /// <summary>
        /// Moves ChangedControl after a drop on NewControl. NewPoint is passed to PointToClient, so
        /// it is in screen coordinates, and newIndex is an explicit index unless it is -555. A
        /// control still in ParentRibbonView.AddedControls is placed directly. Otherwise a shuffle
        /// reorders it next to the target, or a drop into an allowed parent inserts it at an index.
        /// Any exception is caught and ignored, so the lists keep whatever changes were made before
        /// it.
        /// </summary>
        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            try
            {
                this.SuspendLayout();

                #region Draging with CTRL

                // A null target does nothing, and the finally block still resumes layout.
                if (NewControl == null)
                    return;

                // Controls still waiting in AddedControls are placed without raising
                // WellelinBeforeControlChangedPosition, so this branch cannot be cancelled.
                if (this.ParentRibbonView != null && this.ParentRibbonView.AddedControls.Contains(ChangedControl))
                {
                    // A drop on a top-level RibbonMenuItems (one with no ParentMenu) goes to its
                    // ControlsList instead.
                    if (NewControl is RibbonMenuItems && (NewControl as RibbonMenuItems).ParentMenu == null)
                        NewControl = (NewControl as RibbonMenuItems).ControlsList;

                    // A RibbonMenuItems dropped on anything that is not a RibbonMenuItems only
                    // leaves AddedControls. Only a RibbonMenuSplitButton target adopts it,
                    // becoming its ParentMenu and taking it as ControlsList; for other targets
                    // this method attaches it nowhere.
                    if (ChangedControl is RibbonMenuItems && !(NewControl is RibbonMenuItems))
                    {
                        this.ParentRibbonView.AddedControls.Remove(ChangedControl);

                        if (NewControl is RibbonMenuSplitButton)
                        {
                            (ChangedControl as RibbonMenuItems).ParentMenu = NewControl;
                            (NewControl as RibbonMenuSplitButton).ControlsList = ChangedControl as RibbonMenuItems;
                        }
                    }
                    else
                    {
                        if (ChangedControl is RibbonMenuItems)
                        {

                            // A RibbonMenuItems placed here is made visible and interactive, and
                            // it gets a new sub-list created with the ribbon view and itself as
                            // parent menu.
                            ChangedControl.Visible = true;
                            ChangedControl.IsMouseOverInvalidate = true;
                            ChangedControl.IsDragAndDropAllowed = true;
                            ChangedControl.HelperTextAllowed = true;
                            ChangedControl.AllowedCloseMenuIfSelected = false;
                            ChangedControl.EnabledStateAllowed = true;


                            (ChangedControl as RibbonMenuItems).ControlsList = new RibbonMenuItems(this.ParentRibbonView, ChangedControl);
                        }

                        ParentRibbonView.AddedControls.Remove(ChangedControl);

                        // The control is appended at the end of both the target's LeftControls,
                        // which the recalc methods iterate, and its Controls collection.
                        NewControl.LeftControls.Add(ChangedControl);
                        NewControl.Controls.Add(ChangedControl);

                        // The target is laid out and resized first, ChangedControl then gets its
                        // own sizes, and the target's child widths are reset last.
                        NewControl.WellelinRecalcControls();
                        NewControl.SetControlMinimumSize();
                        NewControl.Invalidate();
                        ChangedControl.SetControlMinimumSize();
                        ChangedControl.SetControlSize();
                        NewControl.WellelinResetControlsWidth();

                    }

                    return;
                }
                #endregion

                // Shuffle case: ChangedControl's DragAndDropShuffles contains the target's type
                // and newIndex is -555. The control takes the target's place, and the target moves
                // after it.
                if (ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType())
                    && newIndex == -555)
                {
                    // Same parent: a reorder within one LeftControls list. With no WellelinControl
                    // parent both indices stay 0 and no list is touched.
                    if (ChangedControl.Parent == NewControl.Parent)
                    {
                        WellelinControl Parent = NewControl.Parent as WellelinControl;

                        int NewControlIndex = 0;
                        int ChangedControlIndex = 0;
                        if (Parent != null)
                        {
                            NewControlIndex = Parent.LeftControls.IndexOf(NewControl);
                            ChangedControlIndex = Parent.LeftControls.IndexOf(ChangedControl);
                        }

                        WellelinBeforeControlChangedPositionEventArgs eventArgs =
                            new WellelinBeforeControlChangedPositionEventArgs(
                            ChangedControl, Parent, NewControlIndex);

                        if (ParentRibbonView != null)
                            ParentRibbonView.RaiseWellelinBeforeControlChangedPosition(eventArgs);
                        if (eventArgs.Cancel)
                            return;

                        // Removing first shifts later items up, so a forward move needs one less.
                        // Moving index 1 before index 4 in A B C D E removes B and inserts it at
                        // 3, giving A C D B E; a backward move keeps the index. The event still
                        // receives the unadjusted index.
                        if (NewControlIndex > ChangedControlIndex)
                            NewControlIndex--;

                        if (Parent != null)
                        {
                            Parent.LeftControls.RemoveAt(ChangedControlIndex);
                            Parent.LeftControls.Insert(NewControlIndex, ChangedControl);
                            Parent.WellelinRecalcControls();
                            Parent.SetControlMinimumSize();
                        }
                    }
                    else
                    {
                        // Different parents: the event gets the target's index in the new parent.
                        // The control then leaves the old list, takes the new parent and is
                        // inserted at that index, before the target. Both parents are laid out
                        // again, the new one first.
                        WellelinControl NewParent = NewControl.Parent as WellelinControl;
                        WellelinControl OldParent = ChangedControl.Parent as WellelinControl;

                        int NewControlIndex = 0;
                        if (NewParent != null)
                            NewControlIndex = NewParent.LeftControls.IndexOf(NewControl);

                        int ChangedControlIndex = 0;
                        if (OldParent != null)
                            ChangedControlIndex = OldParent.LeftControls.IndexOf(ChangedControl);

                        WellelinBeforeControlChangedPositionEventArgs eventArgs =
                            new WellelinBeforeControlChangedPositionEventArgs(
                            ChangedControl, NewParent, NewControlIndex);

                        if (ParentRibbonView != null)
                            ParentRibbonView.RaiseWellelinBeforeControlChangedPosition(eventArgs);
                        if (eventArgs.Cancel)
                            return;

                        if (OldParent != null)
                            OldParent.LeftControls.Remove(ChangedControl);

                        if (NewParent != null)
                        {
                            ChangedControl.Parent = NewParent;
                            NewParent.LeftControls.Insert(NewControlIndex, ChangedControl);
                            NewParent.WellelinRecalcControls();
                            NewParent.SetControlMinimumSize();
                        }

                        if (OldParent != null)
                        {
                            OldParent.WellelinRecalcControls();
                            OldParent.SetControlMinimumSize();
                        }

                        ChangedControl.SetControlSize();
                    }
                }
                else
                    if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                    {
                        // Parent case, entered when WellelinService.IsIncludeParentType accepts
                        // NewControl for ChangedControl.DragAndDropParents. Any newIndex other
                        // than -555 is used as an explicit insertion index.
                        bool insertParent = (newIndex != -555) ? true : false;
                        // The target itself becomes the new parent when its own type is allowed or
                        // an explicit index was given.
                        if ((ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                            || (insertParent))
                        {
                            WellelinControl WeNeedParent = NewControl;
                            WellelinControl OldParent = ChangedControl.Parent as WellelinControl;
                            int ActualNewControlIndex = 0;
                            if (insertParent)
                                ActualNewControlIndex = newIndex;
                            else
                                if (WeNeedParent != null)
                                {
                                    // Without an index, the drop point is converted to the
                                    // target's client coordinates. The index is one past the last
                                    // child whose Bottom is above it, and the loop stops at the
                                    // first child whose Bottom is below it. Bottoms of 20, 40 and
                                    // 60 with Y 45 give 2, before the third child; a Y below all
                                    // children gives the count.
                                    Point ConvertedPoint = WeNeedParent.PointToClient(NewPoint);

                                    ActualNewControlIndex = 0;
                                    foreach (WellelinControl childControl in WeNeedParent.LeftControls)
                                    {
                                        if (childControl.Bottom < ConvertedPoint.Y)
                                            ActualNewControlIndex = WeNeedParent.LeftControls.IndexOf(childControl) + 1;
                                        if (ConvertedPoint.Y < childControl.Bottom)
                                            break;
                                    }
                                }

                            WellelinBeforeControlChangedPositionEventArgs eventArgs =
                                new WellelinBeforeControlChangedPositionEventArgs(
                                ChangedControl, WeNeedParent, ActualNewControlIndex);

                            if (ParentRibbonView != null)
                                ParentRibbonView.RaiseWellelinBeforeControlChangedPosition(eventArgs);
                            if (eventArgs.Cancel)
                                return;

                            // Parent is set before the control leaves its old LeftControls. An
                            // index beyond the end is clamped to Count, so a large explicit index
                            // appends.
                            ChangedControl.Parent = WeNeedParent;

                            if (OldParent != null)
                                OldParent.LeftControls.Remove(ChangedControl);

                            if (WeNeedParent != null)
                            {
                                if (ActualNewControlIndex > WeNeedParent.LeftControls.Count)
                                    ActualNewControlIndex = WeNeedParent.LeftControls.Count;

                                WeNeedParent.LeftControls.Insert(ActualNewControlIndex, ChangedControl);

                                // ChangedControl's own minimum size is recomputed only when
                                // ParentOfficeMenuView is set.
                                if (ChangedControl.ParentOfficeMenuView != null)
                                    ChangedControl.SetControlMinimumSize();

                                WeNeedParent.WellelinRecalcControls();
                                WeNeedParent.SetControlMinimumSize();
                            }

                            if (OldParent != null)
                            {
                                OldParent.WellelinRecalcControls();
                                OldParent.SetControlMinimumSize();
                            }

                            ChangedControl.SetControlSize();

                        }
                        else
                        {
                            // Ancestor case: NewControl lies inside an allowed parent but is not
                            // one itself. Drops with an explicit index are ignored here.
                            if (insertParent) return;

                            // WeNeedParent is the first allowed ancestor, and the control goes to
                            // PreviousControl's index in it, so it lands before PreviousControl.
                            // The index is 0 when either lookup returns null.
                            WellelinControl WeNeedParent = WellelinService.GetFirstIncludeParentType(
                                NewControl, ChangedControl.DragAndDropParents);
                            WellelinControl OldParent = ChangedControl.Parent as WellelinControl;
                            WellelinControl PreviousControl = WellelinService.GetPreviousControlIncludeParentType(
                                NewControl, ChangedControl.DragAndDropParents);

                            int ActualNewControlIndex = 0; 
                            if (WeNeedParent != null && PreviousControl != null)
                                ActualNewControlIndex = WeNeedParent.LeftControls.IndexOf(PreviousControl);

                            int OldControlIndex = 0;
                            if (OldParent != null)
                                OldControlIndex = OldParent.LeftControls.IndexOf(ChangedControl);

                            WellelinBeforeControlChangedPositionEventArgs eventArgs =
                                new WellelinBeforeControlChangedPositionEventArgs(
                                ChangedControl, WeNeedParent, ActualNewControlIndex);

                            if (ParentRibbonView != null)
                                ParentRibbonView.RaiseWellelinBeforeControlChangedPosition(eventArgs);
                            if (eventArgs.Cancel)
                                return;

                            if (OldParent != null)
                                OldParent.LeftControls.Remove(ChangedControl);

                            // Parent is reassigned only when PreviousControl is missing or sits
                            // under a different parent than ChangedControl's current one. When
                            // both share a parent, it is left as is.
                            if (PreviousControl == null || PreviousControl.Parent != ChangedControl.Parent)
                                ChangedControl.Parent = WeNeedParent;

                            if (WeNeedParent != null)
                            {                            
                                // The index was read before ChangedControl left its old list, so
                                // it may exceed Count; in that case it is reduced by one before
                                // inserting.
                                if (ActualNewControlIndex > WeNeedParent.LeftControls.Count)
                                    ActualNewControlIndex--;
                                WeNeedParent.LeftControls.Insert(ActualNewControlIndex, ChangedControl);                       
                            }                          

                            // In this branch the control is sized before the parents are laid out
                            // again, the reverse of the direct-parent case.
                            ChangedControl.SetControlSize();

                            if (WeNeedParent != null)
                            {
                                WeNeedParent.WellelinRecalcControls();
                                WeNeedParent.SetControlMinimumSize();
                            }

                            if (OldParent != null)
                            {
                                OldParent.WellelinRecalcControls();
                                OldParent.SetControlMinimumSize();
                            }
                        }
                    }

            }
            catch
            { 
            }
            finally
            {
                // Runs on every exit, including the null-target return, a cancelled event and a
                // swallowed exception, so each SuspendLayout here is matched.
                this.ResumeLayout();
            }
        }
        #endregion
    }
#endregion
}
