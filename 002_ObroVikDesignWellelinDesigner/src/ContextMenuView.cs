/*
 * Hosts a scrollable surface for editing a context menu. Its root item list, MainItems, is built
 * and shown in the constructor. The view is its own ParentContextMenuView, so child controls that
 * walk up to that property reach these events and this state. The Before and After events let a
 * host watch or cancel selection changes, additions and position changes. Selection is kept in
 * SelectedControl, where the view itself and MainItems stand for the same selection.
 * WellelinChangeControlPos carries out drag-and-drop moves along three paths: a pending addition,
 * a reorder among siblings, or a reparent. It raises WellelinBeforeControlChangedPosition before
 * touching any list, so a handler can cancel the move.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
    [ComVisible(false)]
    [ToolboxItem(false)]
    public class ContextMenuView : WellelinControl
    {
        /// <summary>
        /// This view owns the menu, and Dispose releases it and sets the field back to null.
        /// DragDropLine is handled the same way.
        /// </summary>
        internal WellelinCustomContextMenu CustomContextMenu = null;
        internal WellelinControl LastCheckedLeftControl = null;
        public Boolean EnableDragAndDrop = false;
        public Boolean EnableCustomContextMenu = false;
        internal WellelinDragDropLine DragDropLine = null;
        /// <summary>
        /// These are controls waiting to be placed. When one of them is dropped,
        /// WellelinChangeControlPos takes it off this list and appends it to the target without
        /// raising the position event.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();
        internal int OccupiedID = int.MinValue;

        /// <summary>
        /// Raised from the SelectedControl setter before the selection changes. Setting Cancel
        /// keeps the current selection.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged;

        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded;
        /// <summary>
        /// This and the other Raise methods below fire their event with this view as the sender.
        /// They do nothing when no handler is attached.
        /// </summary>
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinBeforeControlAdded != null)
                WellelinBeforeControlAdded(this, e);
        }

        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded;
        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinAfterControlAdded != null)
                WellelinAfterControlAdded(this, e);
        }

        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved;
        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e)
        {
            if (WellelinBeforeControlRemoved != null)
                WellelinBeforeControlRemoved(this, e);
        }

        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved;
        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
        {
            if (WellelinBeforeControlMoved != null)
                WellelinBeforeControlMoved(this, e);
        }

        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition;
        /// <summary>
        /// WellelinChangeControlPos raises this through ParentContextMenuView on the reorder and
        /// reparent paths, before any list is changed. A handler that sets Cancel leaves every list
        /// and parent as it was.
        /// </summary>
        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
        {
            if (WellelinBeforeControlChangedPosition != null)
                WellelinBeforeControlChangedPosition(this, e);
        }

        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked;
        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
        {
            if (WellelinControlDoubleClicked != null)
                WellelinControlDoubleClicked(this, e);
        }

        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp;
        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
        {
            if (WellelinControlRightMouseButtonUp != null)
                WellelinControlRightMouseButtonUp(this, e);
        }

        /// <summary>
        /// Repaints each direct item in LeftControls, so a theme change shows in the items as well
        /// as in the view.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl Control in LeftControls)
                Control.Invalidate();
        }

        public Boolean EnableDragAndDropPreviewLine = true;

        private WellelinOfficeThemeStyleEnum officeStyle;

        public WellelinOfficeThemeStyleEnum OfficeStyle
        {
            get { return officeStyle; }
            set
            {
                // Assigning the current value returns early, so no repaint happens.
                // OfficeApplication behaves the same way.
                if (officeStyle == value)
                    return;

                officeStyle = value;

                Invalidate();
                InvalidateLeftControls();
            }
        }

        private WellelinOfficeApplicationStyleEnum officeApplication;

        public WellelinOfficeApplicationStyleEnum OfficeApplication
        {
            get { return officeApplication; }
            set
            {
                if (officeApplication == value)
                    return;

                officeApplication = value;

                Invalidate();
                InvalidateLeftControls();
            }
        }

        public Boolean EnableDPIScaling = true;

        private Boolean updateControlsSizes;
        /// <summary>
        /// Columns are resized only when the value changes from false to true. The field starts
        /// false, so EndUpdate resizes once even without an earlier BeginUpdate, and a second
        /// EndUpdate in a row does nothing.
        /// </summary>
        internal Boolean UpdateControlsSizes
        {
            get { return (updateControlsSizes); }
            set
            {

                // EndUpdate resizes the columns of every WellelinTab child.
                if (value == updateControlsSizes)
                    return;
                updateControlsSizes = value;

                if (updateControlsSizes)
                {
                    foreach (WellelinControl ctrl in LeftControls)
                    {
                        if (ctrl is WellelinTab)
                            (ctrl as WellelinTab).ResizeColums();
                    }
                }
                
            }
        }

        /// <summary>
        /// This only clears the flag, which arms the next EndUpdate to resize tab columns. It does
        /// not suspend layout or painting.
        /// </summary>
        public void BeginUpdate()
        {
            UpdateControlsSizes = false;
        }

        public void EndUpdate()
        {
            UpdateControlsSizes = true;
        }

        internal Boolean ResetActivated;

        internal WellelinControl LatestOpenedMenu = null;

        private WellelinControl selectedControl;

        public WellelinControl SelectedControl
        {
            get { return (selectedControl); }
            set
            {
                // Holds the control selected before this call, so it can be repainted once the new
                // value is stored.
                WellelinControl NewSelectControl = selectedControl;
                if (NewSelectControl != value)
                {
                    // Handlers see MainItems as the view itself, and the view is stored back as
                    // MainItems. For example, assigning either this or MainItems raises the event
                    // with this and stores MainItems.
                    if (value == MainItems)
                        value = this;

                    if (WellelinBeforeSelectedChanged != null)
                    {
                        string InvokedMember = "";
                        WellelinBeforeSelectedChangedEventArgs e = new WellelinBeforeSelectedChangedEventArgs(
                            value, InvokedMember);
                        WellelinBeforeSelectedChanged(this, e);
                        // A cancelled change leaves selectedControl and the painting untouched.
                        if (e.Cancel)
                        {
                            return;
                        }
                    }
                    if (value == this)
                    {
                        value = MainItems;
                    }
                    selectedControl = value;
                    // On the first selection there is no previous control, so only the new one is
                    // repainted.
                    if (NewSelectControl != null)
                    {
                        NewSelectControl.Invalidate();
                    }
                    selectedControl.Invalidate();
                }
            }
        }

        public ContextMenuView()
			:base()
		{
            this.CustomContextMenu = null;
            this.DragDropLine = null;
            this.OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            this.OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;

            // Makes the ParentContextMenuView checks in WellelinChangeControlPos resolve to this
            // instance, so its events fire on this view.
            this.ParentContextMenuView = this;

			this.IsDragAndDropAllowed = false;

            this.AutoScroll = true;

            // The root list gets this view for both arguments. It is made selectable and shown
            // straight away, so the menu is visible as soon as the view exists.
            MainItems = new CommandBarPopupItems(this, this);
            MainItems.IsSelectedAllowed = true;

            MainItems.ShowMenu();
        }

        protected override void Dispose(bool disposing)
        {
            // Any failure while releasing the owned menu or the drag line is swallowed, and
            // base.Dispose runs afterwards in every case.
            try
            {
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

        protected override void FillDragAndDropDefaultsLists()
        {
        }

        /// <summary>
        /// Scrolling moves the content, so the whole surface is repainted before the base class
        /// handles the scroll. The mouse-wheel override does the same.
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

        /// <summary>
        /// Only fills the display area with white. base.OnPaint is not called, so Paint event
        /// handlers attached to this view are not raised.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush currBrush = new SolidBrush(Color.White);

            e.Graphics.FillRectangle(currBrush, this.DisplayRectangle);
            if (currBrush != null)
                currBrush.Dispose();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Each resize of the view makes the root list recompute its minimum size.
            MainItems.SetControlMinimumSize();
            base.OnSizeChanged(e);
        }

        public CommandBarPopupItems MainItems;

        /// <summary>
        /// Moves ChangedControl relative to the drop target NewControl. NewPoint is a screen point
        /// that becomes an insertion index. newIndex is either an explicit index for a drop on an
        /// empty area or -555 when the index must be worked out. Layout stays suspended for the
        /// whole move and is resumed in finally. Any exception ends the move silently.
        /// </summary>
        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            try
            {
                this.SuspendLayout();
                // A null target ends the move, and the finally block still resumes layout.
                if (NewControl == null)
                    return;

                // A control still listed in AddedControls is a new addition. It is appended to the
                // end of NewControl's items and controls, then both controls are resized and
                // NewControl's child widths are reset.
                if ((ParentContextMenuView != null) && (ParentContextMenuView.AddedControls.Contains(ChangedControl)))
                {
                    ParentContextMenuView.AddedControls.Remove(ChangedControl);

                    NewControl.LeftControls.Add(ChangedControl);
                    NewControl.Controls.Add(ChangedControl);
                    NewControl.WellelinRecalcControls();

                    NewControl.SetControlMinimumSize();
                    NewControl.Invalidate();

                    ChangedControl.SetControlMinimumSize();
                    ChangedControl.SetControlSize();

                    NewControl.WellelinResetControlsWidth();

                    return;
                }

                // Reorder path: ChangedControl lists the target's type as a shuffle partner and no
                // explicit index was given, so the control takes NewControl's place in the list.
                if ((ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType())) && (newIndex == -555))
                {
                    if (ChangedControl.Parent == NewControl.Parent)
                    {
                        WellelinControl Parent = NewControl.Parent as WellelinControl;

                        int IndexNC = 0;
                        int IndexOC = 0;

                        if (Parent != null)
                        {
                            IndexNC = Parent.LeftControls.IndexOf(NewControl);
                            IndexOC = Parent.LeftControls.IndexOf(ChangedControl);
                        }
                        WellelinBeforeControlChangedPositionEventArgs e = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, Parent, IndexNC);
                        if (ParentContextMenuView != null)
                        {
                            ParentContextMenuView.RaiseWellelinBeforeControlChangedPosition(e);
                        }
                        if (e.Cancel)
                        {
                            return;
                        }

                        // Removing the old entry first shifts every later item up by one. For
                        // example, dragging index 1 onto index 4 removes at 1 and inserts at 3,
                        // which lands just before the target. The event was given the index before
                        // this adjustment.
                        if (IndexNC > IndexOC)
                            IndexNC--;
                        if (Parent != null)
                        {
                            Parent.LeftControls.RemoveAt(IndexOC);
                            Parent.LeftControls.Insert(IndexNC, ChangedControl);
                            Parent.WellelinRecalcControls();
                            Parent.SetControlMinimumSize();
                        }
                    }
                    else
                    {
                        // Across different parents, the control is inserted at the target's index
                        // in the new parent, just before the target. Both parents then recompute
                        // their layout.
                        WellelinControl NewParent = NewControl.Parent as WellelinControl;
                        WellelinControl OldParent = ChangedControl.Parent as WellelinControl;

                        int IndexNC = 0;
                        int IndexOC = 0;

                        if (NewParent != null)
                        {
                            IndexNC = NewParent.LeftControls.IndexOf(NewControl);
                        }
                        if (OldParent != null)
                        {
                            IndexOC = OldParent.LeftControls.IndexOf(ChangedControl);
                        }
                        WellelinBeforeControlChangedPositionEventArgs e = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, NewParent, IndexNC);
                        if (ParentContextMenuView != null)
                        {
                            ParentContextMenuView.RaiseWellelinBeforeControlChangedPosition(e);
                        }
                        if (e.Cancel)
                        {
                            return;
                        }

                        if (OldParent != null)
                        {
                            OldParent.LeftControls.Remove(ChangedControl);
                        }
                        if (NewParent != null)
                        {
                            ChangedControl.Parent = NewParent;
                            NewParent.LeftControls.Insert(IndexNC, ChangedControl);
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
                else if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                {
                    // Reached when WellelinService.IsIncludeParentType accepts NewControl for
                    // ChangedControl.DragAndDropParents. Any index other than -555 marks a drop on
                    // an empty area and is used as given.
                    Boolean IsDragToEmpty = (newIndex != -555);

                    // NewControl's own type is an allowed parent, so the control goes inside
                    // NewControl.
                    if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                    {
                        WellelinControl NewParent = NewControl;
                        WellelinControl OldParent = ChangedControl.Parent as WellelinControl;

                        int IndexNC = 0;
                        if (IsDragToEmpty)
                        {
                            IndexNC = newIndex;
                        }
                        else
                        {
                            if (NewParent != null)
                            {
                                // The screen point is converted to the new parent's client
                                // coordinates. The index becomes one past the last child whose
                                // bottom edge lies above the point. For example, bottoms of 13, 26
                                // and 39 with P.Y = 30 give index 2, between the second and third
                                // child.
                                Point P = NewParent.PointToClient(NewPoint);
                                IndexNC = 0;
                                foreach (WellelinControl Control in NewParent.LeftControls)
                                {
                                    if (Control.Bottom < P.Y)
                                        IndexNC = NewParent.LeftControls.IndexOf(Control) + 1;
                                    if (P.Y < Control.Bottom)
                                        break;
                                }
                            }
                        }

                        WellelinBeforeControlChangedPositionEventArgs e = new
                            WellelinBeforeControlChangedPositionEventArgs(ChangedControl, NewParent, IndexNC);
                        if (ParentContextMenuView != null)
                        {
                            ParentContextMenuView.RaiseWellelinBeforeControlChangedPosition(e);
                        }
                        if (e.Cancel)
                        {
                            return;
                        }
                        // The parent is switched before the old list entry goes, so the control
                        // sits in the new container by the time both lists are updated.
                        ChangedControl.Parent = NewParent;
                        if (OldParent != null)
                        {
                            OldParent.LeftControls.Remove(ChangedControl);
                        }
                        
                        if (NewParent != null)
                        {
                            // An index past the end of the list becomes an append. For example, an
                            // explicit index of 7 on a list of 3 inserts at 3.
                            if (IndexNC > NewParent.LeftControls.Count)
                                IndexNC = NewParent.LeftControls.Count;

                            NewParent.LeftControls.Insert(IndexNC, ChangedControl);
                            // The dragged control recomputes its own minimum size only when
                            // ParentOfficeMenuView is set.
                            if (ChangedControl.ParentOfficeMenuView != null)
                                ChangedControl.SetControlMinimumSize();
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
                    else
                    {
                        // NewControl is not itself an allowed parent, so an explicit index has
                        // nothing to apply to and a drop on an empty area is ignored.
                        if (IsDragToEmpty)
                            return;

                        // WellelinService supplies the new parent and an anchor control from
                        // NewControl's position. The anchor's index in the new parent becomes the
                        // insertion index. With no anchor, the control goes to index 0.
                        WellelinControl NewParent = WellelinService.GetFirstIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                        WellelinControl OldParent = ChangedControl.Parent as WellelinControl;
                        WellelinControl PreviousControl = WellelinService.GetPreviousControlIncludeParentType(NewControl, ChangedControl.DragAndDropParents);

                        int IndexNC = 0;
                        if (NewParent != null && PreviousControl != null)
                        {
                            IndexNC = NewParent.LeftControls.IndexOf(PreviousControl);
                        }
                        if (OldParent != null)
                        {
                            OldParent.LeftControls.IndexOf(ChangedControl);
                        }

                        WellelinBeforeControlChangedPositionEventArgs e = new
                            WellelinBeforeControlChangedPositionEventArgs(ChangedControl, NewParent, IndexNC);
                        if (ParentContextMenuView != null)
                        {
                            ParentContextMenuView.RaiseWellelinBeforeControlChangedPosition(e);
                        }
                        if (e.Cancel)
                        {
                            return;
                        }

                        if (OldParent != null)
                        {
                            OldParent.LeftControls.Remove(ChangedControl);
                        }
                        // Reparenting happens only when the anchor control sits under a different
                        // parent than the dragged one, or there is no anchor (a drop on the first child).
                        if (PreviousControl == null || PreviousControl.Parent != ChangedControl.Parent)
                            ChangedControl.Parent = NewParent;
                        if (NewParent != null)
                        {
                            if (IndexNC > NewParent.LeftControls.Count)
                                IndexNC--;
                            NewParent.LeftControls.Insert(IndexNC, ChangedControl);
                        }
                        
                        ChangedControl.SetControlSize();
                        // Both parents recompute their layout and minimum size after the move, so
                        // the emptied slot closes and the new one opens.
                        if (NewParent != null)
                        {
                            NewParent.WellelinRecalcControls();
                            NewParent.SetControlMinimumSize();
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
                // Runs on every exit, including the early returns for a null target or a cancelled
                // event, so every SuspendLayout is matched by a ResumeLayout.
                this.ResumeLayout();
            }
        }
	}
}
